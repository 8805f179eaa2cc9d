using UnityEngine;

/// <summary>
/// SelectionBase makes a click on any child in the scene view select this node object.
/// </summary>
[SelectionBase]
public class LevelNode : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
