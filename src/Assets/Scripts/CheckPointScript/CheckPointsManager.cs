/*
 * Keeps the most recently reached checkpoint and its position, reachable through the static
 * instance; Clear resets both to null and the zero vector.
 */
using UnityEngine;

public class CheckPointsManager : MonoBehaviour {
	public static CheckPointsManager instance;

	public Checkpoint LastCheckpoint;
	public Vector3 pos;
	
	void Awake(){
		instance = this;
		LastCheckpoint = null;	
		pos = Vector3.zero;	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void NewCheckpointReached(Checkpoint checkpoint){
		LastCheckpoint = checkpoint;
		pos = LastCheckpoint.transform.position;
	}

	public void Clear(){
		LastCheckpoint = null;
		pos = Vector3.zero;	
	}
}
