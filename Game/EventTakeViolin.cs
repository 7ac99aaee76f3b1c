/*
 * Plays the violin pickup cutscene when triggered. The markers swap and input locks; 1500 later
 * player 1 speaks. 2000 after that the player gets the violin while the scene's violin is hidden,
 * and 1000 later input and the GUI return.
 */
using UnityEngine;

public class EventTakeViolin : EventAbstract {

public Transform violin;

public Player1 player1;

public GameObject lightMarker; 
public GameObject nextLightMarker; 

public override void EventTriggered()
{

	lightMarker.SetActive (false);
	nextLightMarker.SetActive (true);

	Logic.SetLockInput(true);

	Logic.GetPlayer1().IdlePlayer();
	
	Logic.GetGUIEngine().SetCutScene(true);

	Syrinex.Timer.Wait (1500, () =>
		{

			Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
			Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("violin, I missed you a bit!");
		
			Syrinex.Timer.Wait(2000, ()=>
			 {

				player1.SetViolin(true);
				
				violin.renderer.enabled = false;
				
				Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
				
				Syrinex.Timer.Wait(1000, ()=>	{

					
					Logic.SetLockInput(false);
					
					Logic.GetGUIEngine().SetCutScene(false);});

						
				});

		});
	
}
}
