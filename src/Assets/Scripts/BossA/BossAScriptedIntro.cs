/*
 * Drives the scripted boss for the intro: it drifts left with a cosine bob and is destroyed if it
 * passes x -200. After broken is set, it shakes at random intervals and, once fallTimer runs out,
 * falls faster and faster. When it drops below Noki it climbs back up and, within 600 units of
 * Noki, stops and triggers StartAnim. StartAnim plays the alert animations and calls
 * GoToRealBossPosition 2.1 s later; that tweens this object onto BossA, and the tween's completion
 * calls ArrivedToRealBossPosition, which destroys this object and activates the real boss.
 */
using UnityEngine;

public class BossAScriptedIntro : MonoBehaviour {

	public float speed;


	private float ang;
	public float angOffset;
	/// <summary>
	/// Both timers count down; 99 is written later to park them so the shaking and falling stop.
	/// </summary>
	private float brokenTimer = 5;
	private float fallTimer = 13;

	public BossA realBoss;
	private bool allowMovement = true;

	public Animator scriptedNoki;
	public Animator scriptedRoboto;

	// Use this for initialization
	void Start () {
		ang = angOffset;
	}

	public void GoToRealBossPosition() {
		iTween.MoveTo(gameObject, iTween.Hash("position", realBoss.transform.position, "time", 1.5f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "ArrivedToRealBossPosition"));
		realBoss.OnEndingCutscene();
		scriptedNoki.gameObject.SetActive(false);
		scriptedRoboto.gameObject.SetActive(false);
	}

	private void ArrivedToRealBossPosition() {
		Destroy(gameObject);
		// Destroy takes effect at the end of the frame, so these calls still run.
		realBoss.gameObject.SetActive(true);
		realBoss.OnCutsceneEnded();
	}

	private void StartAnim() {
		LevelConfig.Instance.bgm.Stop();
		transform.parent.GetComponent<Animator>().Play("BossAlert");
		scriptedNoki.Play("NokiAlert");
		scriptedRoboto.Play("RobotoAlert");
		Invoke("GoToRealBossPosition", 2.1f);
	}

	public bool broken;

	private float gravity;
	private float gravity2;

	private bool noticeNoki;
	// Update is called once per frame
	void Update () {
		if (allowMovement) {
			ang += 3f * Time.deltaTime;
			transform.position += Vector3.up * Mathf.Cos(ang) * 20 * Time.deltaTime;
			transform.position -= Vector3.right * speed * Time.deltaTime;

			transform.position -= Vector3.up * gravity * Time.deltaTime;
			if (transform.position.x < -200) {
				Destroy(gameObject);
				return;
			}
		}

		if (broken) {
			brokenTimer -= Time.deltaTime;
			if (fallTimer > 0) {
				fallTimer -= Time.deltaTime;
				// Fires once, when fallTimer first crosses zero; after that it keeps counting down
				// into negatives.
				if (fallTimer <= 0) {
					Game.instance.sfx.PlaySound("RocketExplosion");
					iTween.ShakePosition(gameObject, new Vector3(6, 6, 0), 0.6f);
				}
			} else {
				fallTimer -= Time.deltaTime;
			}
			if (noticeNoki) {
				if (transform.position.y < NokiController.Instance.transform.position.y) {
					transform.position += Vector3.up * 100 * Time.deltaTime;
				} else {
					if (allowMovement && transform.position.x < NokiController.Instance.transform.position.x + 600) {
						allowMovement = false;
						Invoke("StartAnim", 1);
					}
				}
				// Damps gravity by 10% per frame once Noki is noticed, so the remaining fall dies
				// out.
				gravity *= 0.9f;
			}
			if (fallTimer < 0) {
				gravity += gravity2;
				gravity2 += 0.1f;
				if (transform.position.y < NokiController.Instance.transform.position.y - 30) {
					// Parking both timers at 99 turns off the fall branch and the random shakes,
					// and noticeNoki switches to climbing.
					brokenTimer = 99;
					fallTimer = 99;
					noticeNoki = true;
				}
			}
			if (brokenTimer < 0 && fallTimer > 0) {
				brokenTimer = Random.Range(1, 3f);
				iTween.ShakePosition(gameObject, new Vector3(3, 3, 0), 0.4f);
				Game.instance.sfx.PlaySound("RocketExplosion");
			}
		}
	}
}
