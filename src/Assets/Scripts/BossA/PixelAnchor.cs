using UnityEngine;

// Keeps its object on whole pixels (one unit is one pixel).
public class PixelAnchor : MonoBehaviour {

	void LateUpdate() {
		Vector3 p = transform.position;
		transform.position = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
	}
}
