/*
 * Plays named sound effects by cloning child AudioSources. Init indexes every child AudioSource by
 * its GameObject name, inactive ones included. PlaySound instantiates a copy of the named source
 * at the current soundLevel. Init must run first; otherwise PlaySound logs an error and returns
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour {
	
	Dictionary<string,AudioSource> sfxPrefabs;
    public float soundLevel = 1f;

	public void Init () {
		this.sfxPrefabs = new Dictionary<string, AudioSource>();
        AudioSource[] children = this.transform.GetComponentsInChildren<AudioSource>(true);
		foreach (AudioSource child in children)
		{
			// Two children with the same name make Dictionary.Add throw.
			this.sfxPrefabs.Add(child.gameObject.name, child);
		}
	}
	
	public AudioSource PlaySound(string name){
		if(this.sfxPrefabs == null){
			Debug.LogError ("Trying to play sound \""+name+"\" on uninitialized SFXManager. Call SFXManager.Init() first!.");
			return null;
		}
	
		if(!this.sfxPrefabs.ContainsKey(name))
		{
			Debug.LogError ("Trying to play sound \""+name+"\" that doesn't exist! The sounds must be called like the gameobject they are put into.");
			return null;
		}
		
		GameObject soundObj = (GameObject) Object.Instantiate(this.sfxPrefabs[name].gameObject);
        // Volume is set only on the clone, so changing soundLevel later does not affect sounds
        // already playing.
        soundObj.GetComponent<AudioSource>().volume = this.soundLevel;
		return soundObj.GetComponent<AudioSource>();
	}

    public void SetSoundLevel(float level)
    {
        this.soundLevel = level;
    }
}
