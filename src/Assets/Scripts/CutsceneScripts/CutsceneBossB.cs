using UnityEngine;

public class CutsceneBossB : MonoBehaviour {
	public float timeToChange = 15;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down in seconds. Once it reaches zero or below, the outro scene is loaded.
		timeToChange -= Time.deltaTime;

		if(timeToChange <= 0){
			Application.LoadLevel("outro");
		}
	}
}
