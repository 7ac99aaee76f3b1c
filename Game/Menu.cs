/*
 * Runs an in-game pause menu whose state drives an animation on each physics step. Closed slides
 * mainWindow toward its closed position and fades the background overlay out; Open slides it in,
 * fades the overlay toward half alpha and then nearly freezes time. Update reads input: the menu
 * button toggles the menu, a controller moves through the three options with the left stick and
 * Action1, and without a controller mouse clicks are raycast against named GUI colliders. OpenMenu
 * and CloseMenu change the state and lock or unlock player input through Logic, and CloseMenu also
 * restores timeScale to 1.
 */
using UnityEngine;
using System;
using InControl;

public class Menu : MonoBehaviour {

	//------------------
	public GameObject mainWindow;
	public MenuState state;
	/// <summary>
	/// Option highlighted for controller navigation; the stick moves it through Controls, Music and
	/// Exit in that order and stops at either end.
	/// </summary>
	public MenuElements activeElement;
	/// <summary>
	/// The per-step lerp weight is windowLerp times fixedDeltaTime, so with 0.5 and a 0.02 step the
	/// window covers 1% of the remaining distance each physics step and only approaches its target.
	/// </summary>
	public float windowLerp = 0.5f;
	public Color menuActiveColor;

	//------------------
	// positions
	public Vector3 positionClosed;
	public Vector3 positionOpen;

	public Vector3 positionClosed16_10;
	public Vector3 positionOpen16_10;

	//------------------
	// background
	public GameObject backgroundOverlay;
	private Color _overlayColor;
	private float _overlayAlpha;

	//------------------
	// Options
	public TextMesh optionControls;
	public TextMesh optionMusic;
	public TextMesh optionExit;

	//------------------
	// windows
	public GameObject windowControls;
	public GameObject  windowControlsGamepad;
	public GameObject iconMenu;
	public GameObject cutSceneTopBar;

	//------------------
	// input
	private bool escOpen;
	/// <summary>
	/// Set after a stick move and cleared by a 250 timer, so holding the stick moves the highlight
	/// one option per timer period instead of one per frame.
	/// </summary>
	private bool _controlCooldown;

	//------------------
	// methods regular

	void Start () {
	
	}

	void FixedUpdate () {

		switch (state) {
		
		case MenuState.Closed:
		
			Vector3 positionClosedValue = positionClosed;
		
			// Picks the 16:10 positions when the screen aspect rounds to 1.6, e.g. 1680x1050 or
			// 1440x900; 1920x1080 gives 1.8 and keeps the default ones.
			if(System.Math.Round (1.6f, 1) == System.Math.Round((float)Screen.width / Screen.height, 1)) {
				positionClosedValue = positionClosed16_10;
			}
		
			mainWindow.transform.localPosition = Vector3.Lerp(
				mainWindow.transform.localPosition,
				positionClosedValue,
				windowLerp * Time.fixedDeltaTime);
			
			// Keeps fading toward zero while alpha is above 0.006; below that, the overlay is
			// hidden and the menu icon shown, repeated each step while closed.
			if(GetBackgroundAlpha () > 0.006f)
			{
			_overlayAlpha = ConvertAlpha(0);
				SetBackgroundAlpha(_overlayAlpha);
			} else {
				backgroundOverlay.SetActive(false);
				iconMenu.SetActive(true);
			}
			
			break;
		
		case MenuState.Open:
			
			Vector3 positionOpenValue = positionOpen;
			
			if(System.Math.Round (1.6f, 1) == System.Math.Round((float)Screen.width / Screen.height, 1)) {
				positionOpenValue = positionOpen16_10;
			}
			
			mainWindow.transform.localPosition = Vector3.Lerp(
				mainWindow.transform.localPosition,
				positionOpenValue,
				windowLerp * Time.fixedDeltaTime);
			
			if(!backgroundOverlay.activeSelf)
			{
				backgroundOverlay.SetActive(true);
			}
			
			_overlayAlpha = ConvertAlpha(0.5f);
			SetBackgroundAlpha(_overlayAlpha);
			
			// Once the overlay is nearly in, time is slowed. timeScale is set to a tiny positive
			// value, not to zero.
			if(GetBackgroundAlpha () >= 0.494f) {
				Time.timeScale = 0.000001f;
			}

			break;

		case MenuState.Opening: break;
		
		}
		
	}

	void Update () {

		// general
		if(Syrinex.Input.GetButton("menu")) { // key esc
			ToggleMenu();
		}

		// context inputs
		if(state == MenuState.Open &&			
			Logic.IsControllerAttached()) {

			if(InputManager.ActiveDevice.LeftStickY < 0f && !_controlCooldown) {
				
				if(activeElement == MenuElements.Controls) {
					activeElement = MenuElements.Music;
				} else if(activeElement == MenuElements.Music) {
					activeElement = MenuElements.Exit;
				}

				_controlCooldown = true;
				Syrinex.Timer.Wait(250, () => {
					_controlCooldown = false;
				});
			}

			if(InputManager.ActiveDevice.LeftStickY > 0f && !_controlCooldown) {

				if(activeElement == MenuElements.Exit) {
					activeElement = MenuElements.Music;
				} else if(activeElement == MenuElements.Music) {
					activeElement = MenuElements.Controls;
				}

				_controlCooldown = true;
				Syrinex.Timer.Wait(250, () => {
					_controlCooldown = false;
				});
			}

			// background color all buttons
			optionControls.color = Color.white;
			windowControlsGamepad.SetActive(false);
			
			optionMusic.color = Color.white;
			
			optionExit.color = Color.white;
				
			// All options were just reset to white and the gamepad controls window hidden, so each
			// frame only the active option is highlighted, and Controls also shows that window.
			switch(activeElement) {
			
			case MenuElements.Controls:
				optionControls.color = menuActiveColor;
				windowControlsGamepad.SetActive(true);
				break;
			
			case MenuElements.Music:
				optionMusic.color = menuActiveColor;
				
				if(InputManager.ActiveDevice.Action1.WasPressed) {
					
					if(AudioListener.pause == false) {
						AudioListener.pause = true;
					} else {
						AudioListener.pause = false;
					}
				}
				break;

			case MenuElements.Exit:
				if(InputManager.ActiveDevice.Action1.WasPressed) {
					// timeScale must be restored before loading the Start scene, since the open
					// menu left it near zero.
					Time.timeScale = 1.0f;
					Syrinex.Threads.KillAllThreads();
					Application.LoadLevel("Start");
				}
				optionExit.color = menuActiveColor;
				break;			
			}
		
		}

		// block all other non init inputs while a controller is attached
		if(Logic.IsControllerAttached()) {
			// With a controller attached, the mouse handling and the mouse-based close below are
			// skipped for the whole frame.
			return;
		}

		// context mouse inputs
		if(Syrinex.Input.GetButton("leftMouseButtonDown")) { // mouse left click down

			if(state == MenuState.Closed &&			
				Syrinex.Raycast.IsScreenPosOverObj("GuiColliderOpen", Syrinex.Input.GetJoystick("mousePos"), false)) {
				OpenMenu();
			}
		
			if(state == MenuState.Open) {	
			
				//options menu
				if(Syrinex.Raycast.IsScreenPosOverObj("OptionControls", Syrinex.Input.GetJoystick("mousePos"), false)) {
					
					if(Logic.IsControllerAttached()) {
						
						if(windowControlsGamepad.activeSelf) {
							windowControlsGamepad.SetActive(false);
						} else {
							windowControlsGamepad.SetActive(true);
						}
						
					} else {
						
						if(windowControls.activeSelf) {
							windowControls.SetActive(false);
						} else {
							windowControls.SetActive(true);
						}
					
					}
				}
				
				if(Syrinex.Raycast.IsScreenPosOverObj("OptionMusic", Syrinex.Input.GetJoystick("mousePos"), false)) {
					
					// The Music label's alpha shows the pause state: 0.5 while paused, 1 while
					// playing.
					Color colorMusic = optionMusic.color;
					
					if(AudioListener.pause == false) {
						AudioListener.pause = true;
						colorMusic.a = 0.5f;
						optionMusic.color = colorMusic;
					} else {
						AudioListener.pause = false;
						colorMusic.a = 1f;
						optionMusic.color = colorMusic;
					}
				}
				
				if(Syrinex.Raycast.IsScreenPosOverObj("OptionExit", Syrinex.Input.GetJoystick("mousePos"), false)) {
					Time.timeScale = 1.0f;
					Syrinex.Threads.KillAllThreads();
					Application.LoadLevel("Start");
				}
			}
		}

		// close if esc is pressed and the mouse is not over the menu icon
		if(state == MenuState.Open &&
			!Syrinex.Raycast.IsScreenPosOverObj("GuiColliderOpen", Syrinex.Input.GetJoystick("mousePos"), false) &&			
			escOpen == false)
		{
			// Unless escOpen is true, an open menu closes on any frame the pointer is off the icon
			// collider, so it stays open only while the pointer is over that collider.
			CloseMenu();
		}
	}

	public void OpenMenu() {
		Logic.SetLockInput(true);
		iconMenu.SetActive(false);
		state = MenuState.Open;
	}
	
	/// <summary>
	/// Unlocks input only while the cutscene top bar is not rendered, so a running cutscene keeps
	/// its input lock.
	/// </summary>
	public void CloseMenu() {
	
		windowControls.SetActive(false);
		windowControlsGamepad.SetActive(false);
	
		Time.timeScale = 1.0f;
		if(cutSceneTopBar.renderer.enabled == false) {
			Logic.SetLockInput(false);
		}
		state = MenuState.Closed;
	}
	
	public void ToggleMenu() {

		if(state == MenuState.Open) {
			escOpen = false;
			CloseMenu();
		}
		
		else {
			escOpen = true;
			OpenMenu();
		}

	}
	
	public void SetState(MenuState state) {
		this.state = state;
	}

	public float GetBackgroundAlpha() {
		return backgroundOverlay.renderer.material.color.a;
	}

	public void SetBackgroundAlpha(float value) {
		// Color is a struct, so the material color is copied, changed and assigned back; assigning
		// .a on the property directly would not compile.
		_overlayColor = backgroundOverlay.renderer.material.color;
		_overlayColor.a = value;
		backgroundOverlay.renderer.material.color = _overlayColor;
	}
	
	/// <summary>
	/// Moves the current alpha toward the target, clamps it to 0..1 and rounds it to four
	/// decimals, fine enough for a 1% step to reach 0.494 and 0.006. Example: current 0.2, target
	/// 0.5, factor 0.01 gives 0.203.
	/// </summary>
	public float ConvertAlpha(float targetAlpha) {
		
		_overlayAlpha = Mathf.Lerp(GetBackgroundAlpha (), targetAlpha, windowLerp * Time.fixedDeltaTime);
		_overlayAlpha = Mathf.Clamp(_overlayAlpha, 0, 1);
		_overlayAlpha = (float)System.Math.Round (_overlayAlpha, 4);
		
		return _overlayAlpha;	
	}
}
