/*
 * Shows player one's dialog asking to climb up when the event triggers, and hides it when the
 * player leaves, after the base handling runs.
 */
using UnityEngine;

public class EventClimbUp : EventAbstract {

    public override void EventTriggered() {
        Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
        Logic.GetDialogOfPlayer(PlayerName.Player1).Text("we should climb up somewhere!");
    }
    public override void EventLeft() {
        base.EventLeft();
        Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
    }
}
