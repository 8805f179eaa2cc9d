/*
 * Counts time down each frame and destroys its GameObject once it reaches zero; a starting value
 * of zero or less destroys it on the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestroyAfterTime : MonoBehaviour
{
    public float time;
    private void Start()
    {
    }

    private void Update()
    {
        this.time -= Time.deltaTime;
        if (this.time <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
