using UnityEngine;
using Syrinex.Dialoger;

/// <summary>
/// Keeps one speech bubble over each player, made from dialogPrefab in Awake so that every Start
/// can already ask for it; the bubbles start hidden.
/// </summary>
public class DialogHandler : MonoBehaviour
{
    public GameObject dialogPrefab;

    // Height of the bubble over the player's position; at 3 its box stays above the head-height
    // rays of WallDetectionEngine (which reach up to about 2.5), so it is never taken for a wall.
    public float distance = 3f;

    Dialog dialogPlayer1;
    Dialog dialogPlayer2;

    void Awake()
    {
        this.dialogPlayer1 = this.MakeDialog(Logic.player1);
        this.dialogPlayer2 = this.MakeDialog(Logic.player2);
    }

    /// <summary>
    /// Null when no player of that name is in the scene.
    /// </summary>
    Dialog MakeDialog(string playerName)
    {
        GameObject player = GameObject.Find(playerName);
        if (player == null)
        {
            return null;
        }
        Dialog dialog = new Dialog("Dialog" + playerName, player, this.dialogPrefab, this.distance);
        dialog.SetVisible(false);
        return dialog;
    }

    public Dialog GetDialog(PlayerName player)
    {
        if (player == PlayerName.Player2)
        {
            return this.dialogPlayer2;
        }
        return this.dialogPlayer1;
    }

    /// <summary>
    /// Moves that player's bubble to the given height over it.
    /// </summary>
    public void SetDialogYDisastance(PlayerName player, float distance)
    {
        this.GetDialog(player).SetDistance(distance);
    }
}
