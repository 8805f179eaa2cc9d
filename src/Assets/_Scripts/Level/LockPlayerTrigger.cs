/*
 * Sets NokiController.Instance.lockControls when a collider tagged Player enters; nothing here
 * clears it.
 */
using UnityEngine;

public class LockPlayerTrigger : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            NokiController.Instance.lockControls = true;
        }
    }
}
