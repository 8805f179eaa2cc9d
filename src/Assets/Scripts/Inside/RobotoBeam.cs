/*
 * A beam drawn as a two-point LineRenderer. Each frame the end point advances by speed, and a
 * raycast from start to end stops it at the first collider on beamHitLayerMask; after that the
 * start keeps moving, so the beam runs into the obstacle. The first hit notifies the colliders
 * along the ray and spawns a hit effect. The beam is kept at or below MaxLength, and it is
 * destroyed, leaving smoke and a fading trail, once the start passes the end or it leaves range.
 * The robot launch costs 20 energy; the enemy launch switches the mask to the Roboto and Blocker
 * layers.
 */
using UnityEngine;

public class RobotoBeam : MonoBehaviour 
{
	public LayerMask 	beamHitLayerMask;
	public GameObject	fxHitPrefab;
	public LineRenderer beamBody;
	
	float MaxLength = 198f;
	
	Vector3 	startPosition, endPosition;
	public Vector2 				speed = new Vector2(2000,0);
	public Vector2 				speedFromEnemy = new Vector2(1800, 0);


	public GameObject TrailPrefab;
	public GameObject Trail;

	public GameObject SmokePrefab;
    public Texture[] laserLoopFrames;
    public float animFps;
    private float animTime;
		


	GameObject hitFx;
	void Start()
	{
		Trail = Instantiate(TrailPrefab) as GameObject;
	}
	public void LaunchFromRoboto(Vector3 startVector3)
	{
		transform.position = startVector3;
		MaxLength = 198;
		Game.instance.sfx.PlaySound("RobotoBeam");
		startPosition = transform.position + Vector3.forward * 10;
		endPosition = startPosition;

		beamBody.SetPosition(0, startPosition);
		beamBody.SetPosition(1,endPosition);
		EnergyManager.playerEnergy-=20; 
	}
	
	/// <summary>
	/// direction scales the enemy speed. A diagonal shot halves the speed, shortens MaxLength to
	/// 120 and tilts the beam 45°; e.g. direction (1,1) gives (1800,1800), then (900,900).
	/// </summary>
	public void LaunchFromFlyingEnemy(Vector3 startVector3, Vector2 direction)
	{
		speed = speedFromEnemy;
		MaxLength = 198;
		speed.y = speed.x * direction.y;
		speed.x = speed.x * direction.x;
		if (direction.x < 0) {
			transform.Rotate( new Vector3(0, 180, 0));
		}
		
		if (direction.y != 0) {
			speed /= 2;
			MaxLength = 120;
			transform.Rotate( new Vector3(0, 0, 45 * direction.y));
		}
			
		
		transform.position = startVector3 + new Vector3(0, 0, 1);
		// Starts 20 units ahead along the horizontal direction, one unit back in z.
		transform.position += new Vector3(20, 0) * Mathf.Sign(direction.x);
		Game.instance.sfx.PlaySound("RobotoBeam");
		
		startPosition = transform.position + Vector3.forward * 10;
		endPosition = startPosition;

		beamBody.SetPosition(0, startPosition);
		beamBody.SetPosition(1,endPosition);
		
		beamHitLayerMask = (1 << LayerMask.NameToLayer("Roboto")) | (1 << LayerMask.NameToLayer("Blocker"));
	}
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(startPosition, 10 );
		Gizmos.DrawCube(endPosition, new Vector3(20,20,20));
	}
	
	
	void Update()
	{
        animTime += Time.deltaTime;
        // The frame index is animTime*animFps, and it wraps to 0 after the last texture.
        int frameToLoad = (int)(animTime / (1f / animFps));
        if (frameToLoad >= laserLoopFrames.Length)
        {
            frameToLoad = 0;
            animTime = 0;
        }
		beamBody.material.mainTexture = laserLoopFrames[frameToLoad];

		endPosition += Vector3.right *  speed.x * Time.deltaTime + Vector3.up * speed.y * Time.deltaTime;

		Vector2 startPos2d = new Vector2(startPosition.x, startPosition.y);
		Vector2 endPos2d = new Vector2(endPosition.x, endPosition.y);
		
		RaycastHit2D hit = Physics2D.Raycast( startPos2d, endPos2d - startPos2d, 
			(endPos2d - startPos2d).magnitude , beamHitLayerMask);
		
		// Once something is hit, the end is pinned at the hit point and the start keeps advancing,
		// so the beam shortens.
		if(hit.collider) {
            endPosition = new Vector3(hit.point.x, hit.point.y);
            
            startPosition += Vector3.right *  speed.x * Time.deltaTime + Vector3.up * speed.y * Time.deltaTime;
			
			// hitFx is only null before the first hit, so targets are notified once per beam.
			if (hitFx == null ) {
				foreach (RaycastHit2D hitOne in Physics2D.RaycastAll(startPos2d, endPos2d - startPos2d, 
					(endPos2d - startPos2d).magnitude , beamHitLayerMask)) {
						
					hitOne.collider.gameObject.SendMessage("OnRobotoBeamHit",SendMessageOptions.DontRequireReceiver );
				
					// Physics2D.RaycastAll returns the nearest hits first. A
					// RobotoShotExplosiveBlock still receives the message, but it shields
					// everything behind it.
					if (hitOne.collider.GetComponent<RobotoShotExplosiveBlock>()) {
						break;
					}
					var flyingEnemy = hitOne.collider.GetComponent<FlyingEnemy>();
					if (flyingEnemy) {flyingEnemy.Hit();}
					var roboto = hitOne.collider.GetComponent<RobotoActions>();
					if (roboto) {roboto.KillRoboto();}
				}

				hitFx = Instantiate (fxHitPrefab) as GameObject;	
			    hitFx.transform.parent = transform.parent;
			    hitFx.transform.localScale = Vector3.one;
			    hitFx.transform.position = endPosition + new Vector3(0,0,5);

			}
			
			
		} 
		
		float distance;
		
		// Length is measured along the travel axis; a beam with zero x speed uses start.y minus
		// end.y.
		if(speed.x == 0) {
			distance = startPosition.y - endPosition.y;
		}
		else if( speed.x > 0) {
			distance = endPosition.x - startPosition.x;
		} else {
			distance = startPosition.x - endPosition.x;
		}
		
		// A negative length means the start has overtaken the end, so the beam is finished.
		if (distance < 0) {
			DestroyNowYeah();
			return;
		}
		
		// The start is pulled forward by the excess, e.g. a length of 210 against 198 moves it 12
		// units along x, and along y too if it is moving vertically.
		if (distance > MaxLength) {
			if(speed.x == 0) {
			}
			else if( speed.x > 0) {
				startPosition.x += distance - MaxLength ;
			} else {
				startPosition.x -= distance - MaxLength;
			}
			if(speed.y < 0) {
				startPosition.y -= distance - MaxLength;
			} else if(speed.y > 0) {
				startPosition.y += distance - MaxLength;
			}
			distance = MaxLength;
			
			
		}
		
		beamBody.SetPosition(0, startPosition);
		beamBody.SetPosition(1,endPosition);
		
		
		// Scaling the texture by the length fraction keeps the laser texture from stretching.
		beamBody.material.mainTextureScale = new Vector2(distance / MaxLength, 1f );
		beamBody.material.mainTextureOffset  = new Vector2(-distance / MaxLength, 0f );
		
		
		// Also destroyed once the start is more than Screen.width units right of the transform, or
		// the transform's x drops below -500.
		if (startPosition.x - transform.position.x > Screen.width || transform.position.x  < -500 ) {
			DestroyNowYeah();
		}

		Trail.transform.position = endPosition;
	}

	/// <summary>
	/// The trail is kept for one second with emission off so its particles fade out. Smoke is
	/// spawned 22 units ahead in the travel direction and removed after 5 seconds.
	/// </summary>
	void DestroyNowYeah()
	{
		Destroy (gameObject);
		Destroy(Trail.gameObject, 1f);
		var children = Trail.GetComponentsInChildren<ParticleSystem>();
		foreach (var child in children) {
			child.enableEmission = false;
		}
		var smoke = Instantiate(SmokePrefab) as GameObject;
		smoke.transform.position = endPosition + new Vector3(Mathf.Sign(speed.x) * 22, 0, 5);
		Destroy (smoke, 5f);
	}
}
