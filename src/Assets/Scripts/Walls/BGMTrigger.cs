/*
 * When the player enters, changes the background-music track variants after delay seconds. The
 * fade times go into statics shared by all triggers, so the latest trigger's values win. A pending
 * change is cancelled on destroy and skipped if the component is disabled.
 */
using UnityEngine;
using System.Collections;

public class BGMTrigger : MonoBehaviour
{
	public TrackChange[] tracksToChange;
	public float delay = 2.0f;
	public float FadeOutTime = 1.0f, FadeInTime = 1.0f;
	public static float FadeOutT = 1.0f;
	public static float FadeInT = 1.0f;
	
	[System.Serializable]
	public class TrackChange
	{
		public string trackName;
		public int variantToUse;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{	
		if (other.tag == "Player") {
			Invoke("DoChange", delay);
			FadeOutT = FadeOutTime;
			FadeInT = FadeInTime;
		}
				
	}
	
	void Start ()
	{
	}
	
	void OnDestroy()
	{
		if (IsInvoking("DoChange")) {
			CancelInvoke ("DoChange");
		}
	}
	
	public void DoChange ()
	{
		if (!enabled) return;
		System.Collections.Hashtable H = new System.Collections.Hashtable();
		foreach (var trackChange in tracksToChange) {
			// Hashtable.Add throws if two entries share a trackName.
			H.Add(trackChange.trackName,trackChange.variantToUse);
		}
		
		LevelConfig.Instance.bgm.PlayVariants(H);
	}
}
