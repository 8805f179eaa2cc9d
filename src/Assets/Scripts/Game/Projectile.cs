/*
 * Runs a projectile that gets a single force along direction from launch. On touching Noki or on
 * ShieldImpact it stops its physics, plays the explosion animation, sound and screen shake, and
 * destroys itself 0.75 s later.
 */
using UnityEngine;
using System.Collections;

public class Projectile : MonoBehaviour
{
    public Vector2 direction;
    public float speed;

    public void launch()
    {
        GetComponent<Rigidbody2D>().AddForce(direction * speed * 10000);
    }
    public void OnTriggerEnter2D(Collider2D other)
    {
        var nokiController = other.GetComponent<NokiController>();
        if (nokiController)
        {
            nokiController.OnHitByProjectile(gameObject);
            StartCoroutine(Explode());
        }
    }
    public void ShieldImpact()
    {
        StartCoroutine(Explode());
    }
    private System.Collections.IEnumerator Explode()
    {
        // Kinematic and trigger stop the projectile from pushing anything while the explosion
        // plays.
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<BoxCollider2D>().isTrigger = true;
        GetComponent<Animator>().SetTrigger("Explode");
        Game.instance.sfx.PlaySound("RocketExplosion");
        GameManager.instance.Shake();
        
        yield return new WaitForSeconds(0.75f);

        Destroy(gameObject);
    }
}
