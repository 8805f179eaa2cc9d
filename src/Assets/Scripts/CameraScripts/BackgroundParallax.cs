/*
 * Each frame, moves every layer by its two ratios times the camera's x movement since the last
 * frame (previous minus current). On each 0.016-second tick, layers with a nonzero moveInterval
 * drift one unit left.
 */
using UnityEngine;

public class BackgroundParallax : MonoBehaviour {
    public static BackgroundParallax instance;

	[System.Serializable]
	public class ParallaxLayer{
		public GameObject layer;
		public int moveInterval;
		public float moveCameraRatio;
		public float moveCameraRatioY;
	}

	public ParallaxLayer[] layers;
	private Vector3 pixToPos;

	private int ticks;
	private int lastTick;
	private float lastCamXPos;

	// Use this for initialization
	void Start () {
		pixToPos = new Vector3(1,0);
		lastCamXPos = Camera.main.transform.position.x;
        instance = this;
	}

    public void Shake() {
        iTween.ShakePosition(gameObject, new Vector3(8, 8, 0), 0.3f);

        foreach (ParallaxLayer layer in layers) {
            // The loop breaks after the first layer, so only that layer's grandparent object is
            // shaken.
            iTween.ShakePosition(layer.layer.transform.parent.parent.gameObject, new Vector3(8, 8, 0), 0.3f);
            break;
        }
    }
	
	// Update is called once per frame
	void Update () {
		float camDist = lastCamXPos - Camera.main.transform.position.x;
		foreach(ParallaxLayer layer in layers){
			layer.layer.transform.position += Vector3.right * camDist * layer.moveCameraRatio;
			layer.layer.transform.position += Vector3.up * camDist * layer.moveCameraRatioY;
		}

		ticks = (int)(Time.time/0.016f);
		if(ticks != lastTick){
			foreach(ParallaxLayer layer in layers){
				if(layer.moveInterval == 0) continue;
				
				// With moveInterval 3 a layer moves on ticks 0, 3, 6 and so on; ticks skipped
				// between frames are not caught up.
				if(ticks % layer.moveInterval == 0){
					layer.layer.transform.position -= pixToPos;
				}
			}
		}
		
		lastCamXPos = Camera.main.transform.position.x;
		lastTick = ticks;
	}
}
