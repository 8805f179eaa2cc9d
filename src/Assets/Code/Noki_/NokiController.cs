/*
 * Player character controller built on two loops that share state. Update reads input into move
 * and handles ducking, jumping (including a short grace window after leaving the ground) and dash
 * start and stop. FixedUpdate probes the ground, steps up onto ledges, cuts jumps short, sets
 * horizontal velocity, flips facing and feeds the Animator. Flags such as grounded, lockControls,
 * dashing and walkingTowardsSwitch link the two loops. Dashing, card pickup, climbing and switch
 * use run as multi-step sequences whose later steps arrive through public methods such as
 * DashStart, CardPickedUp, OnFinishedClimbing and SwitchActivated.
 */
using UnityEngine;

public class NokiController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the last instance to wake wins. Other components such as DragBlock read it
    /// and check it for null.
    /// </summary>
    public static NokiController Instance { get; private set; }
    public float maxSpeed = 5f;
    public float currentMaxSpeed;
    public float dashSpeed = 2500f;
    public float duckSpeed = 120f;
    public float dashDecay = 0.92f;
    public Transform groundCheck;
    public LayerMask groundLayerMask;
    public KeyCode[] jumpKey;
    public KeyCode[] duckKey;
    public KeyCode[] actionKey;
    public Vector2 jumpForce;
    public float groundCheckRadius = 0.05f;
    private Animator anim;

    public bool grounded;
    private bool facingRight = true;
    private bool ducking;
    private bool enableDashing = true;
    private bool startingDashing;
    public bool dashing;
    public bool stoppingDashing;
    public bool lockControls;
    public bool HasCard;
    public SpriteRenderer spriteRenderer;
    private float dashCooldownTime;
    public float dashCooldownTimeTotal = 2f;
    public float jumpToleranceTimeMax = 0.1f;
    /// <summary>
    /// Grows every Update and is reset to 0 in FixedUpdate while grounded. A jump is still allowed
    /// until this time reaches jumpToleranceTimeMax after leaving the ground.
    /// </summary>
    public float jumpToleranceTime;

    public StepProcessor StepProcessor;
    public float upStepDelta = 20f;


    private Rigidbody2D rig;
    private Collider2D col;
    private bool climbing;
    private bool turnAround;
    private Vector3 climbPos;
    private bool lastGrounded;

    public float move;
    public delegate void HandleNokiDied();
    /// <summary>
    /// Raised only from EndLevelFromNoki, which Die calls just before the object is destroyed.
    /// </summary>
    public event HandleNokiDied OnNokiDied;
    /// <summary>
    /// Set true when the floor is more than 20 units below or a jump is cut short. While it is
    /// false, FixedUpdate treats Noki as grounded with a floor distance of 0.
    /// </summary>
    public bool mustShowTouchGroundAnim;
    private bool stepFixAltoHAck;
    private float timeToJumpAgain;
    public bool walkingTowardsSwitch;
    public bool invisible;
    public Switch currentSwitch;
    public Vector3 currentSwitchPos;

    private void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start()
    {

        anim = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        currentMaxSpeed = (maxSpeed);
        StepProcessor = GetComponentInChildren<StepProcessor>();

        rig = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
    }

    public void AnimEventPlaySound(string name)
    {
        Game.instance.sfx.PlaySound(name);
    }

    void FixedUpdate()
    {

        // Probes up to 100 units straight down. With no hit the distance becomes float.MaxValue,
        // which also exceeds the 20-unit threshold.
        RaycastHit2D floorHit = Physics2D.Raycast(groundCheck.position, -Vector2.up, 100, groundLayerMask);

        float distanceToFloor = floorHit.collider ? (groundCheck.position.y - floorHit.point.y) : float.MaxValue;
        
        if (distanceToFloor > 20)
        {
            mustShowTouchGroundAnim = true;
        }
        // Sweeps the full collider box 0.2 units down against the ground layers. The result is
        // compared with lastGrounded to detect the frame of landing.
        grounded = Physics2D.BoxCast(col.bounds.center, col.bounds.size, 0, Vector3.down, 0.2f, groundLayerMask);
        if (grounded && !lastGrounded && !climbing)
        {
            mustShowTouchGroundAnim = false;
            Game.instance.sfx.PlaySound("NokiStepLand");
        }
        if (mustShowTouchGroundAnim == false)
        {
            grounded = true;
            distanceToFloor = 0;
        }

        if(pickingUpCard)
        {
            move = 0;
        }

        // While hidden at a switch, this returns before any movement or Animator update, so
        // velocity stays as it was.
        if (invisible)
        {
            return;
        }

        // Locked controls zero move, except while walking to a switch (which drives move itself)
        // or picking up a card (move is already zeroed above).
        if (lockControls && !walkingTowardsSwitch && !pickingUpCard)
        {
            move = 0;
            if (grounded && !dashing && !startingDashing)
            {
                anim.Play("idle");
            }
        }

        // The first cast checks whether the path ahead is blocked. The second casts with an upward
        // component of upStepDelta to see whether the space above the obstacle is free.
        RaycastHit2D hit = Physics2D.BoxCast(col.bounds.center, col.bounds.size, 0, Vector3.right * move, 0.1f, groundLayerMask);
        bool canWalk = !hit;
        RaycastHit2D hit2 = Physics2D.BoxCast(col.bounds.center, col.bounds.size, 0, Vector3.right * move + Vector3.up * upStepDelta, 0.1f, groundLayerMask);
        bool canIStep = !hit2;
        // Steps up when blocked ahead but clear above, and StepProcessor reports more than one
        // floor collider. Noki's y is snapped to the blocking collider's transform y plus twice
        // its offset y plus its bounds height. hit is non-null here because canWalk was false.
        if (!canWalk && canIStep && StepProcessor.availableToWalk)
        {
            canWalk = true;
            transform.position = new Vector3(transform.position.x, hit.collider.transform.position.y + hit.collider.offset.y * 2 + hit.collider.bounds.size.y, transform.position.z);
            stepFixAltoHAck = true;
        }

        // After a step-up snap, the next physics step with horizontal input counts as grounded
        // once, then the flag clears.
        if (Mathf.Abs(move) > 0 && stepFixAltoHAck && !grounded)
        {
            grounded = true;
            stepFixAltoHAck = false;
        }

        if (!canWalk && dashing)
        {
            DashEnded();
        }

        if (climbing)
        {
            canWalk = false;
            grounded = false;
        }

        // Jump cut: once 0.15 s have passed since the jump (jumpIsCancelable) and jump is no
        // longer held, any upward speed is cut to a quarter. For example, a vertical velocity of
        // 400 becomes 100.
        if (!grounded && !JumpPressedKeyHolded() && jumpIsCancelable)
        {
            if (rig.velocity.y > 0)
            {
                rig.velocity = new Vector2(rig.velocity.x, rig.velocity.y * 0.25f);
                mustShowTouchGroundAnim = true;
            }
        }

        if (canWalk)
        {
            // Speed is halved during a turnaround. For example, move 1 with currentMaxSpeed 5
            // gives an x velocity of 2.5 instead of 5.
            rig.velocity = new Vector2(move * currentMaxSpeed * (turnAround ? 0.5f : 1), rig.velocity.y);
            if (Mathf.Abs(move) > 0.5f)
            {
                anim.SetFloat("idlePicker", Random.Range(0, 1.0f));
            }
        }
        else
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("JumpAndFallForward"))  // we need to so animation so peak should be in the middle in order to match triple decker/staircase
            {
                anim.Play("JumpAndFallStraight");
            }
            rig.velocity = new Vector2(0, rig.velocity.y);
        }

        if (!climbing)
        {
            // A direction change flips facing at once. If the Run or Skid state is playing,
            // turnAround is also set, which halves speed until OnFinishedTurningAround runs, Noki
            // leaves the ground or a dash starts.
            if ((move > 0 && !facingRight) || (move < 0 && facingRight))
            {
                if (anim.GetBool("turnAround") == false)
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Run") || anim.GetCurrentAnimatorStateInfo(0).IsName("Skid"))
                    {
                        turnAround = true;
                        Flip();
                    }
                    else
                    {
                        Flip();
                    }
                }
            }
        }
        if(!grounded)
        {
            turnAround = false;
        }

        if (grounded)
        {
            jumpToleranceTime = 0;
        }

        if (walkingTowardsSwitch)
        {
            anim.SetBool("walking", true);
        }
        anim.SetBool("grounded", grounded);
        if (dashing)
        {
            // While dashing, the speed parameter comes from input direction times maxSpeed rather
            // than the actual velocity.
            anim.SetFloat("speed", Mathf.Abs(move * maxSpeed / 32));
        }
        else
        {
            anim.SetFloat("speed", Mathf.Abs(rig.velocity.x / 32));
        }
        anim.SetFloat("vspeed", rig.velocity.y / 64);
        anim.SetFloat("distanceToFloor", distanceToFloor / 32);
        anim.SetBool("climbing", climbing);
        anim.SetBool("turnAround", turnAround);

        lastGrounded = grounded;
        // After the dash overshoot in Update cuts the speed to a third, each physics step
        // multiplies it by dashDecay, capped at 0.89. With the defaults, 2500/3 ≈ 833 falls below
        // 5 after 44 steps, and then the dash ends.
        if (dashing && stoppingDashing)
        {
            float delta = dashDecay;
            if (delta > 0.89f) delta = 0.89f;
            currentMaxSpeed *= delta;
            if (currentMaxSpeed < maxSpeed)
            {
                DashEnded();
            }
        }
    }

    /// <summary>
    /// Disabling the component stops Update and FixedUpdate. Die runs three seconds later to raise
    /// OnNokiDied and destroy the object.
    /// </summary>
    public void OnWinLevel()
    {
        this.enabled = false;
        rig.velocity = Vector3.zero;
        anim.Play("EndLevel");
        Invoke("Die", 3);
    }

    public void OnHitByProjectile(GameObject projectile)
    {
        // Both death handlers disable the component, so a second hit after the first is ignored.
        if (!this.enabled)
            return;
        // When facing left and the projectile is to the right, Noki flips to face it. The
        // knockback below is always up and to the left.
        if (!facingRight)
        {
            if (projectile.transform.position.x > transform.position.x)
            {
                Flip();
            }
        }
        anim.SetBool("dead", true);
        anim.Play("DeathMissile");
        Invoke("Die", 3);
        rig.velocity = new Vector2(-250, 250);
        col.isTrigger = true;
        this.enabled = false;
    }

    public void Die()
    {
        EndLevelFromNoki();
        Destroy(gameObject);
    }

    public void EndLevelFromNoki()
    {
        // playerEnergy is cleared both here and in OnDestroy, so destruction by any path leaves it
        // at 0.
        EnergyManager.playerEnergy = 0;
        if (OnNokiDied != null)
            OnNokiDied();

    }

    private void OnDestroy()
    {
        EnergyManager.playerEnergy = 0;
    }

    public void OnHitByLaser()
    {
        if (!this.enabled)
            return;
        anim.SetBool("dead", true);
        anim.Play("DeathLaser");
        Game.instance.sfx.PlaySound("NokiLaserDeath");
        Invoke("Die", 3);
        rig.velocity = Vector3.zero;
        rig.isKinematic = true;
        col.isTrigger = true;
        this.enabled = false;
    }

    public void OnFinishedTurningAround()
    {
        turnAround = false;
    }

    public void OnClimbingReachedFloor()
    {
        rig.isKinematic = false;
    }

    public void OnFinishedClimbing()
    {
        if (!climbing)
            return;
        climbing = false;
        anim.SetBool("climbing", climbing);
        if (anim.GetFloat("moveIntention") <= 0 && anim.GetBool("duckIntention") == false)
        {
            anim.Play("Idle");
        }
        grounded = true;
        anim.SetBool("grounded", grounded);
    }

    /// <summary>
    /// Forwarding Stay to Enter repeats every check while overlapping, so pressing action while
    /// already inside a card or switch trigger still works.
    /// </summary>
    void OnTriggerStay2D(Collider2D hit)
    {
        OnTriggerEnter2D(hit);
    }


    void OnTriggerEnter2D(Collider2D hit)
    {
        if(hit.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            return;
        }
        string tag = hit.tag;
        // Climbing needs jump held, a ClimbSensor on the side Noki faces, and the sensor more than
        // 29 units above Noki. Noki then snaps to the sensor and becomes kinematic until
        // OnClimbingReachedFloor.
        if (!climbing && tag == "ClimbSensor" && JumpPressedKeyHolded())
        {
            if (hit.transform.position.x < transform.position.x && facingRight)
                return;
            if (hit.transform.position.x > transform.position.x && !facingRight)
                return;
            if (hit.transform.position.y > transform.position.y + 29)
            {
                climbing = true;
                grounded = false;
                anim.SetBool("grounded", grounded);
                anim.SetBool("climbing", climbing);
                anim.Play("climb");
                rig.isKinematic = true;
                transform.position = hit.transform.position;
            }
        }
        else
        {
            // A card needs grounded plus the action key. A switch computer also needs a card in
            // hand and an active Switch. ActualSwitch only reacts during the walk started by
            // WalkTowardsSwitch.
            if(grounded && tag == "Tarjeta")
            {
                if(GameManager.instance.input.ActionButtonPressed(actionKey))
                {
                    hit.GetComponent<Tarjeta>().PickItUp();
                    PickUpCard();
                }
            }
            else if (grounded && HasCard && tag == "SwitchComputer")
            {
                if (GameManager.instance.input.ActionButtonPressed(actionKey))
                {
                    currentSwitch = hit.GetComponent<Switch>();
                    if (currentSwitch.active)
                    {
                        WalkTowardsSwitch();
                    }
                }
            }
            else if (walkingTowardsSwitch && tag == "ActualSwitch")
            {
                ActivateSwitch();
                currentSwitch.UseComputer();
            }
        }
    }


    void Update()
    {
        float lastMove = move;
        timeToJumpAgain -= Time.deltaTime;
        // During the walk to a switch, input is ignored and the move value set by
        // WalkTowardsSwitch keeps driving FixedUpdate. The jump cooldown still counts down.
        if (walkingTowardsSwitch)
        {
            return;
        }
        jumpToleranceTime += Time.deltaTime;
        bool duckPressed = DuckPressed();
        anim.SetBool("duckIntention", duckPressed);
        // Ducking on the ground switches the speed cap to duckSpeed. Releasing it or leaving the
        // ground restores maxSpeed.
        if (duckPressed && grounded)
        {
            if (!ducking)
            {
                ducking = true;
                currentMaxSpeed = duckSpeed;
            }
        }
        else
        {
            if (ducking)
            {
                ducking = false;
                currentMaxSpeed = maxSpeed;
            }
            // A jump is allowed when grounded or within the grace time, when controls are unlocked
            // and when at least 0.25 s have passed since the last jump.
            if (grounded || jumpToleranceTime < jumpToleranceTimeMax)
            {
                if (JumpPressed() && !lockControls && timeToJumpAgain < 0)
                {
                    Game.instance.sfx.PlaySound("NokiJump");
                    stepFixAltoHAck = false;
                    // Above 200 units of horizontal speed the vertical force is scaled by 1.1.
                    // Vertical velocity is zeroed first so that a falling speed does not eat into
                    // the jump.
                    float factor = Mathf.Abs(rig.velocity.x) > 200 ? 1.1f : 1;
                    rig.velocity = new Vector2(rig.velocity.x, 0);
                    rig.AddForce(new Vector2(jumpForce.x * (facingRight ? 1 : -1), jumpForce.y * factor));
                    jumpIsCancelable = false;
                    Invoke("SetJumpCancel", 0.15f);
                    grounded = false;
                    timeToJumpAgain = 0.25f;

                    // Side dust is used when the x velocity is non-zero and upward dust when it is
                    // zero. The velocity read here is the value just set, because the force is
                    // only integrated in the next physics step.
                    if (Polvitos.instance)
                        Polvitos.instance.Launch(Mathf.Abs(rig.velocity.x) > 0 ? Polvitos.PolvitoStyle.JumpSides : Polvitos.PolvitoStyle.JumpUp, transform.position, rig.velocity.x);
                }
            }
        }
        anim.SetBool("ducking", ducking);
        
        if (!lockControls)
        {
            move = GameManager.instance.input.GetNokiHorizontalAxis();
        }

        anim.SetFloat("moveIntention", Mathf.Abs(move));

        if (enableDashing)
        {
            dashCooldownTime -= Time.deltaTime;
            // Dash only fires the animator trigger and resets the cooldown. dashing itself starts
            // when DashStart is called.
            if (dashCooldownTime < 0 && grounded && GameManager.instance.input.doubleTap)
            {
                Dash();
            }

            // Once Noki passes dashXPos in the dash direction, it is snapped back to that x and
            // the speed cap drops to a third. This starts the decay in FixedUpdate.
            if (dashing)
            {
                move = GameManager.instance.input.doubleTapDirection;
                if (!stoppingDashing && move > 0)
                {
                    if (transform.position.x > dashXPos)
                    {
                        stoppingDashing = true;
                        transform.position = new Vector3(dashXPos, transform.position.y, transform.position.z);
                        currentMaxSpeed /= 3f;
                    }
                }

                if (!stoppingDashing && move < 0)
                {
                    if (transform.position.x < dashXPos)
                    {
                        stoppingDashing = true;
                        transform.position = new Vector3(dashXPos, transform.position.y, transform.position.z);
                        currentMaxSpeed /= 3f;
                    }
                }
            }

        }

        // Dust is launched on the frame grounded movement starts from rest. It is placed 30 units
        // behind Noki and faces opposite to the move.
        if (grounded && Mathf.Abs(lastMove) <= 0 && Mathf.Abs(move) > 0 && Polvitos.instance)
            Polvitos.instance.Launch(Polvitos.PolvitoStyle.Normal, this.transform.position + new Vector3(Mathf.Sign(-move) *30f, 0,0), -move);
    }

    void Dash()
    {
        Game.instance.sfx.PlaySound("NokiDash");
        anim.SetTrigger("Dash");
        dashCooldownTime = dashCooldownTimeTotal;
        turnAround = false;
    }

    float dashDistance = 100;
    float dashXPos;
    bool jumpIsCancelable;
    bool pickingUpCard = false;

    /// <summary>
    /// Fixes the dash target 100 units along the input direction. For example, x = 40 with
    /// direction 1 gives a target of 140.
    /// </summary>
    public void DashStart()
    {
        startingDashing = true;
        move = GameManager.instance.input.doubleTapDirection;
        dashXPos = transform.position.x + dashDistance * move;
        dashing = true;
        currentMaxSpeed = dashSpeed;
        turnAround = false;
    }

    void DashEnded()
    {
        startingDashing = false;
        currentMaxSpeed = maxSpeed;
        dashing = false;
        stoppingDashing = false;
    }

    void SetJumpCancel()
    {
        jumpIsCancelable = true;
    }

    /// <summary>
    /// Negating the x scale mirrors the sprite and all child transforms, including groundCheck.
    /// </summary>
    void Flip()
    {
        facingRight = !facingRight;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    /// <summary>
    /// Locked controls report no input, which also stops climbing and jump cuts from reacting to
    /// held keys.
    /// </summary>
    bool JumpPressedKeyHolded()
    {
        if (lockControls)
        {
            return false;
        }
        return GameManager.instance.input.GetNokiJumpPressedKeyHolded(jumpKey);
    }

    bool JumpPressed()
    {
        if (lockControls)
        {
            return false;
        }
        return GameManager.instance.input.GetNokiJumpPressed(jumpKey);
    }

    bool DuckPressed()
    {
        if (lockControls)
        {
            return false;
        }
        return GameManager.instance.input.GetNokiDuckPressed(duckKey);
    }

    /// <summary>
    /// Controls stay locked, with move forced to 0, until CardPickedUp is called.
    /// </summary>
    public void PickUpCard()
    {
        Game.instance.sfx.PlaySound("NokiGetsCard");
        HasCard = true;
        anim.SetTrigger("PickUpTarjeta");
        lockControls = true;
        pickingUpCard = true;
    }

    public void CardPickedUp()
    {
        lockControls = false;
        pickingUpCard = false;
    }

    /// <summary>
    /// The target is element 1 of GetComponentsInChildren, the first Transform after the switch's
    /// own. Noki walks toward it at 80 with controls locked, and the card is used up here.
    /// </summary>
    public void WalkTowardsSwitch()
    {
        walkingTowardsSwitch = true;
        currentMaxSpeed = 80f;
        currentSwitchPos = currentSwitch.GetComponentsInChildren<Transform>()[1].transform.position;
        var distance = currentSwitchPos.x - transform.position.x;
        move = 1f * Mathf.Sign(distance);
        lockControls = true;
        HasCard = false;
    }

    /// <summary>
    /// Becoming invisible makes FixedUpdate return early, which freezes Noki's movement logic.
    /// Controls stay locked until SwitchActivated. Noki is placed on the switch x and turned to
    /// face right.
    /// </summary>
    public void ActivateSwitch()
    {
        walkingTowardsSwitch = false;
        anim.SetBool("walking", walkingTowardsSwitch);
        invisible = true;
        anim.SetBool("invisible", invisible);
        move = 0;
        transform.position = new Vector3(currentSwitchPos.x, transform.position.y, transform.position.z);
        if (!facingRight)
        {
            Flip();
        }
        Game.instance.sfx.PlaySound("SwitchMuroOff");
        currentMaxSpeed = maxSpeed;
    }

    /// <summary>
    /// Ends the switch sequence: marks Noki grounded (including lastGrounded, so no landing sound
    /// plays), restores the speed cap and unlocks controls.
    /// </summary>
    public void SwitchActivated()
    {
        invisible = false;
        anim.SetBool("invisible", invisible);
        lastGrounded = true;
        anim.SetFloat("speed", 0);
        grounded = true;
        currentMaxSpeed = maxSpeed;
        lockControls = false;
    }
                    
    public bool isGrounded
    {
        get
        {
            return grounded;
        }
    }
}
