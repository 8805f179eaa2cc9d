/*
 * Runs an enemy that stays inert until launch gives it a single force along direction. While alive
 * it counts down NextShootIn and fires at ShootsPerSecond. Normal shooters warn through
 * MiraQueAvisaAnimator half a second before each shot. A child Laser, if there is one, is aimed in
 * Start by ShootDirection, stays disabled until launch and then runs on its own timer. Hit lowers
 * life, and at zero, or on touching Noki, Explode turns the body into a kinematic trigger, plays
 * the explosion and destroys the object after 0.75 s.
 */
using UnityEngine;

public class FlyingEnemy : MonoBehaviour
{
    public enum ShootDirections
    {
        Forward,
        Down,
        ForwardDown
    }
    public enum WeaponType
    {
        LaserRobotoKill,
        LaserNokiKill,
        NormalShoot
    }

    public SpriteRenderer SpriteredeRendererToChange;
    public Sprite HittedSprite;

    public Animator MiraQueAvisaAnimator;
    public bool alreadyAvisated = false;

    public GameObject SmokePrefab;
    public Vector2 direction;
    public float speed;

    public int life = 2;
    public WeaponType Weapon;
    public float ShootsPerSecond;
    public float NextShootIn;
    public ShootDirections ShootDirection;
    [HideInInspector]
    public Vector2 ShootDirectionV2;
    public GameObject ShootBeamPrefab;
    [HideInInspector]
    public bool alive;
    private Laser withLaser;
    public void Start()
    {
        // The animator stays off until Explode turns it on for the explosion animation.
        GetComponent<Animator>().enabled = false;
        // Faces the sprite opposite to direction.x: direction (1,0) gives x scale -1.
        transform.localScale = new Vector3(-direction.x, 1, 1);
        withLaser = GetComponentInChildren<Laser>();
        switch (ShootDirection)
        {
            case ShootDirections.Forward:
                // ShootDirectionV2 is not normalized: ForwardDown with direction.x 1 gives (1,-1).
                ShootDirectionV2 = new Vector2(direction.x, 0);
                if (withLaser)
                {
                    withLaser.transform.localPosition = new Vector3(-10, -1.81f, 0);
                    if (direction.x > 0)
                    {
                        // A laser on an enemy moving right is turned 180 degrees so it points the
                        // same way.
                        withLaser.transform.Rotate(new Vector3(0, 0, 180));
                        withLaser.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                break;
            case ShootDirections.Down:
                ShootDirectionV2 = new Vector2(0, -1);
                if (withLaser)
                {
                    if (Weapon == WeaponType.LaserNokiKill || Weapon == WeaponType.LaserRobotoKill)
                    {
                        withLaser.transform.Rotate(new Vector3(0, 0, 90));
                        withLaser.transform.localPosition = new Vector3(-6, -6, 0);
                    }
                }
                break;
            case ShootDirections.ForwardDown:
                ShootDirectionV2 = new Vector2(direction.x, -1);
                if (withLaser)
                {
                    if (Weapon == WeaponType.LaserNokiKill || Weapon == WeaponType.LaserRobotoKill)
                    {
                        withLaser.transform.Rotate(new Vector3(0, 0, 45));
                        withLaser.transform.localPosition = new Vector3(-7.5f, -5, 0);
                    }
                }
                break;
        }
        if (withLaser != null)
        {
            // Disabling the Laser component stops its Update, so it cannot fire before launch.
            withLaser.enabled = false;
            withLaser.bodyEnd.gameObject.SetActive(false);
            if (MiraQueAvisaAnimator)
                MiraQueAvisaAnimator.SetBool("LaserShooter", true);
        }
        else if (MiraQueAvisaAnimator)
            MiraQueAvisaAnimator.SetBool("NormalShooter", true);

    }

    public void launch()
    {
        // Applied once; after that the Rigidbody2D carries the motion.
        GetComponent<Rigidbody2D>().AddForce(direction * speed * 10000);
        // A positive NextShootIn set beforehand is kept as the first delay; otherwise the first
        // shot waits one full interval.
        if (NextShootIn <= 0)
            NextShootIn = 1f / ShootsPerSecond;
        alive = true;
        if (withLaser != null)
        {
            withLaser.enabled = true;
            withLaser.bodyEnd.gameObject.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        if (!alive)
            return;
        // Mirrors the laser's on/off state onto the indicator animation.
        if (MiraQueAvisaAnimator && withLaser != null)
        {
            if (withLaser.emitEnabled)
            {
                MiraQueAvisaAnimator.SetBool("ShootingLaser", true);
            }
            else
            {
                MiraQueAvisaAnimator.SetBool("ShootingLaser", false);
            }
        }
        NextShootIn -= Time.deltaTime;
        // Only non-laser shooters warn, once per cycle; Shoot clears the flag. At 0.5 shots per
        // second the warning comes 1.5 s into each 2 s interval.
        if (NextShootIn < 0.5f && !alreadyAvisated && MiraQueAvisaAnimator && withLaser == null)
        {
            alreadyAvisated = true;
            MiraQueAvisaAnimator.SetTrigger("ShootAvisa");
        }
        if (NextShootIn <= 0)
        {
            Shoot();
            // Reset rather than added to, so any overshoot past zero is dropped.
            NextShootIn = 1f / ShootsPerSecond;
        }
    }

    private void Shoot()
    {
        switch (Weapon)
        {
            // Laser weapons do nothing here because the Laser fires on its own timer.
            case WeaponType.LaserRobotoKill:
                break;
            case WeaponType.LaserNokiKill:
                break;
            case WeaponType.NormalShoot:
                var beam = (GameObject)Instantiate(ShootBeamPrefab);
                RobotoBeam robotoBeam = beam.GetComponent<RobotoBeam>();
                robotoBeam.LaunchFromFlyingEnemy(transform.position, ShootDirectionV2);
                break;
        }
        alreadyAvisated = false;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        var nokiController = other.GetComponent<NokiController>();
        // Contact only counts while alive, so a wreck does not hit Noki.
        if (nokiController && alive)
        {
            nokiController.OnHitByProjectile(gameObject);
            Explode();
        }
    }

    public void Hit()
    {
        life--;

        if (life <= 0)
        {
            Explode();
        }
        else
        {
            SpriteredeRendererToChange.sprite = HittedSprite;
        }
    }
    private void Explode()
    {
        // This guard makes the explosion happen at most once, and never before launch.
        if (!alive)
            return;
        if (MiraQueAvisaAnimator)
            MiraQueAvisaAnimator.gameObject.SetActive(false);

        GameManager.instance.Shake();
        alive = false;
        if (withLaser != null)
        {
            withLaser.gameObject.SetActive(false);
        }
        // Kinematic and trigger stop the wreck from pushing or blocking anything during the 0.75 s
        // before removal.
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<BoxCollider2D>().isTrigger = true;
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().SetTrigger("Explode");
        Game.instance.sfx.PlaySound("RocketExplosion");

        Destroy(gameObject, 0.75f);
    }
}
