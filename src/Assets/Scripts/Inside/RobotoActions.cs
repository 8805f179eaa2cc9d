/*
 * Drives the player-controlled robot. LateUpdate eases the robot toward a virtual cursor,
 * mousePos, which is built up from the input axes. Update handles releasing a drag, switching
 * between shooting and shield modes, ending the shield and spawning platforms. OnHoverEnter and
 * OnHoverExit are called from outside and set the dragging, destroying and hover-count state that
 * both loops read. Shields and platforms spend EnergyManager.playerEnergy, and each beam charges
 * its own cost. On death the robot plays an animation and hides the HUD and hologram; after a
 * delay it ends the level and destroys itself.
 */
using UnityEngine;

public class RobotoActions : MonoBehaviour 
{
	public GameObject 	prefabPlatform;
	public GameObject 	prefabShield;
	public Transform	platformCreatorPoint;
	
	public float 		moveSpeed = 10f;
	public float 		maxSpeed = 30f;
	
	public float		moveSpeedOnShield = 2f;
	public float		maxSpeedOnShield = 10f;

	bool 			isShieldActive;
	bool			canSpawnPlatform = true;
	
	bool			dying;
	GameObject 		shield;

	public LayerMask 	antiRobotoLayers;
	
	public enum Mode {PASSIVE, AGGRESIVE};
	public Mode mode {get; private set;}

	/// <summary>
	/// Set in Awake. If several instances exist, the last one to wake is the one other scripts
	/// reach.
	/// </summary>
	public static RobotoActions Instance {get; private set;}

	public Animator anim;

	public PlatformCreatorPoint hologram;

	

	void Awake()
	{
		Instance = this;
	}

	public bool isDying
	{
		get {
			return dying;
		}
	}


	[HideInInspector]
	public Vector3 mouseOffset;
    private Vector3 mousePos;
	public Vector3 mousePosition
	{
		get
		{
			return mousePos;
		}
	}

	/// <summary>
	/// Resets the virtual cursor. The real mouse position cancels out, so mousePos becomes the
	/// robot's x,y minus offset, with z 0. For example, a robot at (300,200) with offset (100,-150)
	/// gives mousePos (200,350).
	/// </summary>
	void SetMouseOffset(Vector3 offset)
	{
		Vector3 posInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mouseOffset = this.transform.position - posInWorld - offset;
		mouseOffset.z = 0;
		posInWorld.z = 0;
		mousePos = posInWorld + mouseOffset;
	}


	void Start()
	{
		SetMouseOffset(Vector3.zero);
        anim = GetComponent<Animator>();
		GameManager.LockCursor(true);
	}

	float recoilTime;
	float stunTime;

	/// <summary>
	/// LateUpdate subtracts this frame's input again while stunTime is positive, so the virtual
	/// cursor stays still for secs seconds, bob included.
	/// </summary>
	public void LockRobotoForSecs(float secs)
	{
		stunTime = secs;
	}

	[HideInInspector]
	public Vector3 moveDelta;
	private Vector3 lastPos;
	float moveSpeedMod;
	public Vector3 slightMovement = Vector3.zero;
	void LateUpdate ()
	{
		// Editor-only shortcut: the X key relocks the cursor.
		if (Application.isEditor && Input.GetKeyDown (KeyCode.X)) {
			GameManager.LockCursor(true);
		}
		
		if (dying) return;
		
		Vector3 roboMove = Vector3.zero;
		roboMove.x = GameManager.instance.input.GetRobotoXAxis();
		roboMove.y = GameManager.instance.input.GetRobotoYAxis();

		// The sign of the sine is always ±1, so the bob is ±5 units per second. At Time.time*5 it
		// flips direction about every 0.63 seconds.
		float sine = Mathf.Sin(Time.time * 5);
		slightMovement.y = Mathf.Sign(sine) * 5;
		roboMove.y += slightMovement.y * Time.deltaTime;

		// mousePos is an accumulated virtual cursor, not the OS mouse position.
		mousePos = mousePos + roboMove;

		// recoilTime starts at 0.25 when a beam is fired. The leftward push shrinks as the timer
		// runs down: at 60 fps the first frame pushes about 2000*0.0167*0.233 ≈ 7.8 units.
		recoilTime -= Time.deltaTime;
		if (recoilTime > 0) {
			transform.position -= 2000 * Time.deltaTime * recoilTime * Vector3.right;	
		}
		
		stunTime -= Time.deltaTime;
		if (stunTime > 0) {
			mousePos -= roboMove;	
		}
		
		
		Vector3 newPos = mousePos;
		
		// Eases the speed modifier back toward 1 by 5% of the gap each frame, e.g. 0.5 → 0.525 →
		// 0.549. The targeting cases below drop it to 0.5.
		moveSpeedMod += (1f - moveSpeedMod) * 0.05f;
		
		if (!isShieldActive) {
			if (isHoveringSomething && destroying && targetBlock != null) {
				newPos = targetBlock.transform.position;				
				moveSpeedMod = 0.5f;
			}
			
			// While the trigger is held, the robot parks just left of the dragged block: the
			// block's x minus its half-width minus 10, at the block's height.
			if (dragging && GameManager.instance.input.GetRobotoTrigger01() ) {
				newPos.x = targetBlock.transform.position.x - (targetBlock.GetComponent<Renderer>().bounds.extents.x + 10);
				newPos.y = targetBlock.transform.position.y;
				moveSpeedMod = 0.5f;
			}
		}
		
		Vector3 nextPos = Vector3.zero;
		float speed = moveSpeed;
		// The Lerp factor is dt*speed*mod. At 60 fps with speed 10 and mod 1, the robot covers
		// about a sixth of the remaining gap per frame.
		nextPos = Vector3.Lerp(transform.position, newPos, Time.deltaTime * speed * moveSpeedMod );
		
		
		// moveDelta is measured from the previous frame's final position; RobotoTrail uses it to
		// orient the trail.
		moveDelta = nextPos - lastPos;
		float maxspeed = maxSpeed;
		// Caps the step at maxSpeed units per frame.
		if (moveDelta.magnitude > maxSpeed) {
			nextPos = transform.position + (nextPos - transform.position).normalized * maxspeed;
		}
			
		transform.position = nextPos;
		lastPos = transform.position;
	}
	
	/// <summary>
	/// Places a platform at the creator point under the robot's parent and charges 100 energy,
	/// clamped at 0.
	/// </summary>
	void spawnPlatform()
	{
		Game.instance.sfx.PlaySound ("RobotoPutsPlatform");
		
		GameObject platform = Instantiate(prefabPlatform) as GameObject;
		platform.transform.position = platformCreatorPoint.position;
		platform.transform.parent = this.transform.parent;
		
		
		EnergyManager.playerEnergy -= 100;
		if (EnergyManager.playerEnergy < 0) EnergyManager.playerEnergy = 0;
	}

	AudioSource sfxShieldPlaying;

    public GameObject robotoBeamPrefab;
    private float shieldTimer = 0f;
    /// <summary>
    /// Charges 100 energy and attaches the shield at the robot's origin. Resetting shieldTimer
    /// makes the shield last at least one second.
    /// </summary>
    void spawnShield()
	{
		sfxShieldPlaying = Game.instance.sfx.PlaySound("RobotoShield");
        EnergyManager.playerEnergy -= 100;
		shield = (GameObject) Instantiate( prefabShield );

		shield.transform.parent = this.gameObject.transform;
		shield.transform.localPosition = Vector3.zero;
        
        shieldTimer = 0f;
        tryToFinishShield = false;
		isShieldActive = true;
	}
	
	/// <summary>
	/// hoverCount is hover enters minus exits.
	/// </summary>
	bool isHoveringSomething{	get{	return hoverCount > 0;	}	}
	
	bool tryToFinishShield = false;
	int hoverCount;
	bool dragging, destroying, tryToDragOut;

	GameObject targetBlock;
    /// <summary>
    /// A DragBlock takes priority when no drag is in progress; otherwise an ExplosiveBlock becomes
    /// the destroy target. hoverCount rises for every target, even one that is neither.
    /// </summary>
    public void OnHoverEnter(GameObject target)
	{
		DragBlock block = target.GetComponent<DragBlock>();
		if (block != null && !dragging){
			targetBlock = target;
			dragging = true;
			tryToDragOut = false;
			Game.instance.sfx.PlaySound("RobotoHand");
		}else{
			ExplosiveBlock eblock = target.GetComponent<ExplosiveBlock>();
			if (eblock != null){
				targetBlock = target;
				destroying = true;
			}			
		}
		
	 	hoverCount++;
	}
	
    public void OnHoverExit(GameObject target)
	{
		hoverCount--;
		
		// Leaving the dragged block does not end the drag; Update ends it once trigger 01 is
		// released.
		if (dragging && target == targetBlock) {
			tryToDragOut = true;
		}
		
		if (destroying && target == targetBlock) {
			destroying = false;
		} 
	}

	void Update ()
	{
		if (dying) return;
		
		// Ending a drag puts the virtual cursor back on the robot.
		if (!GameManager.instance.input.GetRobotoTrigger01() && tryToDragOut) {
			dragging = false;
			targetBlock = null;
			
			SetMouseOffset(Vector3.zero);
			tryToDragOut = false;
		}
		
		// The destroy target has been destroyed, so the destroy state and the hover count are
		// cleared.
		if (destroying && targetBlock == null) {
			destroying = false;
			hoverCount = 0;
		}
		
		if (!isShieldActive){
					
			if (isHoveringSomething || dragging) {
				
	            platformCreatorPoint.gameObject.GetComponent<SpriteRenderer>().enabled = false;
				if (dragging) {
					anim.Play("RobotoDrag");
				}
			} else {
				anim.Play("RobotoIdle");
				
				platformCreatorPoint.gameObject.GetComponent<SpriteRenderer>().enabled = true;
			}
		}
		
		// While anything is hovered, mode switching, firing, shields and platforms are all skipped
		// for this frame.
		if (isHoveringSomething) {
			return;
		}

		if (GameManager.instance.input.GetRobotoSwitchModeDown()) {
			Game.instance.sfx.PlaySound("RobotoToggle");
			if (mode == Mode.AGGRESIVE){ mode = Mode.PASSIVE; }
			else {mode = Mode.AGGRESIVE;}
		}
		switch (mode){
			case Mode.AGGRESIVE: 
				if (GameManager.instance.input.GetRobotoTrigger02Down()) {
					// Firing needs more than zero energy; LaunchFromRoboto deducts the 20-point
					// beam cost.
					if (EnergyManager.playerEnergy > 0) {
                        GameObject beam = Instantiate(robotoBeamPrefab) as GameObject;
					    beam.GetComponent<RobotoBeam>().LaunchFromRoboto(transform.position);
						recoilTime = 0.25f;
					} else {
						RobotoHUD.instance.PlayShootNoEnergyAnim();
					}
				}
				break;
				
			case Mode.PASSIVE: 
				if (GameManager.instance.input.GetRobotoTrigger02Down() && !isShieldActive) {
					
                    if (EnergyManager.playerEnergy > 0) {
                        spawnShield();
						platformCreatorPoint.gameObject.GetComponent<SpriteRenderer>().enabled = false;
						RobotoHUD.instance.gameObject.SetActive(false);
					} else {
						RobotoHUD.instance.PlayShieldNoEnergyAnim();
					}				
				}
				
				// Releasing the trigger only requests the end; the shield actually ends below once
				// at least one second has passed.
				if (GameManager.instance.input.GetRobotoTrigger02Up() && shield) {
					tryToFinishShield = true;
				}
				
				break;
		}
		
		shieldTimer += Time.deltaTime;
		
		if (shield && tryToFinishShield && shieldTimer > 1) {
			platformCreatorPoint.gameObject.GetComponent<SpriteRenderer>().enabled = true;
			RobotoHUD.instance.gameObject.SetActive(true);
			if (sfxShieldPlaying && sfxShieldPlaying.isPlaying){
				sfxShieldPlaying.Stop();
			}
			
			shield.GetComponent<RobotoShield>().DisableNow();
			
			// Destruction waits one second so the animation started by DisableNow can play.
			Destroy(shield,1);
			
			isShieldActive = false;
			tryToFinishShield = false;
        }
		
		// canSpawnPlatform allows one platform per press and is reset when the trigger is
		// released.
		if (GameManager.instance.input.GetRobotoTrigger01Down() && 
			canSpawnPlatform &&
			hologram.canSpawn &&
			!isShieldActive && 
			EnergyManager.playerEnergy > 0) {
			spawnPlatform();
			canSpawnPlatform = false;
		} 
		
		if (GameManager.instance.input.GetRobotoTrigger01Up()) {
			canSpawnPlatform = true;
		}
	}
	
	void OnTriggerEnter2D(Collider2D hit)
	{
		if (hit.gameObject.layer == LayerMask.NameToLayer("AntiRoboto") || hit.gameObject.layer == LayerMask.NameToLayer("FlyingEnemy")) {
			KillRoboto();
		}
	}

	public void KillRoboto (){
		// Repeat calls do nothing once dying is set. Die runs 3.03 seconds later.
		if (dying) return;

		
		GameManager.instance.Shake();
		this.hologram.gameObject.SetActive(false);
		
		RobotoHUD.instance.gameObject.SetActive(false);
		
		dying = true;
		anim.Play("RobotoDeath");
		Game.instance.sfx.PlaySound("RobotoDies");
		iTween.ShakePosition(this.gameObject, new Vector3( 8,8,0) ,0.4f);
		Invoke ("Die", 3.03f);
		
		if (shield && isShieldActive) {
			shield.GetComponent<RobotoShield>().DisableNow();
		}
	}
	
	/// <summary>
	/// Moves the robot to the checkpoint, hides it, and reactivates it 0.1 seconds later through
	/// EnableAgain.
	/// </summary>
	public void OnLoadAfterCheckpoint(Vector3 pos)
	{
		
		this.transform.position = pos;
		lastPos = this.transform.position;
		this.gameObject.SetActive(false);
		Invoke ("EnableAgain", 0.1f);
		 
	}
	
	public void EnableAgain()
	{
		this.gameObject.SetActive(true);
		// Both the cursor and the robot end up at the stored position minus (100,-150), so they
		// coincide, and lastPos matches.
		SetMouseOffset (new Vector3(100,-150,0));
		this.transform.position -= new Vector3(100,-150,0);
		lastPos = this.transform.position;
	}
	
	void Die()
	{
		NokiController.Instance.EndLevelFromNoki();
		Destroy(gameObject);
		
	}
}
