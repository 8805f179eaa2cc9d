/*
 * Sets up each level. It keeps one BGM instance alive across levels in a static field and replaces
 * it only when this level's BGM prefab has a different name. It then spawns the optional
 * background and runs the optional initial BGMTrigger. New music is created with startMuted, so
 * its variants start silent until a trigger picks one.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LevelConfig : MonoBehaviour {

    public BGM bgm;
    public GameObject prefabBackground;
    private static BGM currentBgm;
    public BGMTrigger initTrigger;
    public static LevelConfig Instance { get; private set; }

    public void SwitchBGM(BGM prefab)
    {
        // The old music is destroyed before the new one is made, so only one plays.
        Destroy(currentBgm.gameObject);
        BGM.startMuted = true;
        GameObject go = (GameObject)GameObject.Instantiate(prefab.gameObject);
        go.name = prefab.gameObject.name;
        this.bgm = go.GetComponent<BGM>();
        currentBgm = this.bgm;
    }

	void Awake () {
        LevelConfig.Instance = this;
        if (currentBgm == null)
        {
            BGM.startMuted = true;
            GameObject go = (GameObject)GameObject.Instantiate(this.bgm.gameObject);
            // Removes the 7-character "(Clone)" suffix Unity adds, so the name matches the prefab
            // and the check below keeps this instance.
            go.name = go.name.Substring(0, go.name.Length - 7);
            this.bgm = go.GetComponent<BGM>();
            currentBgm = this.bgm;
        }
        // A differently named prefab swaps the music. A matching name keeps the running music and
        // points this.bgm at the live instance instead of the prefab.
        if (currentBgm != null && this.bgm.gameObject.name != currentBgm.gameObject.name)
        {
            SwitchBGM(this.bgm);
        }
        else
        {
            this.bgm = currentBgm;
        }

        if (this.prefabBackground != null)
        {
            GameObject.Instantiate(this.prefabBackground);
        }
        if (initTrigger != null)
        {
            // Runs after this.bgm points at the live instance.
            initTrigger.DoChange();
        }
    }

    void Update () {
	
	}
}
