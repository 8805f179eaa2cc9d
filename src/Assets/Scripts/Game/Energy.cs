/*
 * Provides an energy pickup that adds 100 to the player's energy when something tagged "Player"
 * touches it, then plays a sound and destroys itself. Each instance takes the next of Game's
 * energy animator controllers and starts at a random phase and speed.
 */
using UnityEngine;

public class Energy : MonoBehaviour {
	private float timeOffset;
	private Animator anim;


	static int instancingCounter = 0;
	private int value = 100;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();

		instancingCounter++;
		// The counter is raised before the modulo, so the first pickup uses index 1 (or 0 when
		// there is only one controller).
		instancingCounter %= Game.instance.energyAnimators.Length;
		anim.runtimeAnimatorController = Game.instance.energyAnimators[instancingCounter];

		anim.Play("energy", 0, Random.Range(0, 1f));
		anim.speed = Random.Range(0.9f, 1.1f);

		timeOffset = Random.Range(-100, 100);
		thisTransform = transform;
	}
	
	Transform thisTransform;
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag != "Player") return;

		EnergyManager.playerEnergy += value;
		Destroy(gameObject);
		Game.instance.sfx.PlaySound("NokiPowerUp");
	}
}
