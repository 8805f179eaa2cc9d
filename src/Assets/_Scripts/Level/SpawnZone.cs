/*
 * Only stores a spawn rectangle and a prefab array; it has no behaviour of its own.
 */
using UnityEngine;

public class SpawnZone : MonoBehaviour {
	#region public
	public Rect spawnArea;
	public GameObject[] prefab;
	#endregion
}
