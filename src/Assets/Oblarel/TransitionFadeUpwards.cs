using UnityEngine;

public class TransitionFadeUpwards : MonoBehaviour {

	// unscaled seconds, so a pause does not hold it; well before Noki's own Die (1 s after LevelEnded)
	public float duration = 0.5f;
	public float progress;

	private string sceneToLoad;

	public void GoToScene(string scene) {
		sceneToLoad = scene;
		progress = 0f;
		Animator anim = GetComponent<Animator>();
		if (anim != null)
			anim.Play("FadeUpwards");
	}

	void Update() {
		if (sceneToLoad == null)
			return;
		progress = Mathf.Min(1f, progress + Time.unscaledDeltaTime / duration);
		if (progress >= 1f) {
			Application.LoadLevel(sceneToLoad);
			sceneToLoad = null;
		}
	}
}
