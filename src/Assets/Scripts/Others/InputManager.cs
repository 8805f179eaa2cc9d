/*
 * Maps player actions to keyboard and mouse or to controller axes and buttons, switching on the
 * control type copied from GameManager every frame. GetNokiHorizontalAxis clears doubleTap and
 * sets it again for the current frame, so doubleTap and doubleTapDirection are current only right
 * after that call. The one-controller trigger and mode-switch queries turn analog axes into press
 * and release edges using state kept between calls, so each must be polled every frame to see
 * every edge.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	public GameManager.ControllerType type;
	public float doubleTapTime = 0.2f;
	public float dashTimeLimit = 0.5f;

	/// <summary>
	/// Horizontal value from the previous GetNokiHorizontalAxis call, used to spot the moment the
	/// stick leaves or returns to rest.
	/// </summary>
	private float lastInputVal;
	/// <summary>
	/// Time the stick last returned to rest, below 0.05.
	/// </summary>
	private float lastInputTime;
	private float InputValPriorToNull;
	/// <summary>
	/// Holds the time the stick last left rest, not the time it returned.
	/// </summary>
	private float lastNullInputTime;
	public bool doubleTap;
	private float leftArrowTime;
	private float rightArrowTime;
	public float doubleTapDirection;

	/// <summary>
	/// Previous axis readings for the one-controller mode switch (lastVal), trigger 2 press
	/// (lastVal2) and trigger 2 release (lastVal3).
	/// </summary>
	private float lastVal;
	private float lastVal2;
	private float lastVal3;

	void Start () {
		lastInputTime = 0f;
	}

	void Update () {
		type = GameManager.instance.ControlType;
	}

	public float GetNokiHorizontalAxis(){
		doubleTap = false;
		float ret = 0;
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			ret = Input.GetAxis("Horizontal");
			CheckDoubleTapButton();
			break;
			case GameManager.ControllerType.TwoControllers:
			ret = Input.GetAxis("Horizontal2");
			CheckDoubleTapWithAxis (ret);
			break;
			case GameManager.ControllerType.OneController:
			ret = Input.GetAxis("Horizontal2");
			CheckDoubleTapWithAxis (ret);
			break;
		}

		// Stored after the double-tap check so that check compares against the previous call's
		// value.
		lastInputVal = ret;
		return ret;
	}

	void CheckDoubleTapButton(){
		doubleTap = false;
		if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)){
			// A second press while the 0.2-second window from the first is still open counts as a
			// double tap.
			if(leftArrowTime > 0){
				doubleTap = true;
				doubleTapDirection = -1;
			}
			leftArrowTime = 0.2f;
		}else{
			// The window only shrinks on frames that call GetNokiHorizontalAxis.
			leftArrowTime -= Time.deltaTime;
		}
		if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)){
			if(rightArrowTime > 0){
				doubleTap = true;
				doubleTapDirection = 1;
			}
			rightArrowTime = 0.2f;
		}else{
			rightArrowTime -= Time.deltaTime;
		}
	}

	void CheckDoubleTapWithAxis(float hor){
		// Stick leaving rest. Example: push right at 1.00, release at 1.10, push right at 1.25;
		// the release came after the push, 0.15 is under doubleTapTime 0.2 and 0.25 is under
		// dashTimeLimit 0.5, so doubleTap is set.
		if(Mathf.Abs(hor) >= 0.05f && Mathf.Abs(lastInputVal) < 0.05f){
			if(lastInputTime > 0 && lastInputTime > lastNullInputTime && Mathf.Sign(hor) == Mathf.Sign(doubleTapDirection) && doubleTapTime > Time.time - lastInputTime && dashTimeLimit > Time.time - lastNullInputTime){
				doubleTap = true;
			}
			doubleTapDirection = 1 * Mathf.Sign(hor);
			lastNullInputTime = Time.time;
		}else if(Mathf.Abs(hor) < 0.05f && Mathf.Abs(lastInputVal) >= 0.05f){
			lastInputTime = Time.time;
		}
	}

	public bool GetNokiJumpPressedKeyHolded(KeyCode[] jumpKey){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			foreach(KeyCode k in jumpKey){
				if(Input.GetKey(k))
					return true;
			}
			break;
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButton("JumpNoki_2_Controller");
			case GameManager.ControllerType.OneController:
			return Input.GetButton("JumpNoki_1_Controller");
		}

		return false;
	}

	public bool GetNokiJumpPressed(KeyCode[] jumpKey){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			foreach(KeyCode k in jumpKey){
				if(Input.GetKeyDown(k))
					return true;
			}
			break;
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButtonDown("JumpNoki_2_Controller");
			case GameManager.ControllerType.OneController:
			return Input.GetButtonDown("JumpNoki_1_Controller");
		}
		
		return false;
	}

	public bool GetNokiDuckPressed(KeyCode[] duckKey){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			foreach(KeyCode k in duckKey){
				if(Input.GetKey(k))
					return true;
			}
			break;
			case GameManager.ControllerType.TwoControllers:
			// On controllers, pushing the stick below -0.35 counts as ducking.
			return Input.GetAxis("Vertical2") < -0.35f;
			case GameManager.ControllerType.OneController:
			return Input.GetAxis("Vertical2") < -0.35f;
		}
		
		return false;
	}

	public bool ActionButtonPressed(KeyCode[] actionKey){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			foreach(KeyCode k in actionKey){
				if(Input.GetKey(k))
					return true;
			}
			break;
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButton("ActionButton_2_Controller");
			case GameManager.ControllerType.OneController:
			return Input.GetButton("ActionButton_1_Controller");
		}
		
		return false;
	}

	public float GetRobotoXAxis(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetAxis("Mouse X");
			case GameManager.ControllerType.TwoControllers:
			// Controller sticks are scaled by 500 per second times the frame time so they give
			// per-frame deltas like mouse movement; the Y versions below are negated.
			return Input.GetAxis("RobotoXaxis_2_Controller") * 500 * Time.deltaTime;
			case GameManager.ControllerType.OneController:
			return Input.GetAxis("RobotoXaxis") * 500 * Time.deltaTime;
		}
		return 0;
	}

	public float GetRobotoYAxis(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetAxis("Mouse Y");
			case GameManager.ControllerType.TwoControllers:
			return -Input.GetAxis("RobotoYaxis_2_Controller") * 500 * Time.deltaTime;
			case GameManager.ControllerType.OneController:
			return -Input.GetAxis("RobotoYaxis") * 500 * Time.deltaTime;
		}
		return 0;
	}

	public bool GetRobotoTrigger01(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetMouseButton(0);
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButton("TriggerRoboto01_2_Controller");
			case GameManager.ControllerType.OneController:
			return Input.GetButton("TriggerRoboto01_1_Controller");
		}
		return false;
	}

	public bool GetRobotoTrigger01Down(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetMouseButtonDown(0);
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButtonDown("TriggerRoboto01_2_Controller");
			case GameManager.ControllerType.OneController:
			return Input.GetButtonDown("TriggerRoboto01_1_Controller");
		}
		return false;
	}

	public bool GetRobotoTrigger01Up(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetMouseButtonUp(0);
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButtonUp("TriggerRoboto01_2_Controller");
			case GameManager.ControllerType.OneController:
			return Input.GetButtonUp("TriggerRoboto01_1_Controller");
		}
		return false;
	}

	public bool GetRobotoTrigger02Up(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetMouseButtonUp(1);
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButtonUp("TriggerRoboto02_2_Controller");
			case GameManager.ControllerType.OneController:
			// The axis counts as held while negative; release is the first call where it reads 0
			// or above after a negative reading.
			bool released = lastVal3 < 0 && Input.GetAxis("TriggerRoboto02_1_Controller") >= 0;
			lastVal3 = Input.GetAxis("TriggerRoboto02_1_Controller");
			return released;
		}
		
		return false;
	}

	public bool GetRobotoSwitchModeDown(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetButtonDown("RobotoSwitchMode");
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButtonDown("RobotoSwitchMode_2_Controller");
			case GameManager.ControllerType.OneController:
			// A press fires once when the axis turns positive; lastVal blocks repeats until it
			// returns to 0 or below.
			if(Input.GetAxis("RobotoSwitchMode_1_Controller") > 0){
				if(lastVal > 0)
					return false;
				
				lastVal = Input.GetAxis("RobotoSwitchMode_1_Controller");
				return true;
			}else{
				lastVal = 0;
				return false;
			}
		}

		return false;
	}

	public bool GetRobotoTrigger02Down(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetMouseButtonDown(1);
			case GameManager.ControllerType.TwoControllers:
			return Input.GetButtonDown("TriggerRoboto02_2_Controller");
			case GameManager.ControllerType.OneController:
			// Same edge logic as the mode switch but on the negative side, kept in lastVal2 apart
			// from the release state in lastVal3.
			if(Input.GetAxis("TriggerRoboto02_1_Controller") < 0){
				if(lastVal2 < 0)
					return false;
				
				lastVal2 = Input.GetAxis("TriggerRoboto02_1_Controller");
				return true;
			}else{
				lastVal2 = 0;
				return false;
			}
		}
		
		return false;
	}

	public bool GetPauseButtonDown(){
		switch(type){
			case GameManager.ControllerType.KeyboardAndMouse:
			return Input.GetKeyDown(KeyCode.Escape);
			case GameManager.ControllerType.TwoControllers:
			// Escape also pauses in controller modes.
			return Input.GetButtonDown("Pause_Controller")||Input.GetKeyDown(KeyCode.Escape);
			case GameManager.ControllerType.OneController:
			return Input.GetButtonDown("Pause_Controller")||Input.GetKeyDown(KeyCode.Escape);
		}
		return false;
	}
}
