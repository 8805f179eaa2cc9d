/*
 * Holds game-wide state and persists across scenes. It loads saved settings in Awake and saves on
 * level transitions. It tracks a GameState, and its methods change that state while loading
 * scenes: new game, continue, insane run, pause, exit to menu and level end. LevelEnded picks the
 * next scene from the current Zone: it goes to the zone map when the next level is visible there
 * and insane mode is off, and straight to the next level otherwise. Update opens the menu on the
 * pause button while playing, and Game calls DebugInit when a scene starts without this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Game.Start checks it to tell whether play came through the Menu.
    /// </summary>
    public static GameManager instance;

    public PersistanceSystem persistance;
    public InputManager input;

    public GameState state;
    public ControllerType ControlType;
    public bool InsaneAvailable;

    public bool runningInsaneGameMode;

    public string CurrentLevelName = String.Empty;

    /// <summary>
    /// Read by Game.Start; BGM scales the music value by a further 0.4.
    /// </summary>
    public float SoundOn = 1;
    public float MusicOn = 1;

    public enum GameState
    {
        Intro, MainMenu, Cinematic, Playing, LoadingLevel, LevelSelection, IngameMenu, Credits
    }

    public enum ControllerType
    {
        KeyboardAndMouse, TwoControllers, OneController
    }

    void Awake()
    {
        instance = this;
        // Both components must sit on this GameObject, because Load uses persistance right after.
        this.persistance = GetComponent<PersistanceSystem>();
        this.input = GetComponent<InputManager>();
        DontDestroyOnLoad(this.gameObject);

        persistance.Load(this);
        // State is forced to MainMenu after loading, whatever was saved.
        state = GameState.MainMenu;
        StaticTutorialChanger.ReloadAll();

        this.GetComponent<AudioSource>().Play();
    }

    public void Save()
    {
        persistance.Save(this);
    }

    public void DebugInit()
    {
        // For a scene opened directly, the menu audio stops and the state follows the scene name.
        this.GetComponent<AudioSource>().Stop();
        if (Application.loadedLevelName == "Menu")
        {
            state = GameState.MainMenu;
        }
        else
        {
            state = GameState.Playing;
        }
    }

    public void StartNewGame()
    {
        // Clearing CurrentLevelName makes a later Continue from the Menu load the cinematic again,
        // through the empty-name branch in LevelEnded.
        Application.LoadLevel("FirstWorldCinematic");
        instance.state = GameState.Cinematic;
        CurrentLevelName = String.Empty;
        Save();
    }

    public void ContinueJourneyGame()
    {
        Debug.Log("continue journey");
        // Continue reuses LevelEnded: from the Menu it goes to the level after the saved
        // CurrentLevelName.
        instance.state = GameState.Playing;
        instance.LevelEnded();
    }

    public void StartNewInsaneGame()
    {
        // An insane run begins at Level1 with saved progress cleared.
        Application.LoadLevel("Level1");
        state = GameState.Playing;
        CurrentLevelName = String.Empty;
        Save();
    }

    public void PauseToggle()
    {
        // Resuming locks the cursor, restores time, unlocks controls and hides the menu after 2 s.
        // Pausing cancels any pending hide so the menu stays up.
        if (this.state == GameState.IngameMenu)
        {
            LockCursor(true);
            Time.timeScale = 1f;
            this.state = GameState.Playing;
            NokiController.Instance.lockControls = false;
            // This is Unity's string Invoke, which counts scaled time; it works here because
            // timeScale was just set back to 1.
            Invoke("DisableMenuPleaseKillMeNow", 2f);
        }
        else
        {
            CancelInvoke("DisableMenuPleaseKillMeNow");
            LockCursor(false);
            // timeScale 0 freezes scaled-time gameplay; the extension Invoke counts unscaled time
            // and keeps running.
            Time.timeScale = 0f;
            this.state = GameState.IngameMenu;
            NokiController.Instance.lockControls = true;
        }       
    }

    public void DisableMenuPleaseKillMeNow()
    {
        if (MenuHandler.instance.gameObject.activeInHierarchy)
        {
            MenuHandler.instance.gameObject.SetActive(false);
        }
    }

    public void ExitToMainMenu()
    {
        // Time is restored first, because a pause may have left it at 0.
        Time.timeScale = 1;
        Application.LoadLevel("Menu");
        // Rain, insane mode and checkpoints are reset so the next run starts from nothing.
        RainSystem.DestroyIfAlive();
        runningInsaneGameMode = false;
        CheckPointsManager.instance.Clear();
        instance.state = GameState.MainMenu;
    }

    void Update()
    {
        // Pause opens the menu only while playing and while the menu is hidden. Any pending hide
        // is cancelled, and HandleEsqKey takes over from there.
        if (this.input.GetPauseButtonDown() && this.state == GameState.Playing && !MenuHandler.instance.gameObject.activeInHierarchy)
        {
            CancelInvoke("DisableMenuPleaseKillMeNow");
            MenuHandler.instance.gameObject.SetActive(true);
            MenuHandler.instance.HandleEsqKey();
        }

        // CheckDof runs every frame whenever a MenuHandler exists.
        if (MenuHandler.instance)
        {
            MenuHandler.instance.CheckDof();
        }
    }
    public void Shake()
    {
        // Shake needs AutoScroll; BackgroundParallax.instance must exist whenever AutoScroll does.
        if (AutoScroll.Instance)
        {
            AutoScroll.Instance.Shake();
            BackgroundParallax.instance.Shake();
        }
    }

	public void LevelEnded()
	{
        Debug.Log("LEVEL ENDED");
        // Finishing LevelBossA unlocks insane mode, which is saved at the end.
        if (Application.loadedLevelName == "LevelBossA")
            this.InsaneAvailable = true;
        CheckPointsManager.instance.Clear();
        this.state = GameState.LoadingLevel;
        Zone currentZone = Game.instance.world.currentZone;
        string currentSceneName = Application.loadedLevelName;
        // From the Menu the saved CurrentLevelName is used as the current scene. With none saved,
        // the new-game cinematic loads and nothing is saved.
        if (currentSceneName == "Menu")
        {
            if (CurrentLevelName == String.Empty)
            {
                Application.LoadLevel("FirstWorldCinematic");
                return;
            }
            currentSceneName = CurrentLevelName;
        } 
        else 
        {
            CurrentLevelName = currentSceneName;
        }
        
        // A missing next level counts as not visible, so play goes straight to
        // GetNextLevelSceneName.
        bool shouldGoToZone = currentZone.GetNextLevel(currentSceneName) != null ? currentZone.GetNextLevel(currentSceneName).visibleInMap : false;
        if (!runningInsaneGameMode && shouldGoToZone)
        {
            // ZoneOverview receives the played and upcoming level names before the map scene
            // loads.
            ZoneOverview.levelJustPlayed = currentSceneName;
            ZoneOverview.levelAboutToBePlayed = currentZone.GetNextLevelSceneName(currentSceneName);
            instance.state = GameState.LevelSelection;
            Game.instance.transition.GoToScene(currentZone.mapScene);
        }
        else
        {
            string nextSceneName = currentZone.GetNextLevelSceneName(currentSceneName);
            instance.state = GameState.Playing;
            Game.instance.transition.GoToScene(nextSceneName);
        }        
        Save();
	}

    public static void LockCursor(bool b)
    {
        // true locks and hides the cursor; false frees and shows it.
        if (b)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
