/*
 * Stores GameManager's sound, music, last level, control type and insane flag in PlayerPrefs and
 * reads them back.
 */
using UnityEngine;

public class PersistanceSystem : MonoBehaviour {
	public void Load(GameManager game){
		// With no saved sound key, the current GameManager values are written out as the stored
		// defaults instead of loading.
		if(!PlayerPrefs.HasKey("sound")){
			Save(game);
			return;
		}
		game.SoundOn = PlayerPrefs.GetFloat("sound", 1);
		game.MusicOn = PlayerPrefs.GetFloat("music", 1);
		game.CurrentLevelName = PlayerPrefs.GetString("lastLevelName");
		// The control type is stored as its enum's integer value and cast back here.
		game.ControlType = (GameManager.ControllerType)PlayerPrefs.GetInt("controlType");
		game.InsaneAvailable = PlayerPrefs.GetInt("insaneAvailable") == 1;

		Debug.Log("LOAD\n====\n" +
		          "SoundOn: "+game.SoundOn+"\n" +
		          "MusicOn: "+game.MusicOn+"\n" +
		          "CurrentLevelName: "+game.CurrentLevelName+"\n" + 
		          "ControlType: "+game.ControlType+"\n");
	}

	public void Save(GameManager game){
		PlayerPrefs.SetFloat("sound", game.SoundOn);
		PlayerPrefs.SetFloat("music", game.MusicOn);
		PlayerPrefs.SetString("lastLevelName", game.CurrentLevelName);
		PlayerPrefs.SetInt("controlType", (int)game.ControlType);
		// The flag is kept as 1 or 0; Load treats only 1 as true.
		PlayerPrefs.SetInt("insaneAvailable", game.InsaneAvailable?1:0);

		Debug.Log("SAVE\n====\n" +
		          "SoundOn "+game.SoundOn+"\n" +
		          "MusicOn "+game.MusicOn+"\n" +
		          "CurrentLevelName "+game.CurrentLevelName+"\n" + 
		          "ControlType "+game.ControlType+"\n");
	}
}
