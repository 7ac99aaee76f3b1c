/*
 * Runs the fog cutscene: on trigger it swaps markers, locks input and play, idles the player,
 * fixes the camera and asks the metronome to stop. FixedUpdate then waits for the metronome to
 * report Stopped before it starts a timed chain of dialog, fog effects and violin sounds. Counted
 * from the stop, the first line shows at 1000 and the second at 4000, the fog starts moving at
 * 5000, input and the third-person camera return at 6000, a new line shows at 8000 and it is
 * hidden at 14500.
 */
using UnityEngine;
using Syrinex;
using Dialoger = Syrinex.Dialoger;

public class EventFogTrigger : EventAbstract
{
    public FogEngine fog;
    public Metronome metronome;
    public AudioSource soundFogViolin1;
    public AudioSource soundFogViolin2;

    /// <summary>
    /// This is set together with the first Play call, so the check for violin two can't see violin
    /// one as finished before it has started.
    /// </summary>
    private bool startedPlayingViolin1;

    public GameObject lightMarker;
    public GameObject nextLightMarker;
    public override void EventTriggered() {
        lightMarker.SetActive(false);
        nextLightMarker.SetActive(true);
        Logic.SetLockInput(true);
        // Only input is unlocked later in this chain; the play lock set here is not released
        // anywhere in this file.
        Logic.SetLockPlay(true);
        Logic.GetPlayer1().IdlePlayer();

        Vector3 camPos = new Vector3(86.60809f, 43.71089f, 55.41071f);
        Vector3 camRota = new Vector3(-22.99573f, 96.40591f, -2.181763f);

        Logic.SetThirdPersonCamera(false);
        Logic.SetCameraPos(camPos, camRota);

        Syrinex.Timer.Wait(500, () => {
            Logic.GetGUIEngine().SetCutScene(true);
            Logic.GetCameraEngine().SetFov(80f, 1f);
        });
        
        // The metronome switches to Stopped only at its next centre pass, so the rest of the scene
        // waits for that in FixedUpdate.
        metronome.SetStopMetronome(true);
       
    }
    void FixedUpdate() {
        if (IsTriggerd()) {
            // Stopped persists, so this condition holds on every later step; the chain below sits
            // inside DoOnce under the key stopMetronomeNow.
            if (metronome.GetState() == MetronomeState.Stopped) {
                Syrinex.Timer.DoOnce("stopMetronomeNow", () => {
                    metronome.metronomeSoundHard.Play();
                    Logic.GetCameraEngine().CameraShake(0.05f, 0.5f);
                    Syrinex.Timer.Wait(1000, () => {
                        Logic.GetDialogOfPlayer(PlayerName.Player1).SetDialogPos(Dialoger.DialogPos.HoverTop);
                        Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
                        Logic.GetDialogOfPlayer(PlayerName.Player1).Text("what is happening?");
                        fog.SetFogEffects(true);
                        soundFogViolin1.Play();
                        startedPlayingViolin1 = true;
                        Syrinex.Timer.Wait(3000, () =>
                        {
                            Logic.GetDialogOfPlayer(PlayerName.Player1).Text("violin, let's get away from here!");
                            Syrinex.Timer.Wait(1000, () =>
                            {
                                fog.SetMoveMode(true);
                            });
                            Syrinex.Timer.Wait(2000, () =>
                            {
                                Logic.SetLockInput(false);
                                Logic.SetThirdPersonCamera(true);
                                Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
                                Logic.GetCameraEngine().SetFov(60f, 1f);
                                Logic.GetGUIEngine().SetCutScene(false);
                               
                                Syrinex.Timer.Wait(2000, () =>
                                {
                                    Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
                                    Logic.GetDialogOfPlayer(PlayerName.Player1).Text("fog, don’t touch me!");
                                    Syrinex.Timer.Wait(6500, () =>
                                    {
                                        Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
                                    });
                                });
                            });
                        });
                    });
                });
            }
            // This is true on every step after violin one ends; the second track is wrapped in
            // DoOnce under the key startFogViolin2.
            if (startedPlayingViolin1 && !soundFogViolin1.isPlaying) {
                Syrinex.Timer.DoOnce("startFogViolin2", () =>
                {
                    soundFogViolin2.Play();
                });
            }
                
        }
    }
}
