/*
 * Destroys its own GameObject on the first frame its AudioSource is not playing.
 */
using UnityEngine;

public class SFXDestroyWhenStopPlaying : MonoBehaviour {
	
	void Update()
	{
		if (!GetComponent<AudioSource>().isPlaying)
		{
			Destroy(this.gameObject);
		}
	}
}
