/*
 * Locks the cursor and loads sceneName when a collider tagged Camera enters the trigger.
 */
using UnityEngine;

public class ChangeSceneTrigger : MonoBehaviour 
{
	public string sceneName;
	void Start () {
	
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Camera") {
			print("Locking cursor ??????");
			GameManager.LockCursor(true);
			Application.LoadLevel(sceneName);
		}
	}
}
