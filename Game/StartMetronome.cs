/*
 * Runs the title screen. After a 1500 delay the camera starts a fade to a transparent colour; a
 * click on MetronomePendel or a pad confirm starts the pendulum, and a click on OptionExit quits.
 * Starting disables the click collider and hides the play option, swings the pendulum and fades
 * out the intro sound. It then fades to black and spells a line word by word before loading
 * LevelDesign.
 */
using UnityEngine;
using Syrinex;
using InControl;

public class StartMetronome : MonoBehaviour{
    public GameObject optionPlay;
    public BoxCollider clickCollider;
    public AudioSource soundStartMetronome;
    public AudioSource soundIntro;
    public float rotateAngle = 90;
    public float rotationSpeed = 10;
    public iTween.EaseType easyType = iTween.EaseType.linear;
    private GUIEngine _guiEngine;

    private void Start() {
        Syrinex.Timer.Wait(1500, () => {
            Camera.main.GetComponentInChildren<CameraFade>().StartFade(new Color(0, 0, 0, 0), 5f);
        });
        _guiEngine = Logic.GetGUIEngine();
    }
    private void Update() {
        if (Syrinex.Input.GetButton("leftMouseButtonDown")) {
            if (Syrinex.Raycast.IsScreenPosOverObj("MetronomePendel", Syrinex.Input.GetJoystick("mousePos"))) {
                StartMetronom();
            }
            if (Syrinex.Raycast.IsScreenPosOverObj("OptionExit", Syrinex.Input.GetJoystick("mousePos"))) {
                Application.Quit();
            }
        }
        // Like the click, pad input starts the metronome only while the click collider is on.
        if (clickCollider.enabled && (InputManager.ActiveDevice.Action1.WasPressed || InputManager.ActiveDevice.MenuWasPressed)) {
            StartMetronom();
        }

    }
    private void StartMetronom() {
        clickCollider.enabled = false;
        optionPlay.gameObject.SetActive(false);
        // Half the angle takes the pendulum from rest to one side, 45 for an angle of 90;
        // LoopMetronom then ping-pongs across the full angle, between +45 and -45. The oncomplete
        // name is sent as a message, so it must match the method name.
        iTween.RotateAdd(gameObject, iTween.Hash("x", rotateAngle/2f, "time", rotationSpeed, "easetype", easyType, "oncomplete", "LoopMetronom"));
        soundStartMetronome.Play();
        Syrinex.Audio.FadeOut(soundIntro, 3f, 2f);
      
    }
    private void LoopMetronom() {
        iTween.RotateAdd(gameObject, iTween.Hash("x", -rotateAngle, "time", rotationSpeed, "looptype", "pingpong", "easetype", easyType));
        Syrinex.Timer.Wait(1000, () => {
            TranslateToLevel();
        });      
    }
    private void TranslateToLevel() {
        // Counted from here, please shows at 5200, bring at 6200, back at 7400, the at 8950 and
        // music at 11350, and the scene loads at 13000.
        Camera.main.GetComponentInChildren<CameraFade>().StartFade(Color.black, 6f);
        _guiEngine.SetShowCenterTextColor(Color.white);

        Syrinex.Timer.Wait(5200, () => {
            _guiEngine.SetShowCenterText(true);
            _guiEngine.SetCenterText("please");
            Syrinex.Timer.Wait(1000, () => {
                _guiEngine.SetCenterText("bring");
                Syrinex.Timer.Wait(1200, () => {
                    _guiEngine.SetCenterText("back");
                    Syrinex.Timer.Wait(1550, () => {
                        _guiEngine.SetCenterText("the");
                        Syrinex.Timer.Wait(2400, () => {
                            _guiEngine.SetCenterText("music");
                        });
                    });
                });
            });
        });
        
        Syrinex.Timer.Wait(13000, () => {
            _guiEngine.SetShowCenterText(false);
            Application.LoadLevel("LevelDesign");
        });
    }
}
