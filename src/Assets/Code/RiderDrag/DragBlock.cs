/*
 * Platform that Roboto drags along one axis after pressing it. While dragging, Update turns
 * Roboto's axis input into a clamped per-frame delta, moves any Player-layer object resting on top
 * directly, and adds the delta to ToMovePlat. LateUpdate then applies ToMovePlat to the block and
 * to RobotoActions.Instance, clamps the block's local position to the limits for its axis, undoes
 * Roboto's shift when clamped, and clears ToMovePlat. Releasing Roboto's trigger ends the drag and
 * stops the particles.
 */
using UnityEngine;

public class DragBlock : MonoBehaviour, IToucheable
{

    public bool vertical;
    private float lastMousePos;
    public LayerMask groundLayerMask;
    private Transform toMove;
    private Transform colliding;
    private float dragMaxSpeed = 20f;
    private GameObject roboto;
    private SpriteRenderer robotoSprite;
    private bool isDraging;
    public bool UseLimiters;
    public float LimitUp;
    public float LimitDown;
    public float LimitRight;
    public float LimitLeft;
    /// <summary>
    /// Holds the movement gathered during this frame's Update. LateUpdate consumes it and resets it
    /// to zero.
    /// </summary>
    public Vector3 ToMovePlat = Vector3.zero;

    private Animator Animatore;
    private ParticleSystem[] particles;
    public GameObject OffsetKillMePlease;
    private Collider2D col2d;

    // Use this for initialization
    void Start()
    {
        col2d = GetComponent<Collider2D>();

        Animatore = GetComponent<Animator>();
        // The Animator is optional, and every use of it is guarded.
        if ( Animatore )
        {
            if (vertical)
            {
                Animatore.SetBool("Vertical", true);
            }
            else
            {
                Animatore.SetBool("Horizontal", true);
            }
        }

        // Child particle systems are gathered once and start with emission off.
        particles = GetComponentsInChildren<ParticleSystem>();

        SetParticles(false);
    }

    /// <summary>
    /// Caches Roboto's object on first hover. Update only ends a drag on trigger release once this
    /// has been set.
    /// </summary>
    public void OnInputEnter()
    {
        if (roboto == null)
        {
            roboto = RobotoActions.Instance.gameObject;
        }

        RobotoActions.Instance.OnHoverEnter(gameObject);
    }

    public void OnInputExit()
    {
        RobotoActions.Instance.OnHoverExit(gameObject);
    }

    public void OnInputOver()
    {

    }

    private void OnDrawGizmos()
    {
    }

    void FixedUpdate()
    {
        colliding = null;
        if (!NokiController.Instance)
            return;
        // Skips the overlap query when Noki is absent or more than 500 units away.
        if (NokiController.Instance && Vector3.Distance(transform.position, NokiController.Instance.transform.position) > 500)
            return;
        Collider2D[] hits;
        hits = Physics2D.OverlapAreaAll(col2d.bounds.min, col2d.bounds.max, groundLayerMask);
        foreach (Collider2D hit in hits)
        {
            if (hit.gameObject == gameObject)
                continue;

        }
    }
    void LateUpdate()
    {

        // Roboto moves with the block so that it keeps its place relative to the platform being
        // dragged.
        transform.position += ToMovePlat;
        if (RobotoActions.Instance)
        {
            RobotoActions.Instance.transform.position += ToMovePlat;
        }


        // The limits are compared against localPosition, so they are in the parent's space, and
        // only the drag axis is clamped.
        if (vertical)
        {
            if (transform.localPosition.y > LimitUp)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, LimitUp, transform.localPosition.z);
                // When clamped, Roboto's shift for this frame is taken back. For example, with
                // LimitUp 50, y 48 and a delta of 5, the block ends at 50 and Roboto returns by 5.
                if (RobotoActions.Instance)
                {
                    RobotoActions.Instance.transform.position -= ToMovePlat;
                }
            }
            if (transform.localPosition.y < LimitDown)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, LimitDown, transform.localPosition.z);
                if (RobotoActions.Instance)
                {
                    RobotoActions.Instance.transform.position -= ToMovePlat;
                }
            }
        }
        else
        {
            if (transform.localPosition.x < LimitLeft)
            {
                transform.localPosition = new Vector3(LimitLeft, transform.localPosition.y, transform.localPosition.z);
                if (RobotoActions.Instance)
                {
                    RobotoActions.Instance.transform.position -= ToMovePlat;
                }
            }
            if (transform.localPosition.x > LimitRight)
            {
                transform.localPosition = new Vector3(LimitRight, transform.localPosition.y, transform.localPosition.z);
                if (RobotoActions.Instance)
                {
                    RobotoActions.Instance.transform.position -= ToMovePlat;
                }
            }
        }
        ToMovePlat = Vector3.zero;
    }


    // Update is called once per frame
    void Update()
    {
        if (RobotoActions.Instance == null)
        {
            return;
        }
        toMove = null;
        // Sensor area from 0.05 above the bottom to 0.1 above the top, inset 0.1 on each side,
        // which catches an object standing on the block. If several Player-layer colliders
        // overlap, the last one found is moved.
        Collider2D[] hits = Physics2D.OverlapAreaAll(new Vector2(col2d.bounds.min.x + 0.1f, col2d.bounds.min.y + 0.05f), new Vector2(col2d.bounds.max.x - 0.1f, col2d.bounds.max.y + 0.1f));
        foreach (Collider2D hit in hits)
        {
            if (hit.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                toMove = hit.transform;
            }
        }
     
        var mousePos = RobotoActions.Instance.mousePosition;
        // The Animator is reset to the unlit state every frame and switched to the lit variant
        // only while dragging.
        if (Animatore)
        {
            if (vertical)
            {
                Animatore.SetBool("Vertical", true);
                Animatore.SetBool("Vertical Luz", false);
            }
            else
            {
                Animatore.SetBool("Horizontal", true);
                Animatore.SetBool("Horizontal Luz", false);
            }
        }

        if (isDraging)
        {
            if (Animatore)
            {
                if (vertical)
                {
                    Animatore.SetBool("Vertical", false);
                    Animatore.SetBool("Vertical Luz", true);
                }
                else
                {
                    Animatore.SetBool("Horizontal", false);
                    Animatore.SetBool("Horizontal Luz", true);
                }
            }
        
          
            if (vertical)
            {
                // Axis input is divided by 5 and clamped to ±20 per frame. For example, an input
                // of 150 gives 30, which is clamped to 20.
                var delta = new Vector3(0, (GameManager.instance.input.GetRobotoYAxis())/5, 0);
                delta.y = Mathf.Clamp(delta.y, -dragMaxSpeed, +dragMaxSpeed);
                if (toMove != null)
                {
                    toMove.position += delta;
                }
                ToMovePlat += delta;
                lastMousePos = mousePos.y;
            }
            else
            {
                var delta = new Vector3((GameManager.instance.input.GetRobotoXAxis())/5, 0, 0);
                delta.x = Mathf.Clamp(delta.x, -dragMaxSpeed, +dragMaxSpeed);
                if (toMove != null)
                {
                    toMove.position += delta;
                }
                ToMovePlat += delta;
                lastMousePos = mousePos.x;
            }
        }

        // The drag ends on trigger release only if a hover has already cached roboto.
        if (GameManager.instance.input.GetRobotoTrigger01Up())
        {
            if (roboto)
            {
                isDraging = false;
                SetParticles(false);
            }
        }
    }


    /// <summary>
    /// Starts the drag, turns on the particles and records the pointer coordinate on the drag axis.
    /// </summary>
    public void OnInputDown() {

        isDraging = true;
		SetParticles (true);
        if ( RobotoActions.Instance )
        {
            if (vertical)
            {
                lastMousePos = RobotoActions.Instance.mousePosition.y;
            }
            else
            {
                lastMousePos = RobotoActions.Instance.mousePosition.x;
            }
        }
       
    }

    /// <summary>
    /// Sets emission on every cached particle system. It does nothing if none were found.
    /// </summary>
    void SetParticles(bool b)
    {
        if (particles != null && particles.Length > 0)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].enableEmission = b;
            }
        }
    }

    public void OnInputUp()
    {

    }
}
