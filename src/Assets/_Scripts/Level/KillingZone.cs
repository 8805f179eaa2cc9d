using UnityEngine;

/// <summary>
/// Kills anything touching it that has one of the listed tags.
/// </summary>
public class KillingZone : MonoBehaviour {
	#region public
	public string[] objectsTagKilledByZone;
	#endregion

	/// <summary>
	/// Objects with a NokiController die through Die() instead of being destroyed. A tag listed
	/// twice makes the kill happen twice.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col) {
		foreach (var item in objectsTagKilledByZone) {
			if (col.gameObject.tag==item) {
				NokiController nc = col.gameObject.GetComponent<NokiController>();
				if (nc) {
					nc.Die();
				}
				else {
					Debug.Log("WARNING: killing: "+col.gameObject.name+" This could make disastrous problems if you are instancing something in OnDestroy");
					Destroy(col.gameObject);
				}
			}
		}
	}
}
