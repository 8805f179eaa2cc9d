/*
 * Starts or ends rain through RainSystem.instance the first time a collider shares its tag with
 * any non-null triggeredBy entry; after that the trigger ignores all entries.
 */
using UnityEngine;

public class RainTrigger : MonoBehaviour {

    public enum TriggerType
    {
        TriggerRain,
        UntriggerRain
    }

    public Transform[] triggeredBy;
    public TriggerType triggerType;

    private bool isActive = true;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!this.isActive)
        {
            return;
        }

        foreach (Transform t in this.triggeredBy)
        {
            // Necessary given the trigger can have null references (empty slots).
            if (t == null)
            {
                continue;
            }

            if (other.tag == t.tag)
            {
                // Later calls are blocked, but this loop keeps going, so two entries with the same
                // tag run the action twice in this one call.
                this.isActive = false;
                if (this.triggerType == TriggerType.TriggerRain)
                {
                    // Rain is launched only if it is not already active; the sunrise call below
                    // has no such check.
                    if (!RainSystem.instance.active)
                    {
                        RainSystem.instance.LaunchRain();
                    }
                }
                if (this.triggerType == TriggerType.UntriggerRain)
                {
                    RainSystem.instance.LaunchSunRise();
                }
            }
        }
    }
          
}
