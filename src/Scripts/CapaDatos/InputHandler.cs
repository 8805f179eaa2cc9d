/*
 * Tracks which interactive objects are under the robot's pointer and sends them enter, over, down,
 * up and exit calls through IToucheable. Each frame it first marks every hovered object NONE, then
 * raycasts from the pointer. Objects still hit are marked HOVER; new ones also get enter, and any
 * hit object gets down on a trigger press. Objects left at NONE get exit and are dropped. Pressed
 * objects stay in holdingObjects until the trigger is released. The handler deactivates itself
 * when no RobotoActions exists at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InputHandler : MonoBehaviour {

    public IToucheable hoveredGO = null;

    public GameObject debugHoveredGO;

    /// <summary>
    /// Records whether this frame's raycast hit each object; NONE entries are removed at the end of
    /// Update.
    /// </summary>
    private Dictionary<IToucheable, HoverState> hoveringObjects;
    private HashSet<IToucheable> holdingObjects;
    /// <summary>
    /// Scratch list of keys; looping over this copy lets the loops change hoveringObjects without
    /// breaking enumeration.
    /// </summary>
    private List<IToucheable> keysHolder;

    [HideInInspector]
    public GameObject roboto;
    public LayerMask collitionLayers;

    private RaycastHit2D[] hitInfo;

    private enum HoverState {
        HOVER, NONE
    }

    void Awake () {
        InputHandler.instance = this;
    }

    void Start() {
        if (!RobotoActions.Instance || !RobotoActions.Instance.gameObject)
        {
            // Once deactivated the object gets no Update, so the uncreated collections are never
            // touched.
            this.gameObject.SetActive(false);
            return;
        }

        roboto = RobotoActions.Instance.gameObject;

        hoveringObjects = new Dictionary<IToucheable, HoverState>();
        holdingObjects = new HashSet<IToucheable>();
        keysHolder = new List<IToucheable>();
    }

    void Update () {
        if (RobotoActions.Instance == null)
        {
            return;
        }

        // First step: assume nothing is hovered this frame.
        keysHolder.Clear();
        keysHolder.InsertRange(0, hoveringObjects.Keys);
        foreach (IToucheable key in keysHolder)
        {
            if (hoveringObjects.ContainsKey(key))
            {
                hoveringObjects[key] = HoverState.NONE;
            }
        }

        // The ray starts one unit behind the pointer and runs along +z, returning every 2D
        // collider on collitionLayers at that point.
        this.hitInfo = Physics2D.RaycastAll(RobotoActions.Instance.mousePosition - Vector3.forward, Vector3.forward, Mathf.Infinity, this.collitionLayers);
        foreach (RaycastHit2D aux in this.hitInfo)
        {
            if (aux.collider != null)
            {
                // Only colliders tagged "Interactive" that carry an IToucheable take part.
                if (aux.collider.tag == "Interactive")
                {
                    IToucheable touch = aux.collider.gameObject.GetComponent<IToucheable>();
                    if (touch != null)
                    {
                        if (!hoveringObjects.ContainsKey(touch))
                        {
                            touch.OnInputEnter();
                            hoveringObjects.Add(touch, HoverState.HOVER);
                            keysHolder.Add(touch);
                        }
                        else
                        {
                            hoveringObjects[touch] = HoverState.HOVER;
                        }

                        // OnInputOver fires every frame the object is under the pointer, after
                        // OnInputEnter on the first one.
                        touch.OnInputOver();

                        // A press adds the object to holdingObjects; being a HashSet, a repeat
                        // press keeps one entry.
                        if (GameManager.instance.input.GetRobotoTrigger01Down())
                        {
                            holdingObjects.Add(touch);
                            touch.OnInputDown();
                        }
                    }
                }
            }
        }

        keysHolder.Clear();
        keysHolder.InsertRange(0, hoveringObjects.Keys);
        foreach (IToucheable key in keysHolder)
        {
            // On release only held objects that are still hovered get OnInputUp. holdingObjects is
            // then cleared, so a held object that left the pointer gets no OnInputUp.
            if (GameManager.instance.input.GetRobotoTrigger01Up() && holdingObjects.Contains(key))
            {
                key.OnInputUp();
            }

            if (hoveringObjects.ContainsKey(key))
            {
                // The cast to UnityEngine.Object uses Unity's null check, so a destroyed component
                // is dropped without OnInputExit.
                if ((Object)key == null)
                {
                    hoveringObjects.Remove(key);
                    continue;
                }

                // Not hit this frame: exit fires once and the entry is removed.
                if (hoveringObjects[key] == HoverState.NONE)
                {
                    key.OnInputExit();
                    hoveringObjects.Remove(key);
                }
            }
        }

        if (GameManager.instance.input.GetRobotoTrigger01Up())
        {
            holdingObjects.Clear();
        }

    }
    
    public static InputHandler instance { get; private set; }

    public bool isHoveringSomething
    {
        // True while at least one object was under the pointer at the last Update.
        get { return this.hoveringObjects.Count > 0; }
    }
}
