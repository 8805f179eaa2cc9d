/*
 * Scrolls the object it sits on along scrollDirection at a speed that eases toward newSpeed, plus
 * a rightward rush speed driven by the player's lead. The exact position lives in quantizedPos
 * while the transform's x is snapped to whole units. posDelta reports the last frame's movement.
 */
using UnityEngine;

public class AutoScroll : MonoBehaviour {
	public static AutoScroll Instance { get; private set; }

	public float timeToChange = 0;
	public float currentTimeToChange = 0;

	public float scrollSpeed = 1;
	public float newSpeed = 1;

	public Vector3 scrollDirection = new Vector3(1,0);
	public Vector3 scrollAmount = new Vector3(0,0);

	public static Vector3 pixToPos = new Vector3(0,0);

	[HideInInspector]
	public Vector3 quantizedPos;
	[HideInInspector]
	public bool first = true;

	public bool rushmode;
	public float rushModeSpeed;

	[HideInInspector]
	public Vector3 posDelta;
	[HideInInspector]
	public Vector3 lastPos;

	public float xDistanceToPlayer;

	public float shakingTime;

	/// <summary>
	/// Resetting lastPos too keeps the next posDelta from including this jump.
	/// </summary>
	public void SetPos(Vector3 position){
		transform.position = position;
		lastPos = transform.position;
		quantizedPos = position;
	}

	public void HandleOnCameraChange(Vector3 direction, float speed, float timeToChange){
		scrollDirection = direction;
		newSpeed = speed;
		this.timeToChange = timeToChange;
		currentTimeToChange = 0;
	}

	void Awake() {
		Instance = this;
		quantizedPos = Vector3.zero;
		scrollSpeed = 0;
	}

	void Start(){
		lastPos = transform.position;
	}

	void Update () {
		if(GameManager.instance.state == GameManager.GameState.IngameMenu)
			return;

		// Movement pauses for the shake's length so the position writes below do not fight the
		// iTween shake.
		if(shakingTime > 0){
			shakingTime -= Time.deltaTime;
			return;
		}

		if(first){
			quantizedPos = transform.position;
			quantizedPos.x = (int)quantizedPos.x;
			transform.position = quantizedPos;
			first = false;
		}

		currentTimeToChange += Time.deltaTime;
		// The Lerp starts from this frame's speed with a growing fraction, so scrollSpeed reaches
		// newSpeed once currentTimeToChange reaches timeToChange.
		scrollSpeed = Mathf.Lerp(scrollSpeed, newSpeed, Mathf.Clamp01(currentTimeToChange/timeToChange));

		if(rushmode){
			if(newSpeed != 0){
				if(NokiController.Instance){
					xDistanceToPlayer = NokiController.Instance.transform.position.x - transform.position.x + 200;
				}

				if(xDistanceToPlayer > 0){
					// Quadratic in the gap: a player 100 ahead gives 300, so 300*300/400 = 225
					// units per second; a gap of 0 or less keeps the previous speed.
					rushModeSpeed = xDistanceToPlayer*xDistanceToPlayer/400;
				}
			}
		}else{
			if(rushModeSpeed < 1)
				rushModeSpeed = 0;
		}

		quantizedPos += scrollDirection * scrollSpeed * Time.smoothDeltaTime;
		quantizedPos.x += rushModeSpeed * Time.smoothDeltaTime;

		Vector3 pos = quantizedPos; 

		// Truncation goes toward zero: 10.7 becomes 10 and -3.7 becomes -3, while y stays
		// fractional.
		pos.x = (int)pos.x;

		transform.position = pos;
		posDelta = transform.position - lastPos;
		lastPos = transform.position;
	}

	public void FixedUpdate(){
		if(!rushmode)
			rushModeSpeed *= 0.99f;
	}

    public void Shake() {
        iTween.ShakePosition(gameObject, new Vector3(4, 4, 0), 0.2f);
        shakingTime = 0.2f;
    }
}
