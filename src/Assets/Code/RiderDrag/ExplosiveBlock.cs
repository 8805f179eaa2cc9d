/*
 * Touchable block that reports hover to RobotoActions. On input release it spends 100 player
 * energy to play its destroy animation and remove itself about 0.53 seconds later, briefly locking
 * Roboto.
 */
using UnityEngine;

public class ExplosiveBlock : MonoBehaviour, IToucheable
{
	// Use this for initialization
	void Start()
	{

	}

    public void OnInputEnter()
    {
        // The Unity null check catches a block that was already destroyed but whose callbacks
        // still arrive.
        if (this == null)
        {
            return;
        }

        RobotoActions.Instance.OnHoverEnter(gameObject);
    }

    public void OnInputExit()
    {
        if (this == null)
        {
            return;
        }
        RobotoActions.Instance.OnHoverExit(gameObject);
    }

    public void OnInputOver()
    {

    }

	public void OnInputDown() {

	}

	public void OnInputUp()
	{
	    // A pending destroy blocks repeat releases, so energy is only spent once.
	    if ( IsInvoking( "Destroy" ) )
	        return;
		// With less than 100 energy, release does nothing.
		if (EnergyManager.playerEnergy < 100)
		{
			return;
		}
		EnergyManager.playerEnergy -= 100;
		Game.instance.sfx.PlaySound("BlockShutdown");
	    GetComponent<Animator>().SetTrigger("Destroy");
	    Invoke("Destroy", .53f);
		RobotoActions.Instance.LockRobotoForSecs(0.33f);
	}

    void OnDestroy()
    {
        // Cancels the scheduled Destroy if the object goes away first.
        if ( IsInvoking( "Destroy" ) )
        {
            CancelInvoke( "Destroy" );
        }
    }

    /// <summary>
    /// Invoke("Destroy") targets this private method by name, so it fires after the animation
    /// delay.
    /// </summary>
    private void Destroy()
	{
        if (!enabled)
            return;
        Destroy(this.gameObject);
	}
}
