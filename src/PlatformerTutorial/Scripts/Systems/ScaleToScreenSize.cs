/*
 * Scales the object to the screen size in pixels at Start (1920×1080 gives 1920, 1080, 0), then
 * multiplies by scaleModifier1080p on screens taller than 720 pixels.
 */
using UnityEngine;

public class ScaleToScreenSize : MonoBehaviour {
    public float scaleModifier1080p = 0.66f;

    void Start () {
        transform.localScale = new Vector3(Screen.width, Screen.height);

        if (Screen.height > 720)
        {
            print("Applying 1080p scaling...");
            transform.localScale *= scaleModifier1080p;
        }
    }

    void Update () {
	
	}
}
