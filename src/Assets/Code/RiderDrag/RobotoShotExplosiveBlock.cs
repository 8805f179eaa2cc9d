/*
 * When its OnRobotoBeamHit handler runs, it shakes the screen, plays Explode and destroys its
 * object 0.46 seconds later.
 */
using UnityEngine;

public class RobotoShotExplosiveBlock : MonoBehaviour {
	private Animator anim;
	
	// Use this for initialization
	void Start () {
        	anim = GetComponent<Animator>();
	}

	void OnRobotoBeamHit()
	{
		GameManager.instance.Shake();
		anim.Play("Explode");
		Invoke("Die", 0.46f);
	}

	void Die()
	{
		Destroy(this.gameObject);
	}
}
