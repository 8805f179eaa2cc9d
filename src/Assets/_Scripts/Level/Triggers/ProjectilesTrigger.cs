using UnityEngine;

public class ProjectilesTrigger : MonoBehaviour {

    public Transform[] triggeredBy;

    /// <summary>
    /// One-shot: after the first matching entry, later entries are ignored.
    /// </summary>
    private bool isActive = true;

    // Use this for initialization
    void Start () {

    }
	
    // Update is called once per frame
	void Update () {
	    
	}

    /*
     * When something enters our trigger area, we check what it is. If it is something which is in
     * the list of things it should trigger (triggeredBy) then we get all Projectiles attached to this
     * object as children and we launch them.
     */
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

            // Matching is by tag only. The loop keeps going, so a second entry with the same tag
            // launches every projectile again.
            if (other.tag == t.tag)
            {
                this.isActive = false;

                // Get all projectiles in this object and launch them.
                foreach (Projectile projectile in this.gameObject.GetComponentsInChildren<Projectile>())
                    {
                    projectile.launch();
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
