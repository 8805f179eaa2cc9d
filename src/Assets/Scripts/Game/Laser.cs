/*
 * Runs a timed laser beam. timeToShoot counts down from firstShootTime; then TurnOn starts a
 * warning phase of warningDurationTime with a flickering half-height body, followed by
 * emitDurationTime of emission. It then turns off, and a new cycle starts every emitDurationTime +
 * emitIntervalTime. Each active frame, Emit raycasts along transform.right against collisionMask
 * to size the body and place the end piece. It then raycasts the same length against playerMask,
 * killing Noki or Roboto once the warning is over. FlyingEnemy reads emitEnabled and enables this
 * component only after launch.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    public const string emittingString = "emitting";
    public static int emmitingStringInt;


    public LayerMask collisionMask;
    public LayerMask playerMask;

    public ParticleSystem particles;

    public Transform laserBody;
    public Transform bodyEnd;

    private Animator anim;
    private SpriteRenderer renderer;

    public bool emitEnabled;
    private float emitTimer;

    public bool AnimEmitting;

    public float emitDurationTime = 2;
    public float emitIntervalTime = 4;
    public float warningDurationTime = 1;
    public float firstShootTime;
    public float timeToShoot;
    void Start()
    {
        emmitingStringInt = Animator.StringToHash(emittingString);
        renderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        anim.StopPlayback();
        particles.enableEmission = false;
        TurnOff();
        timeToShoot = firstShootTime;
    }

    void DoWarningEffect()
    {
        laserBody.localScale = Vector3.one - Vector3.up * 0.5f;
        // Toggling the active state every frame makes the body flicker at the frame rate.
        laserBody.gameObject.SetActive(!laserBody.gameObject.activeSelf);
        bodyEnd.gameObject.SetActive(false);
    }

    void DoEmitEffect()
    {
        particles.enableEmission = true;

        laserBody.localScale = Vector3.one;
        laserBody.gameObject.SetActive(true);
        bodyEnd.gameObject.SetActive(true);
        // The end piece is always active after the line above, so its x scale flips sign every
        // frame.
        if (bodyEnd.gameObject.activeSelf)
            bodyEnd.transform.localScale = new Vector3(bodyEnd.transform.localScale.x * -1, bodyEnd.transform.localScale.y, bodyEnd.transform.localScale.z);
    }
    void Emit()
    {
        RaycastHit2D ray = Physics2D.Raycast(transform.position, transform.right, 5000, collisionMask);
        float distance = 0;
        if (ray.collider)
        {
            Vector3 dir = (new Vector3(ray.point.x, ray.point.y) - transform.position).normalized;
            distance = Vector2.Distance(ray.point, new Vector2(transform.position.x, transform.position.y));
            distance += 10;
            // The scale was reset to 1 earlier this frame, so this does not build up: a wall 180
            // away gives distance 190 and an x scale of 1 - 95 = -94.
            laserBody.transform.localScale += Vector3.right * (-distance / 2);
            // Places the end piece 2 units past the hit point (distance - 8 = raw + 2).
            bodyEnd.transform.position = transform.position + dir * (distance - 8);

            particles.transform.localScale = new Vector3(distance / 2, 1, 1);
            particles.transform.localPosition = new Vector3(-distance / 2 / 2, 1, 1);
        }

        // Uses the wall distance as the length so walls block the beam; with no wall within 5000,
        // distance stays 0.
        ray = Physics2D.Raycast(transform.position, transform.right, distance, playerMask);
        // emitTimer is negative during the warning, so the beam does no harm then.
        if (ray.collider && emitTimer > 0)
        {
            var nokiController = ray.collider.GetComponent<NokiController>();
            if (nokiController)
            {
                nokiController.OnHitByLaser();
            }

            var robotoActions = ray.collider.GetComponent<RobotoActions>();
            if (robotoActions)
            {
                robotoActions.KillRoboto();
            }
        }
    }

    void TurnOn()
    {
        laserBody.gameObject.SetActive(true);
        bodyEnd.gameObject.SetActive(true);
        // Example: with warning 1 and duration 2, the laser warns for 1 s, emits for 2 s, then
        // stays off until timeToShoot (reset to emit plus interval) runs out again.
        emitTimer = -warningDurationTime;
        emitEnabled = true;
    }

    void TurnOff()
    {
        particles.enableEmission = false;
        anim.SetBool(emittingString, false);
        laserBody.gameObject.SetActive(false);
        bodyEnd.gameObject.SetActive(false);
        emitEnabled = false;
    }

    void Update()
    {
        timeToShoot -= Time.deltaTime;
        if (timeToShoot < 0)
        {
            timeToShoot = emitDurationTime + emitIntervalTime;
            TurnOn();
        }

        if (emitEnabled)
        {
            emitTimer += Time.deltaTime;
            // The animator flag turns on once emitTimer passes -1, that is one second before
            // emission, whatever warningDurationTime is.
            if (emitTimer > -1)
            {
                anim.SetBool(emmitingStringInt, true);
            }
            else
            {
                // Nothing here ever sets AnimEmitting to true.
                AnimEmitting = false;
            }

            if (emitTimer < 0)
            {
                DoWarningEffect();
            }
            else
            {
                DoEmitEffect();
            }
            Emit();

            if (emitTimer > emitDurationTime)
            {
                TurnOff();
            }
        }
    }
}
