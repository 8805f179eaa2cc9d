/*
 * A shield that calls ShieldImpact on any Projectile entering its trigger. DisableNow clears the
 * Animator's Idle flag; RobotoActions calls it before destroying the shield.
 */
using UnityEngine;

public class RobotoShield : MonoBehaviour {

	    private Animator Animatore;



	void Start () {
        Animatore = GetComponent<Animator>();
        Animatore.SetBool("Idle", true);
	}
	
	void OnTriggerEnter2D (Collider2D other)
	{
        Projectile projectile = other.gameObject.GetComponent<Projectile>();
        if (projectile) {
            projectile.ShieldImpact();
        }
	}
	
	public void DisableNow()
	{
        Animatore.SetBool("Idle", false);
	}
}
