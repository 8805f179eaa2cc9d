/*
 * Operating the computer starts the shutdown animation and marks the switch inactive.
 * ShutdownAnimationEnded then tells noki the switch was activated and starts shutdown on each
 * attached AntiRobotoBlock.
 */
using UnityEngine;
using System.Collections.Generic;

public class Switch : MonoBehaviour 
{
    private Animator animator;
    public List<AntiRobotoBlock> blocksAttached;
	public bool active = true;
	void Start () 
    {
        animator = GetComponent<Animator>();
	}
	
	void Update () 
    {
	
	}

    void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.gameObject.tag != "Player")
            return;
	}

	public void UseComputer ()
	{
		animator.SetTrigger("ShutdownMachine");
		active = false;
	}
	
	public void ShutdownAnimationEnded ()
	{
		Game.instance.noki.SwitchActivated();
        foreach (AntiRobotoBlock arb in blocksAttached) {
            arb.ShutdownStart();
        }
	}
	
}
