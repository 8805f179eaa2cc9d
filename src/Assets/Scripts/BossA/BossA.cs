/*
 * Runs a boss that, on the first load only, hides itself behind a scripted intro and later moves
 * between random heights within movementRange of its starting height while following the
 * auto-scroll. Every changePosInterval seconds it plays a sound, drops a block prefab 100 units to
 * its left and eases toward a new target height using a randomly chosen curve. Beam hits cost 5
 * health, shake the boss and freeze its movement for 0.2 seconds. Once health drops below zero it
 * shows activateAfterDeath, then falls with growing speed while spawning explosions, and destroys
 * itself below local y -300. BossAScriptedIntro calls OnEndingCutscene and later OnCutsceneEnded
 * to hand control over to this object.
 */
using UnityEngine;

public class BossA : MonoBehaviour {
	private Animator anim;
	private Vector3 startPos;

	public GameObject introContainer;
	public GameObject nokiContainer;
	public BGM bgmBoss;

	public GameObject explosionPrefab;


	private float ySrc;
	private float yDest;

	private float timer;
	private float moveTimer;

	public float health = 100f;

	public float movementRange;
	public AnimationCurve verticalEasing;
	public AnimationCurve[] verticalEasingPick;

	public float verticalSpeed = 0.1f;
	public float changePosInterval = 1f;

    public GameObject antiRobotoBlockPrefab;

	public GameObject activateAfterDeath;

	private enum State{
		STATE_DEFAULT,
		STATE_HIT
	}

	/// <summary>
	/// Static, so it keeps its value across scene reloads: the intro runs only on the first Start,
	/// and every later Start jumps straight to OnCutsceneEnded.
	/// </summary>
	private static bool firstTime = true;
	public void OnCutsceneEnded() {
		AutoScroll.Instance.HandleOnCameraChange(new Vector3(1, 0, 0), 60.0f, 10.0f);
		introContainer.SetActive(false);
		LevelConfig.Instance.SwitchBGM(bgmBoss);
	}

	public void OnEndingCutscene() {
		Game.instance.cutsceneBlackBars.Hide();
		nokiContainer.SetActive(true);
	}

	private void ShowCutsceneBars() {
		Game.instance.cutsceneBlackBars.Show();
	}

	// Use this for initialization
	void Start () {
		if (firstTime) {
			AutoScroll.Instance.HandleOnCameraChange(new Vector3(1, 0, 0), 0.0f, 3.0f);
			Invoke("ShowCutsceneBars", 1);
			introContainer.SetActive(true);
			// The rest of Start still runs after this, so startPos, ySrc and anim are set while
			// the boss is hidden; ArrivedToRealBossPosition activates it again.
			gameObject.SetActive(false);
			nokiContainer.SetActive(false);
			firstTime = false;
		} else {
			introContainer.SetActive(false);
			OnCutsceneEnded();
		}
		timer = 0;
		moveTimer = 0;

		anim = GetComponent<Animator>();
		startPos = transform.localPosition;

		ySrc = transform.localPosition.y;
		// Source and target start at the same height; the first pick then rerolls until the target
		// lies at least 100 units away.
		yDest = transform.localPosition.y;
	}

	void OnDrawGizmos() {
		Vector3 firstEnd = transform.parent.TransformPoint(transform.localPosition - Vector3.up * movementRange);
		Vector3 secondEnd = transform.parent.TransformPoint(transform.localPosition + Vector3.up * movementRange);

		if (Application.isPlaying) {
			// In play mode the range is drawn around the starting height rather than the current
			// height, because the boss moves inside that range.
			firstEnd = transform.parent.TransformPoint(new Vector3(transform.localPosition.x, startPos.y, 0) - Vector3.up * movementRange);
			secondEnd = transform.parent.TransformPoint(new Vector3(transform.localPosition.x, startPos.y, 0) + Vector3.up * movementRange);
		}

		
		Debug.DrawLine(transform.position, secondEnd);
		Debug.DrawLine(secondEnd, secondEnd + new Vector3(20, -20, 0));
		Debug.DrawLine(secondEnd, secondEnd + new Vector3(-20, -20, 0));

		Debug.DrawLine(transform.position, firstEnd);
		Debug.DrawLine(firstEnd, firstEnd + new Vector3(20, 20, 0));
		Debug.DrawLine(firstEnd, firstEnd + new Vector3(-20, 20, 0));
		
    }

	private State state;

	private void Die() {
		// The destroying flag makes every call after the first a no-op.
		if (destroying) return;

		activateAfterDeath.SetActive(true);
		PixelAnchor pixelAnchor = activateAfterDeath.GetComponent<PixelAnchor>();
		if (pixelAnchor != null) Destroy(pixelAnchor);
		// Shifts the object sideways by the camera's x minus 640.
		activateAfterDeath.transform.position += Vector3.right * (Camera.main.transform.position.x - 640);

		destroying = true;
	}

	private void OnRobotoBeamHit() {
		if (destroying) return;

		health -= 5;
		GameManager.instance.Shake();
		// Health starts at 100, so 20 hits bring it to exactly 0, which does not count; the 21st
		// hit (-5) triggers Die.
		if (health < 0) {
			Die();
		} else {
			// Resetting timer lets STATE_HIT measure its 0.2 seconds, and it also delays the next
			// block spawn.
			timer = 0;
			state = State.STATE_HIT;
			iTween.ShakePosition(gameObject, new Vector3(1, 1, 0) * 5, 0.2f);
		}
	}

    private bool destroying;
	private float ang;
	private float gravity;
	private float gravity2;

	void LateUpdate () {
		
		if (Input.GetKeyDown(KeyCode.L)) {
			Die();
		}

		
		if (destroying) {
			// About one frame in ten spawns an explosion within 50 units in the XY plane.
			if (Random.Range(0, 10) == 0) {
				GameObject explosion = Instantiate(explosionPrefab);
				Vector3 pos = Random.insideUnitSphere;
				pos.z = 0;
				explosion.transform.parent = transform.parent;
				explosion.transform.localScale = Vector3.one;
				explosion.transform.position = transform.position + pos * 50;
				Game.instance.sfx.PlaySound("RocketExplosion");
			}
			transform.position -= Vector3.up * gravity * Time.deltaTime;
			// gravity2 grows by 0.1 each frame and is added to gravity, so the fall speed rises
			// faster every frame.
			gravity += gravity2;
			gravity2 += 0.1f;
			if (transform.localPosition.y < -300) {
				Destroy(gameObject);
			}
			// While dying, the boss neither follows the scroll nor updates the animator.
			return;
		}

		// Adding the scroll delta keeps the boss fixed relative to the scrolling view.
		transform.position += AutoScroll.Instance.posDelta;

		ang += 3f * Time.deltaTime;

		switch (state) {
			case State.STATE_DEFAULT:
				Vector3 pos = transform.localPosition;

				timer += Time.deltaTime;
				// moveTimer is eased progress from 0 to 1; with verticalSpeed 0.1 the move
				// finishes in 0.1 s, and Clamp01 below holds the boss at yDest afterwards.
				moveTimer += Time.deltaTime / verticalSpeed;
				if (timer > changePosInterval) {
					Game.instance.sfx.PlaySound("BossBlock");

                    GameObject antiRobotoBlock = (GameObject)Instantiate(antiRobotoBlockPrefab);
					antiRobotoBlock.transform.parent = transform.parent;
					antiRobotoBlock.transform.localScale = Vector3.one;
					antiRobotoBlock.transform.position = transform.position + Vector3.right * -100;

					verticalEasing = verticalEasingPick[Random.Range(0, verticalEasingPick.Length)];

					moveTimer = 0;
					// Subtracting the interval keeps any overshoot, so later spawns stay on
					// schedule.
					timer -= changePosInterval;
					ySrc = transform.localPosition.y;
					float diff = yDest;

					float limit = 0;
					// Rerolls until the new target differs from the old by at least 100; if
					// movementRange is too small for that, it stops after 100 tries and keeps the
					// last pick.
					while (Mathf.Abs(diff - yDest) < 100) {
						limit++;
						if (limit > 100) {
							print("ERROR!!");
							break;
						}
						yDest = startPos.y + Random.Range(-movementRange, movementRange);
					}
				}

				// Example: ySrc 0, yDest 200 and a curve value of 0.5 give y = 100.
				pos.y = ySrc + verticalEasing.Evaluate(Mathf.Clamp01(moveTimer)) * (yDest - ySrc);

				// pos.y is rebuilt from ySrc every frame, so this cosine wobble is an offset of at
				// most 60*deltaTime and does not build up over time.
				pos.y += Mathf.Cos(ang) * 60 * Time.deltaTime;
				transform.localPosition = pos;
				break;
			case State.STATE_HIT:
				timer += Time.deltaTime;
				// timer is not reset when leaving STATE_HIT, so the next block comes about 0.2 s
				// sooner.
				if (timer >= 0.2f) {
					state = State.STATE_DEFAULT;
				}
				break;
		}


		// Runs only while the boss is alive, so the value stays between 1 and 0.
		anim.SetFloat("HealthRatio", health / 100);
		
	}
}
