/*
 * Show spawns a single clone of this object; Hide fades that clone out, destroys it a second later
 * and clears the reference so Show can spawn again.
 */
using UnityEngine;

public class CutsceneBlackBars : MonoBehaviour {
	private GameObject prefabInstance = null;

	
	public void Show(){
		if(prefabInstance == null){
			prefabInstance = Instantiate(this.gameObject) as GameObject;
		}
	}

	public void Hide(){
		if(prefabInstance != null){
			Animator anim = prefabInstance.GetComponent<Animator>();
			anim.Play("FadeOut");
			prefabInstance.GetComponent<CutsceneBlackBars>().Invoke("Die", 1);
			prefabInstance = null;
		}
	}

	void Die(){
		Destroy(this.gameObject);
	}
}
