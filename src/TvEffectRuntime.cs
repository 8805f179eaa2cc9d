using UnityEngine;

// The TV effects layer Game instantiates from TVUIPrefab.
public class TvEffectRuntime : MonoBehaviour {

	public static TvEffectRuntime instance { get; private set; }

	public bool turnedOff;

	void Awake() {
		instance = this;
	}

	public void TurnOff() {
		turnedOff = true;
		Animator anim = GetComponent<Animator>();
		if (anim != null)
			anim.Play("TurnOff");
	}
}
