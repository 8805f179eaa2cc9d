/*
 * Rides on the main camera and spawns a random prefab each time it has moved a random horizontal
 * distance, between the min and max interval, since its last spawn. Each spawn lands at a random
 * point inside this object's collider bounds and is parented to the level, so it stays behind as
 * the camera moves.
 */
using UnityEngine;

public class EnergySpawnArea : MonoBehaviour {
	public float minDistanceInterval;
	public float maxDistanceInterval;

	public GameObject[] prefabList;

	private float lastXSpawn;
	private float nextDistanceToSpawn;

	// Use this for initialization
	void Start () {
		transform.parent = Camera.main.transform;
		SetNextSpawn();
	}

	void SetNextSpawn() {
		lastXSpawn = transform.position.x;
		nextDistanceToSpawn = Random.Range(minDistanceInterval, maxDistanceInterval);
	}
	
	// Update is called once per frame
	void Update () {
		// Abs makes movement in either direction count.
		float distance = Mathf.Abs(lastXSpawn - transform.position.x);
		if (distance > nextDistanceToSpawn) {
			GameObject instance = Instantiate(prefabList[Random.Range(0, prefabList.Length)]);
			instance.transform.parent = LevelConfig.Instance.transform;
			// Starting from zero leaves the spawned object's z at 0.
			Vector3 v = Vector3.zero;
			v.x = Random.Range(GetComponent<Collider2D>().bounds.min.x, GetComponent<Collider2D>().bounds.max.x);
			v.y = Random.Range(GetComponent<Collider2D>().bounds.min.y, GetComponent<Collider2D>().bounds.max.y);
			instance.transform.position = v;
			instance.transform.localScale = Vector3.one;
			SetNextSpawn();
		}
	}
}
