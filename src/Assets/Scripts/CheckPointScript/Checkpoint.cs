/*
 * When the player enters, plays the check animation and starts particles a second later. It also
 * records the camera's scroll state and position, then registers with CheckPointsManager; the
 * sound plays only on the first entry.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	private Animator animator;

	public int energyToGiveToPlayer = 1;
	public AutoScroll AutoscrollCheckpoint;
	public Vector3 cameraLastPos;

	public bool used = false;

	public ParticleSystem sytems;
	
	void Start(){
		animator = GetComponent<Animator>();

		// Particles stay off until StartParticles runs after the trigger.
		sytems.enableEmission = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.tag == "Player"){
            if (!used) {
                Game.instance.sfx.PlaySound("Checkpoint");
            }
			animator.SetTrigger("Checked");
			Invoke("StartParticles", 1);

			AutoscrollCheckpoint = new AutoScroll ();
			AutoScroll auto = Camera.main.GetComponent<AutoScroll>();
			cameraLastPos = Camera.main.transform.position;
			setAutoScrollVals (auto, AutoscrollCheckpoint);
			CheckPointsManager.instance.NewCheckpointReached(this);

			used = true;
		}
	}

	public void StartParticles(){
		sytems.enableEmission = true;
	}

	/// <summary>
	/// Copies the scroll fields one by one; shakingTime, xDistanceToPlayer and the static pixToPos
	/// are not copied.
	/// </summary>
	public static void setAutoScrollVals(AutoScroll from, AutoScroll to){
		to.scrollSpeed = from.scrollSpeed;
		to.newSpeed = from.newSpeed;
		to.timeToChange = from.timeToChange;
		to.currentTimeToChange = from.currentTimeToChange;
		to.scrollDirection = from.scrollDirection;
		to.scrollAmount = from.scrollAmount;
		to.quantizedPos = from.quantizedPos;
		to.first = from.first;
		to.rushmode = from.rushmode;
		to.rushModeSpeed = from.rushModeSpeed;
		to.posDelta = from.posDelta;
		to.lastPos = from.lastPos;
	}
}
