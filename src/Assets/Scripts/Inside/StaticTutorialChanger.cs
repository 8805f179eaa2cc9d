/*
 * Tutorial signs that show the sprite matching the current controller type. Each live sign
 * registers in the static allTuts list, so ReloadAll can refresh them all after the control type
 * changes. No sprite is set until the intro animation ends and marks the sign visible. After that
 * the Animator is switched off, then switched back on 4 to 6 seconds later to play a glitch.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticTutorialChanger : MonoBehaviour 
{
	public static List<StaticTutorialChanger>	allTuts = new List<StaticTutorialChanger>();
	public Sprite keyboardAndMouse, TwoController, OneController;
	public SpriteRenderer rend;
	public bool isSignVisible;
	public static void ReloadAll()
	{
		foreach (var tut in allTuts) {
			tut.Reload();			
		}
	}

	void Start () {
		rend = GetComponent<SpriteRenderer>();
		allTuts.Add(this);	
		
		Reload();

	}

	void OnDestroy () {
		allTuts.Remove(this);
	}
	
	public void Reload () {
		// The sprite is left as it is if there is no GameManager or the sign is not yet visible.
		if (GameManager.instance && isSignVisible) {
			switch (GameManager.instance.ControlType) {
			case GameManager.ControllerType.KeyboardAndMouse: rend.sprite = keyboardAndMouse; break;
			case GameManager.ControllerType.TwoControllers: rend.sprite = TwoController; break;
			case GameManager.ControllerType.OneController: rend.sprite = OneController; break;
			}
		}
	}
	
	public void Launch()
	{
		
		GetComponent<Animator>().SetTrigger("Launch");
	}

    public void IntroAnimEnded()
    {
        isSignVisible = true;
        GetComponent<Animator>().SetBool("CadaTanto", false);
        GetComponent<Animator>().enabled = false;
        Reload();
        // The integer overload of Random.Range excludes the maximum, so the delay is 4, 5 or 6
        // seconds.
        float timer = Random.Range(4, 7);
        Invoke("RandomGlitch", timer);
    }

    public void RandomGlitch()
    {
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().SetBool("CadaTanto", true);
    }
}
