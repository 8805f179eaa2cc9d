/*
 * One RainSystem lives across scene loads: Awake destroys later copies, the two Launch methods
 * switch the active flag, child particle emission and the Animator state together, and
 * DestroyIfAlive or OnDestroy clear instance.
 */
using UnityEngine;

// Kept across loads, one at a time.
public class RainSystem : MonoBehaviour {

	public static RainSystem instance { get; private set; }

	public bool active;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LaunchRain() {
		active = true;
		SetEmission(true);
		Animator anim = GetComponent<Animator>();
		if (anim != null)
			anim.Play("Rain");
	}

	public void LaunchSunRise() {
		active = false;
		SetEmission(false);
		Animator anim = GetComponent<Animator>();
		if (anim != null)
			anim.Play("SunRise");
	}

	private void SetEmission(bool on) {
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			ps.enableEmission = on;
	}

	public static void DestroyIfAlive() {
		if (instance != null)
			Destroy(instance.gameObject);
		instance = null;
	}

	/// <summary>
	/// Clears instance only when it points here, so a duplicate destroyed in Awake does not unset
	/// the survivor.
	/// </summary>
	void OnDestroy() {
		if (instance == this)
			instance = null;
	}
}
