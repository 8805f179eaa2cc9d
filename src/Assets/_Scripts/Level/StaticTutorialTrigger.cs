using UnityEngine;

public class StaticTutorialTrigger : MonoBehaviour {

    public Transform[] triggeredBy;

    /// <summary>
    /// Cleared on the first match, so later entries never launch the tutorials again.
    /// </summary>
    private bool isActive = true;

    // Use this for initialization
    void Start () {

    }
	
    // Update is called once per frame
	void Update () {
	    
	}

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

            // Matching is by tag alone. Entries act as tag samples, not as specific objects.
            if (other.tag == t.tag)
            {
                this.isActive = false;

                // Get all tutorial changers under the parent and launch them.
                foreach (StaticTutorialChanger staticTutorialChanger in this.transform.parent.gameObject.GetComponentsInChildren<StaticTutorialChanger>())
                {
                    staticTutorialChanger.Launch();
                }
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {

    }

    void OnTriggerExit2D(Collider2D other)
    {

    }
}
