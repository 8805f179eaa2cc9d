/*
 * Spawns one of three bird prefabs at random intervals off one side of the camera and pushes it
 * across with a single force. It destroys the bird once it passes Screen.width beyond the camera
 * in its direction of travel; screen sizes are added directly to world coordinates.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdsControl : MonoBehaviour {
	public GameObject Bird1Prefab;
	public GameObject Bird2Prefab;
	public GameObject Bird3Prefab;

	public float nextBirdInMin = 5;
	public float nextBirdInMax = 10;
	public float nextBirdIn;

	public float minBirdSpeed = 800;
	public float maxBirdSpeed = 1200;

	public float chanceLeft = -1;
	public float chanceRight = 1;

	public Camera cam;

	private List<GameObject> Birds = new List<GameObject>();

	// Use this for initialization
	void Start () {
		nextBirdIn = nextBirdInMin;
		if(!cam)
			cam = Camera.main;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(!cam){
			cam = Camera.main;
			return;
		}
		nextBirdIn -= Time.deltaTime;

		if(nextBirdIn < 0){
			LaunchBird();
			nextBirdIn = nextBirdInMin + Random.Range (0,nextBirdInMax-nextBirdInMin);
		}

		foreach(GameObject bird in Birds){
			Rigidbody2D r2d = bird.GetComponent<Rigidbody2D>();
			if((r2d.velocity.x > 0 && bird.transform.position.x > cam.transform.position.x + Screen.width)
			   || (r2d.velocity.x < 0 && bird.transform.position.x < cam.transform.position.x - Screen.width)){
				KillBird(bird);
				// Removing from Birds inside the foreach would break the enumeration, so at most
				// one bird is removed per physics step.
				break;
			}
		}
	}

	void LaunchBird(){
		// The integer range is 0 to 99: 91 to 99 picks the third prefab (9%), 46 to 90 the second
		// (45%), the rest the first (46%).
		int num = Random.Range (0,100);
		if(num > 90)
			num = 2;//3
		else if(num > 45)
			num = 1;//2
		else
			num = 0;
		GameObject birdRef = null;

		float factor = 1;

		switch(num){
			case 0:
			birdRef = Instantiate (Bird1Prefab) as GameObject;
				factor = 1;
			break;
			case 1:
			birdRef = Instantiate (Bird2Prefab) as GameObject;
			factor = 2.5f;
			break;
			case 2:
			birdRef = Instantiate (Bird3Prefab) as GameObject;
			factor = 5;
			break;
		}

		if(birdRef == null)
			return;

		float side = Random.Range (chanceLeft, chanceRight);
		// Mathf.Sign maps 0 to 1, so the default -1 to 1 range splits roughly evenly between the
		// two sides.
		side = Mathf.Sign(side);

		float birdSpeed = minBirdSpeed + Random.Range(0,maxBirdSpeed-minBirdSpeed);

		birdRef.GetComponent<Rigidbody2D>().AddForce(new Vector2(side*birdSpeed*factor, 0));
		birdRef.transform.parent = this.transform.parent;

		// For a 1080-pixel screen this is 972, so birds appear within 486 above or below the
		// camera's y.
		float range = Screen.height - Screen.height/10;
		float randY = cam.transform.position.y + Random.Range(0,range) - range/2;

		if(side > 0){
			birdRef.transform.position = new Vector3(cam.transform.position.x - Screen.width/4*3, randY,0f);
			birdRef.transform.localScale = new Vector3(birdRef.transform.localScale.x, birdRef.transform.localScale.y,birdRef.transform.localScale.z);
		}else{
			birdRef.transform.position = new Vector3(cam.transform.position.x + Screen.width/4*3, randY , 0);
			// Left-moving birds get their x scale negated to face the other way.
			birdRef.transform.localScale = new Vector3(-birdRef.transform.localScale.x, birdRef.transform.localScale.y, birdRef.transform.localScale.z);;
		}

		Birds.Add(birdRef);
	}

	void KillBird(GameObject bird){
		Birds.Remove(bird);
		Destroy(bird);
	}
}
