/*
 * Lets the pause button skip the cinematic. LaunchLevel sets the Playing state and loads "Level"
 * plus the number, so 1 gives Level1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CinematicIntro : MonoBehaviour {
    void Start () {
    }

    void Update () {
        if (GameManager.instance.input.GetPauseButtonDown())
        {
            LaunchLevel(1);
        }
    }

    public void LaunchLevel(int l)
    {
        GameManager.instance.state = GameManager.GameState.Playing;
        Application.LoadLevel("Level" + l);
    }

}
