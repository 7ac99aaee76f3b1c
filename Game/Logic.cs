/*
 * Static hub for global game state and lookups. It holds the active player, input lock and
 * violin-playing flags, and performs one-time setup of frame rate, gravity, threads and the named
 * Syrinex input bindings. On each call it finds players, violin, dialogs, camera and GUI by name
 * or type. Init guards itself with initDone so later scene loads keep the bindings. Check is
 * polled each physics step from Init's FixedUpdate to handle player switching and screenshots, and
 * SwitchPlayer toggles activity between the two players and retargets the camera.
 */
using UnityEngine;
using Syrinex;
using Syrinex.Dialoger;
using System;
using InControl;


public static class Logic
{
    /// <summary>
    /// Object names used by GameObject.Find below; renaming those scene objects breaks the lookups.
    /// </summary>
    public static string levelName = string.Empty;
    public static string player1 = "Player1";
    public static string player2 = "Player2";
    public static string environment = "environment";

    public static string dialog = "Dialoger";

    public static bool initDone = false;

    public static PlayerName activePlayer;

    public static bool lockControls = false;

    public static bool playingViolin = false;

    public static void Init()
    {
        // Static state outlives scene loads, so this flag keeps bindings from being registered
        // twice.
        if (initDone) return;

        Application.targetFrameRate = 50;

        // vSync is turned off so the 50 frames per second target can take effect.
        QualitySettings.vSyncCount = 0;

        // Gravity of 20 downward, about twice Unity's default of 9.81.
        Physics.gravity = Vector3.down * 20;

        Logic.activePlayer = PlayerName.Player1;

        Threads.Init();

        // Each binding is a lambda read through InputManager.ActiveDevice, so it follows whichever
        // device is active at read time.
        Syrinex.Input.AddAxis("Horizontal", () => InputManager.ActiveDevice.LeftStickX);
        Syrinex.Input.AddAxis("Vertical", () => InputManager.ActiveDevice.LeftStickY);

        Syrinex.Input.AddButton("jump", () => InputManager.ActiveDevice.Action1.WasPressed);

        Syrinex.Input.AddButton("music", () => InputManager.ActiveDevice.Action3.IsPressed);
        // musicUp reports the frame the play button is released, while music reports it being
        // held.
        Syrinex.Input.AddButton("musicUp", () => InputManager.ActiveDevice.Action3.WasReleased);

        Syrinex.Input.AddButton("musicRadiusPlus", () => InputManager.ActiveDevice.RightTrigger);
        Syrinex.Input.AddButton("musicRadiusMinus", () => InputManager.ActiveDevice.LeftTrigger);

        Syrinex.Input.AddAxis("musicRadius", () => InputManager.ActiveDevice.DPadY);
        // Mouse wheel input sits beside the DPad axis so either can change the radius.
        Syrinex.Input.AddAxis("musicRadiusRAW", () => UnityEngine.Input.GetAxis("Mouse ScrollWheel"));

        Syrinex.Input.AddButton("menu", () => InputManager.ActiveDevice.MenuWasPressed);

        Syrinex.Input.AddAxis("rightVertical", () => InputManager.ActiveDevice.RightStickY);
        Syrinex.Input.AddAxis("rightHorizontal", () => InputManager.ActiveDevice.RightStickX);

        Syrinex.Input.AddButton("rightMouseButton", () => UnityEngine.Input.GetMouseButton(1));
        Syrinex.Input.AddButton("rightMouseButtonUp", () => UnityEngine.Input.GetMouseButtonUp(1));

        Syrinex.Input.AddButton("leftMouseButton", () => UnityEngine.Input.GetMouseButton(0));
        Syrinex.Input.AddButton("leftMouseButtonDown", () => UnityEngine.Input.GetMouseButtonDown(0));
        Syrinex.Input.AddButton("leftMouseButtonUp", () => UnityEngine.Input.GetMouseButtonUp(0));

        Syrinex.Input.AddJoystick("mousePos", () => (Vector2)UnityEngine.Input.mousePosition);
        Syrinex.Input.AddAxis("mouseX", () => UnityEngine.Input.GetAxis("Mouse X"));
        Syrinex.Input.AddAxis("mouseY", () => UnityEngine.Input.GetAxis("Mouse Y"));

        // Keyboard-only bindings with no gamepad equivalent.
        Syrinex.Input.AddButton("take", () => UnityEngine.Input.GetKeyDown("e"));

        Syrinex.Input.AddButton("switchPlayer", () => UnityEngine.Input.GetKeyDown("1"));

        Syrinex.Input.AddButton("screenshot", () => UnityEngine.Input.GetKeyDown("p"));

        initDone = true;
    }

    public static void Check()
    {
        //ChangeActivePlayer....
        if (Syrinex.Input.GetButton("switchPlayer"))
        {
            Logic.SwitchPlayer();
        }

        if (Syrinex.Input.GetButton("screenshot"))
        {
            Screenshot.Take(4);
        }
    }

    public static void SwitchPlayer()
    {
        // Defaults to 1, so any active player other than Player1 switches back to Player1.
        int change = 1;

        if (activePlayer == PlayerName.Player1)
        {
            change = 2;
        }

        switch (change)
        {
            case 1:
                Logic.activePlayer = PlayerName.Player1;
                Logic.GetPlayer1().GetComponent<PlayerAbstract>().SetActive(true);
                Logic.GetPlayer2().GetComponent<PlayerAbstract>().SetActive(false);
                Logic.GetPlayer1().GetComponentInChildren<ViolinEngine>().StopPlaying();

                // Must follow the activePlayer update, since the camera target is found by the new
                // active player's name.
                Camera.main.GetComponent<CameraEngine>().SwitchPlayer(GameObject.Find(Logic.GetActivePlayerString()).transform);

                break;
            case 2:
                Logic.activePlayer = PlayerName.Player2;
                Logic.GetPlayer1().GetComponent<PlayerAbstract>().SetActive(false);
                Logic.GetPlayer2().GetComponent<PlayerAbstract>().SetActive(true);

                Camera.main.GetComponent<CameraEngine>().SwitchPlayer(GameObject.Find(Logic.GetActivePlayerString()).transform);
                break;
            default:
                break;
        }
    }

    public static PlayerName GetActivePlayer()
    {
        return Logic.activePlayer;
    }

    public static string GetActivePlayerString()
    {
        if (Logic.activePlayer == PlayerName.Player1)
        {
            return Logic.player1;
        }
        else if (Logic.activePlayer == PlayerName.Player2)
        {
            return Logic.player2;
        }

        // Null for any PlayerName other than the two players.
        return null;
    }

    public static void SetLockInput(bool state)
    {
        lockControls = state;
    }
    public static void SetLockPlay(bool state)
    {
        // FindObjectOfType returns the first ViolinEngine it finds, or null if none exists.
        GetViolinEngine().SetLockPlay(state);
    }

    
    public static Dialog GetDialogOfPlayer(PlayerName player)
    {
        return GameObject.Find(Logic.dialog).GetComponent<DialogHandler>().GetDialog(player);
    }

    public static DialogHandler GetDialogHandler()
    {
        return GameObject.Find(Logic.dialog).GetComponent<DialogHandler>();
    }

    public static Player1 GetPlayer1()
    {
        // GameObject.Find only finds active objects and runs a fresh search on each call.
        return GameObject.Find(Logic.player1).GetComponent<Player1>();
    }
    public static Player2 GetPlayer2()
    {
        return GameObject.Find(Logic.player2).GetComponent<Player2>();
    }
    public static ViolinEngine GetViolinEngine()
    {
        return UnityEngine.Object.FindObjectOfType<ViolinEngine>();
    }

    public static void SetThirdPersonCamera(bool state)
    {
        if (!state)
        {
            Logic.GetCameraEngine().target = null;
        }
        else
        {
            if (Logic.GetActivePlayer() == PlayerName.Player1)
            {
                Logic.GetCameraEngine().target = Logic.GetPlayer1().transform;
            }
            else
            {
                Logic.GetCameraEngine().target = Logic.GetPlayer2().transform;
            }
        }
        // The camera is reparented under environment whether the third-person target is set or
        // cleared.
        Camera.main.transform.parent = GameObject.Find(Logic.environment).transform;
    }

    public static void SetCameraPos(Vector3 pos, Vector3 rot)
    {
        Camera.main.transform.localPosition = pos;
        Camera.main.transform.eulerAngles = rot;
    }

    public static void AttachCameraTo(Transform target)
    {
        Camera.main.transform.parent = target;
    }

    public static void SetPlayingViolin(bool state)
    {
        Logic.playingViolin = state;
    }

    public static float GetViolinForce()
    {
        // Always reads Player1's violin, whichever player is active.
        return Logic.GetPlayer1().GetComponentInChildren<ViolinEngine>().GetForceSpeed();
    }

    public static CameraEngine GetCameraEngine()
    {
        return Camera.main.GetComponent<CameraEngine>();
    }

    public static GUIEngine GetGUIEngine()
    {
        return Camera.main.GetComponentInChildren<GUIEngine>();
    }

    public static bool IsControllerAttached()
    {
        // A single device counts as no controller.
        if (InputManager.Devices.Count > 1)
        {
            return true;
        }
        return false;
    }
}
