using UnityEngine;
using UnityEngine.UI;

public class PressToStartButton : MonoBehaviour {
	public bool anyKeyToPass = false;

	private float timer = 0;
	// Use this for initialization
	void Start () {
		// Outside the editor, the cursor is hidden on this screen.
		if(!Application.isEditor)
			Cursor.visible = false;
	}
	
	public void OnPressed(){
		Application.LoadLevel("Menu");
	}

	// Update is called once per frame
	void Update () {
		Text txt = GetComponent<Text>();

		timer += Time.deltaTime;

		// The menu loads by itself after 4 seconds.
		if(timer > 4){
			OnPressed();
		}
	}
}
