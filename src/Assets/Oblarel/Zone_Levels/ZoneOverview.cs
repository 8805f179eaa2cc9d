using UnityEngine;

//requires child gameobjects with LevelNode script in each one
[ExecuteInEditMode]
public class ZoneOverview : MonoBehaviour {

	public Zone zone;

	public TransitionFadeUpwards transition;
    /// <summary>
    /// Static so the values carry across scene loads; these defaults apply only until another scene
    /// sets them.
    /// </summary>
    public static string levelJustPlayed = "Level2";
    public static string levelAboutToBePlayed = "Level3";
	private LevelNode[] nodes;
	public UnityEngine.UI.Text textPressAnyKey;

	//NOKI MOVES ANIMATION
	public Transform nokiMapPosition;
	public float mapAnimDuration = 2.0f;

	// Use this for initialization
	void Start () {

		if (Application.isEditor && !Application.isPlaying) {
			// HACKISH: this start function is called from Awake of ZoneOverview children after 
			// template has been deserialized. to avoid unwanted behaviour, then. Cannot be an awake
			// call because ExecuteInEditMode cannot set !enable itself.
			return;
		}

		//Debug feature to go directly to final level
		if(GameManager.instance && GameManager.instance.runningInsaneGameMode)	{
			transition.GoToScene(levelAboutToBePlayed);
			this.enabled = false;
		}
		else {
			//children can be repeated with different names! [HideInInspector] doesn't work, so fetch them here
			if (nodes==null)
				nodes = GetComponentsInChildren<LevelNode>();
			// Nodes are shown in child order up to and including the node for levelJustPlayed;
			// every later node starts hidden.
			bool b = true;
			foreach (LevelNode n in nodes) {
				n.gameObject.SetActive(b);
				if (b)
					iTween.FadeFrom(n.gameObject, 1, 0.1f);
				// Checked after SetActive so the just-played node itself still stays visible.
				if (GetNodeFromLevelName(levelJustPlayed) == n) {
					b = false;
				}
			}
			
			if (textPressAnyKey!=null)
				textPressAnyKey.enabled=false;
			//silly hack to ease extraction of camera limits
			LevelNode n1 = GetNodeFromLevelName(levelJustPlayed);
			CameraMoveLimit limit = Camera.main.GetComponent<CameraMoveLimit>();
			// levelJustPlayed must match a level with visibleInMap, or n1 is null here. The
			// camera's z is kept so only x/y follow the node.
			Vector3 p = limit.LimitPoint(new Vector3(n1.transform.position.x, n1.transform.position.y, Camera.main.transform.position.z));
			Camera.main.transform.position = limit.LimitPoint(p);
			
			//NOKI MOVES ANIMATION		
			nokiMapPosition.position = GetNodeFromLevelName (levelJustPlayed).transform.position;			
			// With mapAnimDuration 2, the next node fades in at 1s, and the marker and camera
			// start moving at 2s.
			Invoke("ShowNextLevelNode", mapAnimDuration/2);
				
		}

	}
	private void ShowNextLevelNode () {
		LevelNode n = GetNodeFromLevelName(levelAboutToBePlayed);
		n.gameObject.SetActive(true);
		iTween.FadeFrom(n.gameObject, 1, 1f);
		Invoke("MoveNokiPosition", mapAnimDuration/2);
		Invoke("StartCameraMoveAnim", mapAnimDuration/2);
	}

	private void MoveNokiPosition () {
		iTween.MoveTo(nokiMapPosition.gameObject, 
		              GetNodeFromLevelName (levelAboutToBePlayed).transform.position, 
		                                    1f);
	}

	private void StartCameraMoveAnim () {
		CameraMoveLimit limit = Camera.main.GetComponent<CameraMoveLimit>();
		LevelNode n1 = GetNodeFromLevelName(levelAboutToBePlayed);
		Vector3 newCamPos = limit.LimitPoint(new Vector3(n1.transform.position.x, n1.transform.position.y, Camera.main.transform.position.z));
		
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash(
			"position", newCamPos,
			"easetype", iTween.EaseType.easeInOutQuad,
			"time", 2.0f,
			"oncompletetarget", gameObject,
			"oncomplete", "OnCameraMoveAnimCompleted"
			));
	}

	private void OnCameraMoveAnimCompleted () {
		//enable text after the camera animation
		if (textPressAnyKey!=null)
			textPressAnyKey.enabled = true;
	}

	void Update () {
		if (textPressAnyKey==null) {
			Debug.LogWarning("Assign textPressAnyKey or map won't go to levels.", gameObject);
		}
		// In the editor, nodes are refetched and renamed every frame so the names follow edits to
		// the zone.
		if (Application.isEditor && !Application.isPlaying) {
			nodes = GetComponentsInChildren<LevelNode>();
			//assign to each gameobject name its scenename
			SetNodeNames();
		}
		else {
			// Keys count only once the prompt is enabled after the camera move. Disabling the
			// script stops a second scene load.
			if (textPressAnyKey!=null && textPressAnyKey.enabled && Input.anyKeyDown) {
				GameManager.instance.state = GameManager.GameState.Playing;
				transition.GoToScene(levelAboutToBePlayed);
				this.enabled = false;
			}
		}
	}

	/// <summary>
	/// Child i is named after the i-th level with visibleInMap. For levels A (visible), B (hidden),
	/// C (visible), nodes become "A Node" and "C Node". Nodes past the visible levels keep their
	/// names.
	/// </summary>
	void SetNodeNames() {
		if (zone!=null) {
			int j=0;
			for (int i = 0; i < nodes.Length; i++) {
				if (i<zone.levels.Length) {
					while (j<zone.levels.Length && !zone.levels[j].visibleInMap)
						j++;
					if (j==zone.levels.Length)
						return;
					nodes[i].name = zone.levels[j].sceneName+" Node";
					j++;
				}
			}
		}
		else {
			Debug.LogWarning("You must assign a Zone to this script to work properly!. Check Game/Zones folder.");
		}
	}

	/// <summary>
	/// Uses the same pairing as SetNodeNames. Returns null when no visible level has this scene
	/// name. zone and nodes must be set.
	/// </summary>
	private LevelNode GetNodeFromLevelName(string name) {
		int j=0;
		for (int i = 0; i<nodes.Length; i++) {
			while (j<zone.levels.Length && !zone.levels[j].visibleInMap)
				j++;
			if (j<zone.levels.Length && zone.levels[j++].sceneName == name) {
				return nodes[i];
			}
		}
		return null;
	}
}
