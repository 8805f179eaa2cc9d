/*
 * Defines an interface of five parameterless input callbacks that implementing types must provide.
 */
using UnityEngine;

public interface IToucheable
{
    void OnInputEnter();
    void OnInputExit();
    void OnInputOver();
    void OnInputDown();
    void OnInputUp();
}
