/*
 * Single shared dust effect. Launch faces it left for negative velocity (right otherwise), fires
 * the animator trigger named for the style, then moves it to the given point.
 */
using UnityEngine;

public class Polvitos : MonoBehaviour {

	public enum PolvitoStyle
	{
		Normal,
		JumpUp,
		JumpSides
	}

	public static Polvitos instance;
	public Animator Animatore;

	// Use this for initialization
	void Start ()
	{
		// instance is set in Start, so callers must check it for null before the first frame, as
		// NokiController does.
		instance = this;
	}

	public void Launch ( PolvitoStyle style, Vector3 pos, float vel = 0 )
	{
		if (vel < 0 )  {
			transform.rotation = Quaternion.Euler( 0, 180, 0 );
		} else {
			transform.rotation = Quaternion.Euler( 0, 0, 0 );
		} 

		switch ( style )
		{
			case PolvitoStyle.Normal:
				Animatore.SetTrigger( "Normal" );
				break;
			case PolvitoStyle.JumpUp:
				Animatore.SetTrigger( "JumpUp" );
				break;
			case PolvitoStyle.JumpSides:
				Animatore.SetTrigger( "JumpSides" );
				break;
		}

		transform.position = pos;
	}

}
