/*
 * Trigger that tracks which Floor-layer objects it overlaps, without duplicates. It sets
 * availableToWalk only while it touches more than one; NokiController reads this flag before
 * stepping up onto a ledge.
 */
using System.Collections.Generic;
using UnityEngine;

public class StepProcessor : MonoBehaviour {

    public bool availableToWalk;
    public List<GameObject> FloorTouching = new List<GameObject>();

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            if (!FloorTouching.Contains(hit.gameObject))
            {
                FloorTouching.Add(hit.gameObject);
            }
            // For example, touching one floor piece gives false and touching two gives true. The
            // same rule is reapplied on every exit.
            availableToWalk = false;
            if(FloorTouching.Count > 1)
            {
                availableToWalk = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            if (FloorTouching.Contains(hit.gameObject))
            {
                FloorTouching.Remove(hit.gameObject);
            }
            availableToWalk = false;
            if (FloorTouching.Count > 1)
            {
                availableToWalk = true;
            }
        }
    }
}
