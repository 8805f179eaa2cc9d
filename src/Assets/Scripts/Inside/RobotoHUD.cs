/*
 * Draws the energy bar as sprite segments, one per 100 energy, and swaps the shoot and shield
 * icons to match the robot's mode. After an energy gain, or a drop of exactly 20 (the beam cost),
 * the top lit segment flickers for half a second. The handler is subscribed to
 * EnergyManager.OnEnergyChange in Start and unsubscribed in OnDestroy.
 */
using UnityEngine;

public class RobotoHUD : MonoBehaviour {


	public RobotoActions roboto;
	public SpriteRenderer[] energyBar;
	float energyFlickerTimer;
	public SpriteRenderer shieldEnabledSprite, shieldDisabledSprite;
	public SpriteRenderer shootEnabledSprite, shootDisabledSprite;



    public static RobotoHUD instance { get; private set; }

	public void PlayShieldNoEnergyAnim()
	{
		var animator = shieldEnabledSprite.GetComponent<Animator>();
		animator.Play("HUDNoEnergy");
	}
	
	public void PlayShootNoEnergyAnim()
	{
		var animator = shootEnabledSprite.GetComponent<Animator>();
		animator.Play("HUDNoEnergy");
	}
	
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		EnergyManager.OnEnergyChange += OnEnergyPickup;
	}

	void OnDestroy()
	{
		EnergyManager.OnEnergyChange -= OnEnergyPickup;
	}
	
	void OnEnergyPickup(int oldEnergy, int newEnergy)
	{
		if (newEnergy > oldEnergy) {
			energyFlickerTimer = 0.5f;	
		} else if (newEnergy == oldEnergy - 20) {
			energyFlickerTimer = 0.5f;	
		}
	}

	void Update () {
		// Integer division: 250 energy gives index 1, lighting segments 0 and 1; anything below
		// 100 gives -1 and lights none.
		var activeUntilIndex = (EnergyManager.playerEnergy / 100) - 1;
		for (int i = 0; i < energyBar.Length; i++) {
			// The flickering segment is skipped here and driven below.
			if (energyFlickerTimer > 0 && i == activeUntilIndex) {
				continue;
			}
			energyBar[i].enabled = (i <= activeUntilIndex);
		}
		
		if (energyFlickerTimer > 0) {
			// Clamping means that below 100 energy, segment 0 is the one that flickers.
			activeUntilIndex = Mathf.Clamp( activeUntilIndex, 0, energyBar.Length - 1);
			SpriteRenderer currentRend = energyBar[activeUntilIndex];
			energyFlickerTimer -= Time.deltaTime;
			if (energyFlickerTimer > 0) {
				// Blinks the segment on and off every 0.05 seconds; it is left on once the timer
				// expires.
				if (Mathf.Repeat(Time.time, 0.1f) < 0.05f) {
					currentRend.enabled = true;
				} else {
					currentRend.enabled = false;
				}
			} else {
				currentRend.enabled = true;
			}
		}
		
		if (roboto.mode == RobotoActions.Mode.AGGRESIVE) {
			shootEnabledSprite.enabled = true;
			shootDisabledSprite.enabled = false;
			shieldEnabledSprite.enabled = false;
			shieldDisabledSprite.enabled = true;
			
		} else {
			shootEnabledSprite.enabled = false;
			shootDisabledSprite.enabled = true;
			shieldEnabledSprite.enabled = true;
			shieldDisabledSprite.enabled = false;	
		}
	}
}
