/*
 * Holds the current Zone, which BuildGame sets to the zone that Register builds.
 */
using UnityEngine;

public class World : MonoBehaviour {

	public Zone currentZone;
}
