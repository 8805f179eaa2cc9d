/*
 * Turns AutoScroll's rush mode on when an object with a NokiController enters this trigger and off
 * when it leaves.
 */
using UnityEngine;

public class RushCameraTrigger : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D hit){
		
		NokiController nk = hit.GetComponent<NokiController>();
		
		if(nk){
            AutoScroll.Instance.rushmode = true;
		}
	}

	void OnTriggerExit2D(Collider2D hit){
		
		NokiController nk = hit.GetComponent<NokiController>();
		
		if(nk){
            AutoScroll.Instance.rushmode = false;
		}
	}
}
