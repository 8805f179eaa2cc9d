using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cinematic world.
/// </summary>
public class CinematicWorld : MonoBehaviour {
	#region public
	public Text pressToStart;
	#endregion

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		if (pressToStart.enabled && Input.anyKeyDown) {
			GameManager.instance.state = GameManager.GameState.Playing;
			Application.LoadLevel("Level1");
		}
	}
	/// <summary>
	/// Until this runs, the prompt stays disabled, so Update ignores every key press.
	/// </summary>
	public void AnimationEnded () {
		pressToStart.enabled = true;
	}
}
