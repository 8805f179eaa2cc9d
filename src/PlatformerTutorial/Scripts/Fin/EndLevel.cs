/*
 * Ends a level when a collider whose tag is in triggeredBy touches this trigger while the player
 * is grounded. It calls the player's win, hides the sprite and plays "Victory" after 0.4 s, and
 * asks GameManager to end the level after 2 s. The component then disables itself so the win fires
 * once.
 */
using UnityEngine;

public class EndLevel : MonoBehaviour {
    public string[] triggeredBy;

    /// <summary>
    /// Stay runs the same check, so a player who lands while already inside the trigger still wins.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        OnTriggerEnter2D(other);
    }
	
	private void OnTriggerEnter2D(Collider2D other)
	{
        // Stay keeps calling in after the first win, so this check is what blocks repeats.
        if (!enabled)
		{
			return;
		}
        foreach (string triggerBy in triggeredBy)
        {
            if (this != null)
            {
                if (other.tag == triggerBy && NokiController.Instance.isGrounded == true)
                {
                    NokiController.Instance.OnWinLevel();
                    Invoke("LevelEnded", 2f);
                    Invoke("DisableRenderer", 0.4f);
                    enabled = false;
                    return;
                }
                
            }
        }
	}

    private void DisableRenderer()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        Game.instance.sfx.PlaySound("Victory");
    }

    void Update()
    {
        // N skips straight to the level end.
        if (Input.GetKeyDown(KeyCode.N))
        {
            GameManager.instance.LevelEnded();
        }
    }

    private void LevelEnded()
	{
        GameManager.instance.LevelEnded();
	}
}
