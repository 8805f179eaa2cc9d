using UnityEngine;
using UnityEngine.Events;

public interface IToucheable
{
    void OnInputEnter();
    void OnInputExit();
    void OnInputOver();
    void OnInputDown();
    void OnInputUp();
}
