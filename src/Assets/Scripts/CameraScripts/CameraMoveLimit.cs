/*
 * Clamps this object's position into limitCollider's bounds after other updates each frame, and
 * again at once when OnPositionSet runs.
 */
using UnityEngine;

public class CameraMoveLimit : MonoBehaviour {
	public BoxCollider2D limitCollider;

	public Vector3 LimitPoint(Vector3 point){
		point.x = Mathf.Clamp(point.x, limitCollider.bounds.min.x, limitCollider.bounds.max.x );
		point.y = Mathf.Clamp(point.y, limitCollider.bounds.min.y, limitCollider.bounds.max.y );
		
		return point;
	}

	void LateUpdate(){
		transform.position = LimitPoint(transform.position);
	}

	void OnPositionSet(){
		LateUpdate();
	}
}
