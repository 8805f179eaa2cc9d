/*
 * Plays layered background music. Each Track holds variant AudioSources that play in step, and
 * choosing a variant just mutes the others, so switching never restarts playback. Variant codes
 * can also mute everything (99) or start a fade-out (98). FixedUpdate advances the fades and
 * scales each variant by musicVolume. The object persists across scenes and is reached through
 * BGM.instance. PlayVariants takes a table of track names to variant indexes.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class BGM : MonoBehaviour {
	[System.Serializable]
	public class Track{
        public string name;
			
		public AudioSource[] variants;
		public bool fadingOut = false, fadingIn = false;
		public float fadingOutTime = 0f, fadingInTime = 0f;


		/// <summary>
		/// 99 mutes every variant and 98 starts a fade-out lasting BGMTrigger.FadeOutT. Any other
		/// index unmutes only that variant and starts a fade-in lasting BGMTrigger.FadeInT; an
		/// index past the array mutes all of them while still fading in.
		/// </summary>
		public void SetVariant(int index){
			if(index == 99){
				for(int i=0; i<this.variants.Length; ++i)
					this.variants[i].mute = true;
			} else if(index == 98) {
				this.fadingOut = true;
				this.fadingOutTime = BGMTrigger.FadeOutT;
			}else{
				for(int i=0; i<this.variants.Length; ++i){
					this.fadingIn = true;
					this.fadingInTime = BGMTrigger.FadeInT;
					this.variants[i].mute = !(i == index);
				}
			}
		}
	}

    public Track[] tracks;

    public static bool startMuted = false;
    private float musicVolume = 0.403f;
	
	// Singelton Setup
	public static BGM instance = null;

	void Awake () {
			BGM.instance = this;

		// With startMuted every variant is restarted silent, so all of them run from the same
		// point and a later unmute stays in step.
		if (startMuted){
			foreach(BGM.Track track in this.tracks){
				track.SetVariant(99);
				for(int i=0; i<track.variants.Length; ++i){
					track.variants[i].Stop();
					track.variants[i].Play();
				}
			}
		}
	}

	void Start(){
		// Keeps this music alive across scene loads; LevelConfig decides when to replace it.
		GameObject.DontDestroyOnLoad (this.gameObject);
	}

    public void Stop(){
        foreach (BGM.Track track in this.tracks)
        {
            for (int i = 0; i < track.variants.Length; ++i)
            {
                track.variants[i].Stop();
            }
        }
    }

	public void FixedUpdate(){
		foreach(BGM.Track track in this.tracks){
			if(track.fadingOut){
				track.fadingOutTime-=Time.deltaTime;
				for(int i=0; i<track.variants.Length; ++i){
					// Volume falls linearly: with FadeOutT 2 and 0.5 s left it is 0.25 of
					// musicVolume. The fade stops once the remaining time drops below zero.
					track.variants[i].volume = track.fadingOutTime/BGMTrigger.FadeOutT*musicVolume;
				}
				if(track.fadingOutTime < 0f){
					track.fadingOut = false;
				}
			}
			if(track.fadingIn){
				track.fadingInTime-=Time.deltaTime;
				for(int i=0; i<track.variants.Length; ++i){
					// Clamping the remaining time at zero makes the last step land on full
					// musicVolume: with FadeInT 2 and 0.5 s left the volume is 0.75 of it.
					track.variants[i].volume = (1f-Mathf.Max(track.fadingInTime, 0f)/BGMTrigger.FadeInT)*musicVolume;
				}
				if(track.fadingInTime < 0f){
					track.fadingIn = false;
				}
			}
		}
	}

	Track getTrackByName(string s){
		foreach(Track track in this.tracks) {
            if (track.name == s)
            {
				return track;
			}
		}
        // An unknown name gives null, and PlayVariants skips it.
        return null;
	}

	public void PlayVariants(Hashtable options){
		foreach(string track_name in options.Keys){
			Track track = this.getTrackByName(track_name);
			if(track != null){
				// Each value must be a boxed int, or the cast throws.
				track.SetVariant ((int)options[track_name]);
			}
		}
	}

	public void Play(){
		foreach(BGM.Track track in this.tracks){
			for(int i=0; i<track.variants.Length; ++i){
				track.variants[i].Stop();
			}
			// Every track restarts together with variant 0 audible and a fade-in started.
			track.SetVariant(0);
			for(int i=0; i<track.variants.Length; ++i){
				track.variants[i].Play();
			}
		}
	}

    public void SetMusicVolumen(float level)
    {
        // The level is scaled by 0.4 (1 becomes 0.4) and stored, so later fades use it as their
        // ceiling.
        level *= 0.4f;
        musicVolume = level;
        foreach (BGM.Track track in this.tracks)
            foreach (AudioSource aux in track.variants)
            {
                aux.volume = level;
            }
    }
}
