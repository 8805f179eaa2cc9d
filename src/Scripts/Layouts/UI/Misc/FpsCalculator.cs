/*
 * Measures frame rate. It sums frame times and counts frames, and once the sum passes one second
 * it writes frames per second to a static field and to the optional Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsCalculator : MonoBehaviour
{
    public static float fpsPerSecond;

    public Text FPSText;

    private float deltaSum;
    private int count;

    private void Start()
    {
    }

    private void Update()
    {
        this.deltaSum += Time.deltaTime;
        this.count++;
        if (this.deltaSum > 1)
        {
            // Average frame time: 61 frames totalling 1.01 s give 1/(1.01/61), about 60.4 fps.
            var deltaSecond = this.deltaSum / this.count;
            
            fpsPerSecond = 1/ deltaSecond;

            if (this.FPSText)
            {
                this.FPSText.text = fpsPerSecond.ToString();
            }

            // Subtracting one second carries the leftover time into the next window, while the
            // count restarts at zero.
            this.deltaSum--;
            this.count = 0;
        }
    }
}
