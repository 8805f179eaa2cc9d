/*
 * Sets up each level scene. Awake makes this the shared Game instance and spawns the TV UI. Start
 * creates a GameManager (and, outside the Menu scene, a debug-mode UI) when none survived from an
 * earlier scene. It then links the NokiController death event to a delayed reload, restores the
 * last checkpoint if one is stored, and passes the saved sound and music levels to SFXManager and
 * BGM. Checkpoint restore keeps retrying through Invoke until the camera's AutoScroll and
 * RobotoActions exist, then places the player, camera and robot and adds energy half a second
 * later.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    public static Game instance { get; private set; }

    [HideInInspector]
    public NokiController noki;

    public SFXManager sfx;

    public World world;

    public CutsceneBlackBars cutsceneBlackBars;

    public TransitionFadeUpwards transition;

    public RuntimeAnimatorController[] energyAnimators;

    public GameObject GameSystemManagerPrefab;
    public GameObject UIPrefab;
    public GameObject TVUIPrefab;


    void Awake()
    {
        // Other scripts reach this through Game.instance, so it is set in Awake, before any Start
        // reads it.
        instance = this;
        Instantiate(this.TVUIPrefab);
    }

    void Start()
    {
        // In insane mode every Checkpoint in the scene is deactivated, so none can be touched
        // during the run.
        if (GameManager.instance &&  GameManager.instance.runningInsaneGameMode)
        {
            Checkpoint[] checkePointsToDestroy = FindObjectsOfType<Checkpoint>();
            foreach (Checkpoint holder in checkePointsToDestroy)
            {
                holder.gameObject.SetActive(false);
            }
        }

        // No GameManager means the scene was opened directly, not reached from the Menu; DebugInit
        // then picks Playing or MainMenu by scene name.
        if (!GameManager.instance)
        {
            GameObject aux = (GameObject)GameObject.Instantiate(this.GameSystemManagerPrefab);
            aux.GetComponent<GameManager>().DebugInit();

            if (Application.loadedLevelName != "Menu")
            {
                GameObject uiAux = (GameObject)GameObject.Instantiate(this.UIPrefab);
                uiAux.GetComponent<MenuHandler>().StartInDebugMode();
            }
        }

        this.noki = NokiController.Instance;
        this.sfx.Init();
        if (this.sfx)
        {
            this.sfx.SetSoundLevel(GameManager.instance.SoundOn);
        }

        // Without a player the camera, checkpoint, music and menu setup below is skipped as well.
        if (!this.noki)
            return;

        this.noki.OnNokiDied += () =>
        {
            // The lambda can fire after this Game was destroyed by a scene load; Unity's
            // overloaded null check catches that case.
            if (this != null)
            {
                TvEffectRuntime.instance.TurnOff();
                // This is the extension Invoke, which counts unscaled time, so the 1.3 s delay
                // runs even at timeScale 0.
                this.Invoke(this.HandleOnNokiDied, 1.3f);
            }
        };

        Camera.main.clearFlags = CameraClearFlags.Depth;

        

        // A stored position of exactly Vector3.zero is read as no checkpoint.
        if(CheckPointsManager.instance.pos != Vector3.zero)
        {
            LoadCheckpoint();
        }

        if (BGM.instance)
        {
            BGM.instance.SetMusicVolumen(GameManager.instance.MusicOn);
        }

        if (GameManager.instance.state == GameManager.GameState.Playing)
        {
            GameManager.instance.DisableMenuPleaseKillMeNow();
        }
    }

    public void LoadCheckpoint()
    {
        // The camera or its AutoScroll may not exist yet; the else branch retries every 0.1 s
        // until both do.
        if (Camera.main != null && Camera.main.GetComponent<AutoScroll>() != null) 
        {
            this.noki.transform.position = CheckPointsManager.instance.pos;
            // Robot placement is put off 0.1 s and itself retries until RobotoActions exists.
            Invoke("SetRobotoPosAfterCheckpoint", 0.1f);

            Camera.main.transform.position = CheckPointsManager.instance.LastCheckpoint.cameraLastPos;

            Checkpoint.setAutoScrollVals(CheckPointsManager.instance.LastCheckpoint.AutoscrollCheckpoint, Camera.main.GetComponent<AutoScroll>());
            // Energy is added after 0.5 s, and EnergyManager raises OnEnergyChange if the total
            // changes.
            Invoke("RecoverEnergyFromCheckpoint", 0.5f);
        }
        else
        {
            Invoke("LoadCheckpoint", 0.1f);
        }
        
    }

    public void SetRobotoPosAfterCheckpoint()
    {
        if (!RobotoActions.Instance || !RobotoActions.Instance.gameObject)
        {
            Invoke("SetRobotoPosAfterCheckpoint", 0.1f);
            return;
        }

        GameObject robotoActionsHolder = RobotoActions.Instance.gameObject;
        robotoActionsHolder.GetComponent<RobotoActions>().OnLoadAfterCheckpoint(this.noki.transform.position);
    }

    public void RecoverEnergyFromCheckpoint()
    {
        EnergyManager.playerEnergy += CheckPointsManager.instance.LastCheckpoint.energyToGiveToPlayer;
    }

    public void HandleOnNokiDied()
    {
        // In insane mode death sends the player back to Level1; otherwise the current scene
        // reloads.
        if (GameManager.instance.runningInsaneGameMode)
        {
            Application.LoadLevel("Level1");
        }
        else
        {
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    void Update()
    {
        // R reloads the current scene at any time.
        if (Input.GetKeyDown(KeyCode.R))
        {
            Application.LoadLevel(Application.loadedLevelName);
        }
    }
}
