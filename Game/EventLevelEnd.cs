/*
 * Stages the level ending: it locks input, idles player one, halves player two's forward speed and
 * takes the camera off automatic position and rotation. Timed steps then play the outro, turn
 * player two and send it away, raise the sun shafts, fade to white and show closing text before
 * loading Start. Counted from the trigger, the outro plays at 500, the sun shafts start at 2500,
 * the fade at 5000, the text at 7500 and the scene load at 10500.
 */
using UnityEngine;
using Syrinex;

public class EventLevelEnd : EventAbstract {
    public Player1 player1;
    public Player2 player2;
    public AudioSource soundOutro;
    private CameraEngine _cameraEngine;
    private GUIEngine _guiEngine;

    public override void EventTriggered() {
        _cameraEngine = Logic.GetCameraEngine();
        _guiEngine = Logic.GetGUIEngine();
        _guiEngine.SetCutScene(true);
        Logic.SetLockInput(true);
        player1.IdlePlayer();

        player2.speed_forward = player2.speed_forward / 2f;

        _cameraEngine.SetCameraAnimation(true);
        _cameraEngine.SetAutoPosition(false);
        _cameraEngine.SetAutoRotate(false);

        Syrinex.Threads.RunInUpdate(3000, "lookAtP2End", () =>
        {
            Vector3 pos = _cameraEngine.transform.position;
            pos.x = Logic.GetPlayer1().transform.position.x + 1;
            // Only x moves, toward player one's x plus one; each call closes a deltaTime fraction
            // of the gap, which is 2% at a deltaTime of 0.02.
            _cameraEngine.transform.position = Vector3.Slerp(_cameraEngine.transform.position, pos, 1f * Time.deltaTime);


            Quaternion rotation = Quaternion.LookRotation(player2.transform.position - _cameraEngine.transform.position);
            _cameraEngine.transform.rotation = Quaternion.Slerp(_cameraEngine.transform.rotation, rotation, 1f * Time.deltaTime);
        });
        Syrinex.Threads.RunInUpdate(1300, "p2Rotate", () =>
        {
            player2.SetWalkLeft(true);
        });
        
        Syrinex.Timer.Wait(500, () =>
        {
            soundOutro.Play();
            Syrinex.Threads.RunInUpdate(10000, "p2WalkAway", () =>
            {
                player2.SetWalkForward(true);
            });
        });
        Syrinex.Timer.Wait(2500, () =>
        {
            Logic.GetGUIEngine().SetSunShaft(true);
            Syrinex.Threads.RunInUpdate(5000, "EndSunShafts", () =>
            {
                // Each call moves the intensity toward 12 by 0.05·deltaTime of the gap: from 2
                // with a deltaTime of 0.02, that gives 2 + 10·0.001 = 2.01.
                _guiEngine.SetSunShaftIntensity(Mathf.Lerp(Logic.GetGUIEngine().GetSunSHaftIntensity(), 12, 0.05f * Time.deltaTime));
            });
            Syrinex.Timer.Wait(2500, () =>
            {
                _guiEngine.FadeOut(4, 0, FadeColor.White);
            });
            Syrinex.Timer.Wait(5000, () =>
            {
                _guiEngine.SetShowCenterText(true);
                _guiEngine.SetCenterText("to be continued");
                Syrinex.Timer.Wait(3000, () =>
                {
                    Syrinex.Threads.KillAllThreads();
                    Application.LoadLevel("Start");
                });
            });
        });
    }
}
