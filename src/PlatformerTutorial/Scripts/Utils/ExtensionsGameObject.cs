using UnityEngine;

public static class GameObjectExtensions
{
    // Unity does not provide any real way to set an object active over time, so here it is.
    public static void SetActive(this GameObject go, bool value, float delay)
    {
        // The delay runs on the object's first MonoBehaviour and counts unscaled time. Without
        // one, the change happens immediately.
        MonoBehaviour monoB = go.GetComponent<MonoBehaviour>();
        if (monoB != null)
        {
            monoB.Invoke(() =>
            {
                go.SetActive(value);
            }, delay);
        }
        else
        {
            Debug.LogWarning("Cannot call SetActive delayed on gameObject \"" + go.name + "\". No monobehaviour found. Calling setActive without delay");
            go.SetActive(value);
        }
    }
}
