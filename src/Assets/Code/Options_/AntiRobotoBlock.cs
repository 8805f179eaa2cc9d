/*
 * Sprite block that flickers idly at random. After ShutdownStart, it steps through its glitch
 * sprites from last to first over shuttingDownTotalTime, then destroys its object.
 */
using UnityEngine;

public class AntiRobotoBlock : MonoBehaviour
{

    public Sprite[] glitches;
    private Sprite originalSprite;
    private Vector3 originalPos;
    private SpriteRenderer renderer;
    private bool shuttingDown;
    private float shuttingDownTime;
    public float shuttingDownTotalTime = 1f;

    // Use this for initialization
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        originalSprite = renderer.sprite;
        originalPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (shuttingDown)
        {
            shuttingDownTime -= Time.deltaTime;
            if (shuttingDownTime < 0)
            {
                Destroy(gameObject);
            }
            else
            {
                // The index shrinks with the remaining time. With 4 sprites and a total of 1 s, 1
                // s left gives index 3 and 0.5 s left gives (int)(0.5 × 3) = 1.
                renderer.sprite = glitches[(int)(shuttingDownTime / shuttingDownTotalTime * (glitches.Length - 1))];
            }
        }
        else
        {
            if (glitches.Length == 0)
            {
                return;
            }
            // The idle flicker only updates on odd frames. Each update restores the original
            // sprite and position first, so a glitch or jitter lasts until the next update.
            if (Time.frameCount % 2 == 0)
            {
                return;
            }
            renderer.sprite = originalSprite;
            this.transform.position = originalPos;
            // The integer Random.Range excludes its maximum, so this is a 1-in-50 chance of a
            // random glitch sprite. Below it is a 1-in-200 chance of an x shift within ±2.
            if (Random.Range(0, 50) == 0)
            {
                renderer.sprite = glitches[Random.Range(0, glitches.Length)];
            }
            if(Random.Range(0, 200) == 0)
            {
                this.transform.position += new Vector3(Random.Range(-2f, 2f), 0, 0);
            }
        }
    }

    public void ShutdownStart()
    {
        shuttingDown = true;
        shuttingDownTime = shuttingDownTotalTime;
    }
}
