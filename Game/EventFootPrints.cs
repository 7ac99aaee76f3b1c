/*
 * Plays the footprints cutscene and then teaches the camera control. Input is locked during a
 * dialog and released at 7000 after the trigger, and at 9000 a camera instruction panel appears
 * for up to 6000. While the panel is up, Update counts mouse button releases and hides the panel
 * 1000 after the second one.
 */
using UnityEngine;
using Syrinex;

public class EventFootPrints : EventAbstract {
    private bool checkMouseButtons;
    /// <summary>
    /// Nothing in this file resets the counter, so releases counted here stay counted after the
    /// window closes.
    /// </summary>
    private int cameraCounter;
    public GameObject lightMarker;
    public GameObject nextLightMarker;

    public override void EventTriggered() {
        lightMarker.SetActive(false);
        Logic.SetLockInput(true);
        Logic.GetPlayer1().IdlePlayer();
        Logic.GetGUIEngine().SetCutScene(true);
        
      
        Syrinex.Timer.Wait(1500, () =>
        {
            Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
            Logic.GetDialogOfPlayer(PlayerName.Player1).Text("why did you leave me? where are you?");
        });
        Syrinex.Timer.Wait(5000, () =>
        {
            nextLightMarker.SetActive(true);
            Logic.GetDialogOfPlayer(PlayerName.Player1).Text("foot prints..");
            Syrinex.Timer.Wait(2000, () =>
            {
                Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
                Logic.SetLockInput(false);
                Logic.GetGUIEngine().SetCutScene(false);
                Syrinex.Timer.Wait(2000, () =>
                {
                    Logic.GetGUIEngine().SetInstructionPanel(InstructionType.Camera);
                    // This opens the counting window that Update reads; both the timer below and
                    // the early hide in Update close it again.
                    checkMouseButtons = true;
                    Syrinex.Timer.Wait(6000, () =>
                    {
                        Logic.GetGUIEngine().SetInstructionPanel(InstructionType.None);
                        checkMouseButtons = false;
                    });
                });
            });
        });
       
    }
    private void Update() {
        if (IsTriggerd() && checkMouseButtons) {
            // Two counted releases are needed: at 0 and 1 the counting goes on, and at 2 the hide
            // starts.
            if (cameraCounter > 1) {
                Syrinex.Timer.DoOnce("HideCameraPanel", () =>
                {
                    Syrinex.Timer.Wait(1000, () =>
                    {
                        Logic.GetGUIEngine().SetInstructionPanel(InstructionType.None);
                        checkMouseButtons = false;
                    });
                });
               
            }else{
                if (checkMouseButtons) {
                    // A frame in which both buttons are released adds one, not two.
                    if (Syrinex.Input.GetButton("leftMouseButtonUp") || Syrinex.Input.GetButton("rightMouseButtonUp")) {
                        cameraCounter++;
                    }
                }
            }
        }
    }
}
