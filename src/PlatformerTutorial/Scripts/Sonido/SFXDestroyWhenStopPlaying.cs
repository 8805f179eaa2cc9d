using UnityEngine;

public class SFXDestroyWhenStopPlaying : MonoBehaviour {
	
	public SFXDestroyWhenStopPlaying () {}
		
	void Update()
	{
		if (!GetComponent<AudioSource>().isPlaying)
		{
			Destroy(this.gameObject);
		}
	}
}
