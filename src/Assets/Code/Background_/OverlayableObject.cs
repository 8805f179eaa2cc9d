/*
 * Each frame, places ChildLoco horizontally at a fixed base x plus a scaled share of this object's
 * x offset from the camera, which gives a parallax-style shift; ChildLoco's y and z are left as
 * they are.
 */
using UnityEngine;

public class OverlayableObject : MonoBehaviour {

    public GameObject ChildLoco;
    public Camera cam;
    public float dist;
    public float movement = 0.1f;
    public float distance = 2000;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        Vector3 position = cam.gameObject.transform.position;
        position.y = 0;
        Vector3 nPosition = this.transform.position;
        dist = nPosition.x - position.x;
        // For example, with distance 2000, movement 0.1 and this object 300 units right of the
        // camera, ChildLoco's x becomes 2030.
        ChildLoco.transform.position = new Vector3(distance + dist * movement, ChildLoco.transform.position.y, ChildLoco.transform.position.z);
    }
}
