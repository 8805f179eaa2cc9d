using UnityEngine;

public class FlyingEnemiesTrigger : MonoBehaviour {

    public Transform[] triggeredBy;

    /// <summary>
    /// One-shot: cleared on the first match, so later entries are ignored.
    /// </summary>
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

            // Matching is by tag only. The loop does not stop here, so duplicate tags launch the
            // enemies again.
            if (other.tag == t.tag)
            {
                this.isActive = false;

                // Get all flying enemies in this object and launch them.
                foreach (FlyingEnemy flyingEnemy in this.gameObject.GetComponentsInChildren<FlyingEnemy>())
                {
                    flyingEnemy.launch();
                }
            }
        }
    }
          
}
