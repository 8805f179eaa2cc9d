using UnityEngine;

public class Tarjeta : MonoBehaviour
{
    // Use this for initialization
    private Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag != "Player") return;
    }

    /// <summary>
    /// Entering the trigger does nothing by itself; the card is removed only when PickItUp is
    /// called.
    /// </summary>
    public void PickItUp()
    {
        Destroy(gameObject);
    }
}
