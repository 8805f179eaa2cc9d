/*
 * On Awake picks one clip at random from sfxPickList (the int Random.Range never returns Length),
 * sets it on the AudioSource and plays it; a null or empty list plays nothing.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SFXPickRandom : MonoBehaviour {
	
	public AudioClip[] sfxPickList;
	
	void Awake()
	{
		if(sfxPickList != null && sfxPickList.Length > 0){
			this.GetComponent<AudioSource>().clip = sfxPickList[Random.Range(0, sfxPickList.Length)];
			this.GetComponent<AudioSource>().Play();
		}
	}
		
	void Update()
	{
	}
}
