/*
 * Flags whether the player overlaps this trigger. While the player is inside, the sprite turns red
 * and canSpawn is false. On exit the sprite goes back to a faint grey and canSpawn is true again.
 * RobotoActions reads canSpawn through its hologram field before placing a platform.
 */
using UnityEngine;

public class PlatformCreatorPoint : MonoBehaviour 
{
	public bool canSpawn { 
		get; 
		private set; 
	}
	
	public LayerMask cantSpawnLayers;
	SpriteRenderer r;

	
	void Start ()
	{
		r = GetComponent<SpriteRenderer>();
		canSpawn = true;
	}

	void OnTriggerEnter2D (Collider2D c)
	{
		// While the robot is dying, both handlers stop early, so the tint and the flag stay as
		// they were.
		if (RobotoActions.Instance.isDying)  return;
		if( c.tag == "Player" ) {
			r.material.SetColor ("_TintColor", new Color(0.5f, 0, 0, 0.5f));
			canSpawn = false;
		}
	}
	
	void OnTriggerExit2D (Collider2D c)
	{
		if (RobotoActions.Instance.isDying)  return;
		if ( c.tag == "Player" ) {
			r.material.SetColor ("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.125f) );
			canSpawn = true;
		}
	}
}
