/*
 * Keeps this object alive across scene loads, then loads the mainmenu scene.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad(this.gameObject);
		Application.LoadLevel("mainmenu");
	}
	
	void Update () {
	
	}
}
