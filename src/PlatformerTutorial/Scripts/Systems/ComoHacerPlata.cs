/*
 * Frees the cursor when this screen starts and provides button handlers that each open a fixed web
 * page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComoHacerPlata : MonoBehaviour
{
    private void Start ()
    {
        // The cursor is unlocked and shown so the pointer can be used on this screen.
        GameManager.LockCursor(false);
    }
    public void LaunchFacebook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGamePage");
    }

    public void LaunchTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleGamePage");
    }

    public void LaunchKickstarter()
    {
        Application.OpenURL("https://www.kickstarter.com/projects/example/example-project");
    }

    public void LaunchYoutube()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public void LaunchHome()
    {
        Application.OpenURL("http://game.example/");
    }

    public void SendMail()
    {
        Application.OpenURL("https://www.kickstarter.com/projects/example/example-project");
    }
}
