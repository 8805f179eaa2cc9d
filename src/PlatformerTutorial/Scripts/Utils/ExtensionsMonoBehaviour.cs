/*
 * Adds extension methods to MonoBehaviour. Invoke runs a delegate after a delay by starting a
 * coroutine on the given behaviour. RemoveTweens destroys the iTween components on the behaviour,
 * or also on its children.
 */
using UnityEngine;
using System.Collections;
using System;

public static class MonoBehaviourInvokeExtensions
{
    //needed for the below extension methods
    static IEnumerator __invokeDelayedRoutine(Action action, float delay)
    {
        // Elapsed time uses unscaledDeltaTime, so delays keep counting while Time.timeScale is 0.
        // With delay 0 the loop is skipped and the action runs at once inside StartCoroutine.
        float elapsedTime = 0;

        while (elapsedTime < delay)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return 0;
        }

        action();
    }

    // Invokes an action after delay time passed
    public static void Invoke(this MonoBehaviour self, Action action, float delay = 0)
    {
        // The coroutine belongs to self, so it stops if self is destroyed or deactivated before
        // the delay ends.
        self.StartCoroutine(__invokeDelayedRoutine(action, delay));
    }

    public static void RemoveTweens(this MonoBehaviour behaviour, bool includeChildren = false)
    {
        var existingITweens = new System.Collections.Generic.Stack<iTween>(includeChildren
            ? behaviour.GetComponentsInChildren<iTween>()
            : behaviour.GetComponents<iTween>());

        while (existingITweens.Count > 0)
        {
            var tween = existingITweens.Pop();
            GameObject.Destroy(tween);
        }
    }
}
