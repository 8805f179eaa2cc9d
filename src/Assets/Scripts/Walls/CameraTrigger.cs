/*
 * Raises OnCameraChange with its direction and speed settings when a collider whose tag is listed
 * in triggeredBy enters. AutoScroll subscribes in Start if it exists. The break limits this to one
 * event per entry, and with autoDelete the trigger then destroys itself.
 */
using UnityEngine;

public delegate void CameraChange(Vector3 direction, float speedOnEnter, float speedChangeTime);
public class CameraTrigger : MonoBehaviour
{
	public Vector3 direction;
	public float speedOnEnter;
	public string[] triggeredBy;
	public float speedChangeTime = 1f;
	public bool autoDelete = true;
	
	public event CameraChange OnCameraChange;
	
	void Start ()
	{
		if (AutoScroll.Instance) {
			OnCameraChange += AutoScroll.Instance.HandleOnCameraChange;
		}
	}
	
	public void OnTriggerEnter2D(Collider2D other) 
	{
		foreach (var trig in triggeredBy) {
			if (OnCameraChange != null && this != null && other.tag == trig) {
				
				OnCameraChange(direction, speedOnEnter, speedChangeTime);
				if (autoDelete) Destroy(this.gameObject);
				
				break;
			}
		}
	}
}
