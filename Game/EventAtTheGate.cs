/*
 * Hides the marker and the arrow's renderer when the gate event fires, then keeps player one's
 * violin hint showing only while the player stays in contact, the violin is silent and the gate is
 * still closed.
 */
using UnityEngine;
using Syrinex;

public class EventAtTheGate : EventAbstract{
    public MainGateEngine mainGateEngine;

    public GameObject lightMarker;
    public GameObject arrow;

    public override void EventTriggered() {
        lightMarker.SetActive(false);
        arrow.renderer.enabled = false;
        if (!mainGateEngine.doorOpen) {
            Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
            Logic.GetDialogOfPlayer(PlayerName.Player1).Text("violin, play as loud as you can. there is something behind!");
        }
    }
    public override void EventLeft() {
        base.EventLeft();
        Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
    }
    private void FixedUpdate() {
        
        // This runs on every physics step, so the hint comes back whenever the violin stops before
        // the door opens.
        if (HasContact()) {
            if (Logic.playingViolin || mainGateEngine.doorOpen) {
                Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
            }
            else {
                Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
            }   
        }
    }
}
