/*
 * Drives the persistent menu UI through the Animator bools MainMenu, OptionsMenu, IngameMenu and
 * Confirmation, which UI events and the pause key switch. Settings are read from and written back
 * to GameManager.instance, and Start retries until that singleton and the toggles exist. While any
 * overlay bool is set, Update fades in DarkPanel and raises the camera's depth-of-field aperture,
 * then reverses both once the overlays close. Confirmation dialogs remember which bool to restore
 * on cancel and what to do on accept.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake by the last instance to wake; the object survives scene loads.
	/// </summary>
	public static MenuHandler instance;
	private Animator animator;
	public GameObject BackSprite;
	public Text ConfirmationText;
	
	//Sliders reference.
	public Slider musicSlider;
	public Slider soundSlider;
	
	public Button insaneButton;
	public Button continueButton;
	
	public Image DarkPanel;
	
	DepthOfFieldScatter dof;
	
	AudioListener AL;
	void Awake () {
		animator = GetComponent<Animator>();
		animator.SetBool("MainMenu", true);
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		
	}

	void Start () {
        GameManager.LockCursor(false);
		// Without a GameManager, Start runs again in 0.1 s; the toggle lookup below still runs,
		// but the settings block is skipped.
		if (!GameManager.instance) {
			//Delayed Start because singleton is not ready
			Invoke("Start",0.1f);
		}
		Toggle[] toggles = GetComponentsInChildren<Toggle>();
		if (GameManager.instance) {
			//Ajustamos sonido, musica y tipo de control con lo guarado para el MenuOptions
			
			//Delayed Start because toggles are not ready
			if (toggles.Length>0) {
				// The order of the toggles under this object must match ControllerType values, so
				// value 1 turns on the second toggle. An empty array means the toggles are not
				// ready yet, so Start is retried.
				toggles[(int)GameManager.instance.ControlType].isOn = true;
			}
			else {
				Invoke("Start",0.1f);
			}
			
			musicSlider.value = GameManager.instance.MusicOn;
			soundSlider.value = GameManager.instance.SoundOn;
			
			insaneButton.interactable = GameManager.instance.InsaneAvailable;
			
			continueButton.interactable = GameManager.instance.CurrentLevelName!=string.Empty;
		}
	}

	void Update() {


		//HACK: now we are destroying it at exit, we must find it here:		
		if (Camera.main && AL==null) {
			// Looked up only once a main camera exists, and this object's own listener is then
			// disabled.
			AL = GetComponent<AudioListener>();
			AL.enabled=false;
		}

		if (GameManager.instance && GameManager.instance.input.GetPauseButtonDown()) {
			HandleEsqKey();
		}

		Color c = DarkPanel.color;
		if (Camera.main && dof==null) {
			dof = Camera.main.GetComponent<DepthOfFieldScatter>();
		}
		// Unscaled time keeps these fades running when Time.timeScale is 0. Alpha climbs about 1
		// per second and stops near 0.5 after roughly half a second, while the aperture climbs 20
		// per second and reaches 5 in about 0.25 s.
		if (animator.GetBool("OptionsMenu") || animator.GetBool("IngameMenu") || animator.GetBool("Confirmation")) {
			if (c.a<0.5f) {
				c.a += Time.unscaledDeltaTime;
				DarkPanel.color = c;
			}
			if (dof && dof.aperture<5.0f) {
				dof.enabled = true;
				dof.aperture += Time.unscaledDeltaTime*20f;
			}
		}
		else {
			//hack pues en la primera llamada dafna alta calidad imagen
			if (dof && dof.aperture<=0f && dof.enabled) {
				// Switches off an effect left enabled at zero aperture, even when no fade-out has
				// run.
				dof.enabled = false;
			}
			if (c.a>0f) {
				c.a -= Time.unscaledDeltaTime;
				DarkPanel.color = c;
			}
			if (dof && dof.aperture>0f) {
				dof.aperture -= Time.unscaledDeltaTime*20f;
				if (dof.aperture <= 0f)
					dof.enabled = false;
			}
		}
	}

	public void CheckDof() {
		if (Camera.main && dof==null) {
			dof = Camera.main.GetComponent<DepthOfFieldScatter>();
		}
		if (dof) {
			// Reads as (animator active and no overlay open) or animator inactive, because &&
			// binds tighter than ||.
			if (animator.isActiveAndEnabled && 
			    !animator.GetBool("OptionsMenu") && 
			    !animator.GetBool("IngameMenu") && 
			    !animator.GetBool("Confirmation") || 
			    !animator.isActiveAndEnabled) {
				if (dof.aperture<=0f && dof.enabled) {
					dof.enabled = false;
				}
			}
		}
	}

	public void StartInDebugMode() {
		animator.SetBool("MainMenu", false);
		BackSprite.SetActive(false);
	}
	
	public void HandleEsqKey()
	{
		// Only the MainMenu, Playing and IngameMenu states react; every state still makes the
		// cursor visible below.
		switch (GameManager.instance.state) {
		case GameManager.GameState.Intro:
			break;
		case GameManager.GameState.MainMenu:
			//Si estamos en options exit options
			if (animator.GetBool("OptionsMenu")) {
				BackFromOptions();
			}
			else if (animator.GetBool("MainMenu")) {
				ExitToDesktopFromMain();
			}
			break;
		case GameManager.GameState.Cinematic:
			break;
		case GameManager.GameState.Playing:
			// Pauses the game and opens the in-game menu; BackFromIngame calls PauseToggle again
			// to resume.
			GameManager.instance.PauseToggle();
			animator.SetBool("IngameMenu", true);
			break;
		case GameManager.GameState.LoadingLevel:
			break;
		case GameManager.GameState.LevelSelection:
			break;
		case GameManager.GameState.IngameMenu:
			if (animator.GetBool("OptionsMenu")) {
				BackFromOptions();
			}
			else if (animator.GetBool("IngameMenu")) {
				BackFromIngame();
			}
			break;
			case GameManager.GameState.Credits:
			break;
		}
		
		Cursor.visible = true;

		
	}
	
	/// <summary>
	/// caller is the Animator bool reopened if the dialog is declined; goTo picks the accept action
	/// in SetConfirmation.
	/// </summary>
	public void LaunchConfirmation(string text, string caller, string goTo) {
		animator.SetBool("Confirmation", true);
		ConfirmationText.text = text;
		confirmationCaller = caller;
		confirmationGoTo = goTo;
	}
	
	public void ContinueJourney() {
		Game.instance.sfx.PlaySound("MenuSelectGameStart");
		GameManager.instance.GetComponent<AudioSource>().Stop();
		animator.SetBool("MainMenu", false);
		// The one-second delay lets the menu animation close before
		// GameManager.ContinueJourneyGame runs.
		Invoke ("ContinueJourneyPost",1);
	}
	private void ContinueJourneyPost () {	
		BackSprite.SetActive(false);
		GameManager.instance.ContinueJourneyGame();
	}
	public void StartJourney() {
		Game.instance.sfx.PlaySound("MenuSelectGameStart");
		GameManager.instance.GetComponent<AudioSource>().Stop();
		animator.SetBool("MainMenu", false);
		Invoke ("StartJourneyPost",1);
	}
	private void StartJourneyPost () {	
		GameManager.instance.StartNewGame();
		BackSprite.SetActive(false);
	}

	public void InsaneJourney() {
		Game.instance.sfx.PlaySound("MenuSelectGameStart");
		GameManager.instance.GetComponent<AudioSource>().Stop();
		// Set before loading so that ZoneOverview.Start skips the map and goes straight to
		// levelAboutToBePlayed.
		GameManager.instance.runningInsaneGameMode = true;
		animator.SetBool("MainMenu", false);
		Invoke ("InsaneJourneyPost",1);
	}
	private void InsaneJourneyPost () {	
		GameManager.instance.StartNewInsaneGame();
		BackSprite.SetActive(false);
	}
	
	
	public void GoToOptionsFromMain() {
		animator.SetBool("MainMenu", false);
		animator.SetBool("OptionsMenu", true);
	}
	public void ExitToDesktopFromMain() {
		animator.SetBool("MainMenu", false);
		
		LaunchConfirmation("Exit to Desktop?", "MainMenu", "desktop");
	}

	#region Options Menu
	public void SetSound() {
		if (Game.instance.sfx) {
			Game.instance.sfx.SetSoundLevel(soundSlider.value);
		}
		// Stored in GameManager even when no sfx player exists.
		GameManager.instance.SoundOn = soundSlider.value;
	}
	
	public void SetMusic() {
		if (BGM.instance) {
			BGM.instance.SetMusicVolumen(musicSlider.value);
		}
		GameManager.instance.MusicOn = musicSlider.value;
	}
	
	public void InputChange(int newInputType)
	{
		// Cast directly to ControllerType, so the value must follow the same order Start uses for
		// the toggles; the choice is saved at once.
		GameManager.instance.ControlType = (GameManager.ControllerType)newInputType;
		GameManager.instance.Save();
	}

	//Options Menu
	public void BackFromOptions() {
		animator.SetBool("OptionsMenu", false);

		// States other than MainMenu and IngameMenu reopen no menu.
		if (GameManager.instance.state == GameManager.GameState.MainMenu) {
			animator.SetBool("MainMenu", true);
		}
		else if(GameManager.instance.state == GameManager.GameState.IngameMenu)	{
			animator.SetBool("IngameMenu", true);
		}
		//Save the whole GM data in case it is required
		GameManager.instance.Save();		
	}
	#endregion Options Menu
	
	#region Ingame Menu
	public void GoToMainMenuFromIngame(){
		LaunchConfirmation("Exit to Main Menu?", "IngameMenu", "mainmenu");
		animator.SetBool("IngameMenu", false);
	}
	
	public void GoToOptionsFromIngame(){
		animator.SetBool("OptionsMenu", true);
		animator.SetBool("IngameMenu", false);
	}
	
	public void ExitToDesktopFromIngame(){
		animator.SetBool("IngameMenu", false);
		LaunchConfirmation("Exit to Desktop?", "IngameMenu", "desktop");
	}
	
	public void BackFromIngame(){
		animator.SetBool("IngameMenu", false);
		GameManager.instance.PauseToggle();
	}
	#endregion
	
	#region Confirmation Stuff
	private string confirmationCaller;
	private string confirmationGoTo;
	
	public void SetConfirmation(bool b) {
		animator.SetBool("Confirmation", false);
		if (!b) {
			// Reopens the menu that was named when the dialog was launched.
			animator.SetBool(confirmationCaller,true);
		}
		else  {
			if (confirmationGoTo=="desktop") {
				Application.Quit();
			}else if (confirmationGoTo=="mainmenu") {
				// The persistent menu object is destroyed at once, before
				// GameManager.ExitToMainMenu runs; any goTo other than desktop or mainmenu does
				// nothing on accept.
				DestroyImmediate(this.gameObject);
				GameManager.instance.ExitToMainMenu();
			}
		}
		
	}
	#endregion
	#region social
	public void LaunchFacebook () {
		Application.OpenURL("https://www.facebook.com/ExampleGamePage");
	}
	
	public void LaunchTwitter () {
		Application.OpenURL("https://twitter.com/ExampleGamePage");
	}
	
	public void LaunchKickstarter () {
		Application.OpenURL("https://www.kickstarter.com/projects/0000000000/example-project");
	}
	
	public void LaunchYoutube () {
		Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
	}
	
	public void LaunchHome () {
		Application.OpenURL("http://game-home.example/");
	}
	#endregion
	
	public void SendMail () {
		Application.OpenURL ("https://www.kickstarter.com/projects/0000000000/example-project");
	}
	
	public void OnOver(Button button) {
		// Plays the highlight sound for a null button or an interactable one, never for a disabled
		// button.
		if (!button || (button && button.interactable))
			Game.instance.sfx.PlaySound("MenuMovementHighlight");
	}
	
}
