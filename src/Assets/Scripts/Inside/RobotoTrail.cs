/*
 * Turns this child toward the parent robot's per-frame movement (moveDelta) at up to 5000 degrees
 * per second.
 */
using UnityEngine;

public class RobotoTrail : MonoBehaviour {

	Rigidbody2D robotoRig;
	RobotoActions roboto;
	void Start () {
		robotoRig = transform.parent.GetComponent<Rigidbody2D>();
		roboto = transform.parent.GetComponent<RobotoActions>();
	}
	
	void Update () {
		Vector3 dirVec = roboto.moveDelta.normalized;
		float angle = 0;
		// With no vertical movement the angle stays 0, even when moving left.
		if (dirVec.y != 0) {
			angle = Mathf.Atan2(dirVec.y, dirVec.x);
		}
		var rot = Quaternion.Euler(new Vector3(0,0, angle * Mathf.Rad2Deg));
		transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, Time.deltaTime * 5000);
	}
}
