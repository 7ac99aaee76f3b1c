/*
 * Shows player 1's prompt while the player is inside the trigger and hides it 3000 after they
 * leave. While triggered, it counts fixed steps in which musicUp reads down, and once the count
 * passes two it shows a second line once.
 */
using UnityEngine;

public class EventPlayAgain : EventAbstract {

private int musicPlayCount;

public override void EventTriggered()
{
	Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
	Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("violin, we should play again to get out of here!");
}

public override void EventLeft()
{
	base.EventLeft();
	Syrinex.Timer.Wait(3000, ()=>{Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);});
}

void FixedUpdate ()
{
	if(IsTriggerd())
	{
		if(Syrinex.Input.GetButton("musicUp"))
		{
			// Each FixedUpdate that sees the button held adds one, so a single long hold can pass
			// the threshold; nothing here resets the count.
			musicPlayCount++;
		}

		if(musicPlayCount > 2)
		{
			Syrinex.Timer.DoOnce("weCanLiftEverything", ()=>
				{
					Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
					Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("violin, we can lift everything, let’s make some music!");
					Syrinex.Timer.Wait(5000, ()=>{Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);});
				
				});
		}
	}
}
}
