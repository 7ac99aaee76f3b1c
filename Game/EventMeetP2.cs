/*
 * Runs the meeting cutscene when triggered. Input is locked, player 1 is idled, and the camera's
 * automatic following is turned off so that a per-frame step can drift it beside player 1 and turn
 * it toward player2 while the field of view narrows. Chained waits then send player 2 away and
 * restore camera following and a 60 field of view. Finally player 2 is beamed to the end and
 * control is handed back.
 */
using UnityEngine;

public class EventMeetP2 : EventAbstract {

public Player2 player2;

private CameraEngine _cameraEngine;

public override void EventTriggered()
{

	_cameraEngine = Logic.GetCameraEngine();

	Logic.SetLockInput(true);

	Logic.GetPlayer1().IdlePlayer();

	Logic.GetGUIEngine().SetCutScene(true);

	_cameraEngine.SetCameraAnimation(true);

	_cameraEngine.SetAutoPosition(false);
	_cameraEngine.SetAutoRotate(false);

	Syrinex.Threads.RunInUpdate(3000.0f, "lookAtP2", () =>
		{

			Vector3 lookPoint = _cameraEngine.transform.position;
			lookPoint.y = Logic.GetPlayer1().transform.position.y + 1.5f;
			// Only y and x are replaced, so the camera keeps its own z while it eases toward a
			// point offset from player 1.
			lookPoint.x = Logic.GetPlayer1().transform.position.x - 1.5f;
			_cameraEngine.transform.position = Vector3.Slerp(_cameraEngine.transform.position,lookPoint, 1f * Time.deltaTime);

			Quaternion rot = Quaternion.LookRotation(player2.transform.position - _cameraEngine.transform.position);
			_cameraEngine.transform.rotation = Quaternion.Slerp(_cameraEngine.transform.rotation, rot, 1f * Time.deltaTime);

		}, null);

	_cameraEngine.SetFov(20f,4f);

	Syrinex.Timer.Wait (3500, () => 
	{
			
		Logic.GetPlayer2().SetWalkAway (true);

		// Nested waits add up: this block runs 4000 after the walk-away starts, which is 7500
		// after the trigger.
		Syrinex.Timer.Wait (4000,()=>
							{

						_cameraEngine.SetAutoPosition(true);
						_cameraEngine.SetAutoRotate(true);

						_cameraEngine.SetFov(60f,4f);

						Syrinex.Timer.Wait(5000, ()=>
							{
								// The camera animation flag clears 5000 after following resumes.
								_cameraEngine.SetCameraAnimation(false);
							});			
	
				Logic.GetPlayer2().BeamToEnd();

				Logic.SetLockInput (false);

				Logic.GetGUIEngine().SetCutScene(false);
				
				});
	

	});
	
}

}
