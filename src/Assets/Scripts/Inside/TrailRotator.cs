/*
 * Spins the parent each frame by rotVec times RotationVel degrees per second.
 */
using UnityEngine;

public class TrailRotator : MonoBehaviour {

	public Vector3 rotVec;
	public float RotationVel = 50f;
	void Start () {
		
	}
	
	void Update () {
		transform.parent.transform.Rotate(rotVec * RotationVel * Time.deltaTime);
	}
}
