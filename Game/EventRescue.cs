/*
 * Scripts the rescue climax. On trigger, once the fog event has fired, it locks input, pins player
 * 1 to vertical movement and runs a camera sweep; a dialogue then hands play back and sets
 * eventLock. From then on FixedUpdate heals player 1, manages the scroll hints, caps the rescue
 * cube's fall speed and reacts to player 1's height. Above 80 it pulls the camera back and orbits
 * it while the violin plays. Above 125 it destroys and frees buildings, sends the fog back,
 * restores input and camera, and enables the play-again event.
 */
using UnityEngine;

public class EventRescue : EventAbstract {

/// <summary>
/// When true, the sequence can start without the fog event having fired.
/// </summary>
public bool fogAlreadyTriggerd;

public EventFogTrigger fogEvent;

public FogEngine fog;

public EventPlayAgain eventPlayAgain;

public ViolinEngine violin;

public Player1 player1;
public GameObject rescueCube;

public AudioSource soundBangCity;

public GlitchEffect effectGlitch;

public GrayscaleEffect effectGrayscale;

public GameObject liftableBuildings;

public GameObject[] destroyBuildings;

public GameObject activateAfterEvent;

private CameraEngine _cameraEngine;

/// <summary>
/// Set at the end of the height-125 sequence; it stops the camera pull-back and orbit above 80.
/// </summary>
private bool _eventFinished;

public GameObject lightMarker; 
public GameObject nextLightMarker; 

public override void EventTriggered()
{


	// The markers switch on every trigger, before the condition is checked.
	lightMarker.SetActive (false);
	nextLightMarker.SetActive (true);

	// && binds tighter than ||, so fogAlreadyTriggerd enters even when eventLock is already set;
	// otherwise the fog event must have fired and eventLock must be false.
	if(!eventLock && fogEvent.IsTriggerd() || fogAlreadyTriggerd)
	{
		_cameraEngine = Logic.GetCameraEngine();

		Logic.SetLockInput(true);
		
		Logic.GetPlayer1().IdlePlayer();
		
		Logic.GetGUIEngine().SetCutScene(true);
	
		// Freezing X, Z and rotation leaves the rigidbody free only along Y, so lifting can carry
		// player 1 straight up.
		Logic.GetPlayer1().rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

		_cameraEngine.SetCameraAnimation(true);
		_cameraEngine.SetFov(90f, 4f);

		Syrinex.Threads.RunInUpdate (1500.0f, "cameraAnimationEventRescue", () =>
			{
				// Each frame distance moves a 2*deltaTime fraction of the remaining gap toward 3,
				// closing fast at first and then slowing.
				_cameraEngine.distance = Mathf.Lerp(_cameraEngine.distance, 3f, 2f * Time.deltaTime);

				_cameraEngine.SetManuelMouseX(-0.5f);

				Vector3 lookPoint = _cameraEngine.transform.position;
				lookPoint.y = Logic.GetPlayer1().transform.position.y + 4f;

				_cameraEngine.transform.position = Vector3.Slerp(_cameraEngine.transform.position, lookPoint, 1f * Time.deltaTime);
				
				Quaternion rot = Quaternion.LookRotation(player1.transform.position - _cameraEngine.transform.position);
				_cameraEngine.transform.rotation = Quaternion.Slerp(_cameraEngine.transform.rotation, rot, 1f * Time.deltaTime);
				
			},()=>
			     {
				// This completion step stops the manual orbit and starts the dialogue.
				_cameraEngine.SetManuelMouseX(0);

				Logic.GetDialogHandler().SetDialogYDisastance(PlayerName.Player1,2.9f);

				Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
				Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("oh violin, it seems we’re doomed!");
			
						Syrinex.Timer.Wait (4000, () => 
								{
										Logic.GetGUIEngine().SetCutScene(false);

										violin.SetLockPlay(false);

										violin.SetEnergieModus(false);

										Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("let's play together a last time..");

										Logic.GetGUIEngine().SetInstructionPanel(InstructionType.Play);

										// Setting eventLock turns on the FixedUpdate logic and
										// blocks this branch from rerunning unless
										// fogAlreadyTriggerd is set.
										eventLock = true;
				
					});
			
			
		});



			  
	}
}

private void FixedUpdate()
{

		// This check reads Unity's Input rather than Syrinex.Input and runs regardless of
		// eventLock. Releasing L destroys the listed buildings and frees the liftable ones 500
		// later.
		if(Input.GetKeyUp("l"))
		{
			DestroySelectedBuildings();

			Syrinex.Timer.Wait(500, ()=>{
			SetBuildingsLiftable(true);});
		}
	
		if(eventLock)
		{
			player1.ReHeal();
			if (Logic.playingViolin)
			{
				Syrinex.Timer.DoOnce("ShowScrollPanel",()=>
				{
					// The scroll hint appears 2000 after the violin is first seen playing here.
					Syrinex.Timer.Wait(2000,()=>{
						Logic.GetGUIEngine().SetInstructionPanel(InstructionType.Scroll);
				});});
		
				// Any nonzero wheel or raw axis value, or the plus button, counts as scroll input
				// and schedules hiding the hint.
				if(Syrinex.Input.GetAxis("musicRadius") < 0 || Syrinex.Input.GetAxis("musicRadius") > 0 || Syrinex.Input.GetButton("musicRadiusPlus")
				   || (Syrinex.Input.GetAxis("musicRadiusRAW") < 0) || (Syrinex.Input.GetAxis("musicRadiusRAW") > 0))
				{

					Syrinex.Timer.DoOnce("HideScrollPanel",()=>
					{
						Syrinex.Timer.Wait(3000,()=>{
							Logic.GetGUIEngine().SetInstructionPanel(InstructionType.None);
					});});
				
				}
			}
		
			// Caps the downward speed at 30 by replacing only y: a velocity y of -45 becomes -30
			// while x and z are kept.
			if(rescueCube.rigidbody.velocity.y < -30)
				rescueCube.rigidbody.velocity = new Vector3(rescueCube.rigidbody.velocity.x, -30, rescueCube.rigidbody.velocity.z);
			
			
			if(player1.transform.position.y > 80)
			{
				Syrinex.Timer.DoOnce("EventRescueWOW", ()=>
					{
						Logic.GetDialogHandler().SetDialogYDisastance(PlayerName.Player1,3.5f);

						Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("WE ARE FLYING!");
					});
					
					if(Logic.playingViolin && _eventFinished == false)
					{
						// While the violin plays, the camera pulls back 0.05 per fixed step,
						// clamped to 20; starting from 3 it reaches 20 after 340 steps.
						float endDistance = _cameraEngine.distance + 0.05f;
						_cameraEngine.distance = Mathf.Clamp(endDistance, 0.0f, 20.0f);


					Syrinex.Timer.DoOnce("rotateOnUpEventRescue", ()=>
						{

													Syrinex.Threads.RunInUpdate (4, "rotateAroundPlayerUp", () => 
									{
										_cameraEngine.SetManuelMouseX(0.55f);

										
									}, null);
						});
					}
					else
					{
						// When the violin stops or the event is finished, the orbit input is
						// zeroed every step.
						_cameraEngine.SetManuelMouseX(0f);
					}
			}
			
			// The two height checks are independent, so above 125 the above-80 block keeps running
			// too.
			if(player1.transform.position.y > 125)
			{

						Syrinex.Timer.DoOnce("EventRescueReachedHeight", ()=>
				  {
					
					Debug.Log("EventRescue:playerReachedHeight:true");

					// Destroy, then free: 500 later the liftable buildings get gravity and
					// lifting, and 3000 after that activateAfterEvent turns on.
					DestroySelectedBuildings();

						soundBangCity.Play();
								
								Syrinex.Timer.Wait(500, ()=>
								 	{
										SetBuildingsLiftable(true);
									
											Syrinex.Timer.Wait (3000, () => 
																{

																	activateAfterEvent.SetActive(true);

																});

									});
										
							fog.SetMoveMode(false);
							Debug.Log("EventRescue: send fog back to startpos");
							
							Syrinex.Timer.Wait (1500, ()=> {
								
								fog.SetMoveBackMode(true);
								
								Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("look, the terrible fog disappears!");
							});
							
							fogEvent.metronome.SetStopMetronome(false); 
							Logic.SetLockInput(false);
							violin.SetEnergieModus(true);
							
							// Drops the X/Z lock set at the start, keeping only rotation frozen.
							Logic.GetPlayer1().rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
							
							Syrinex.Timer.Wait (1000, ()=> {
								
								_cameraEngine.SetFov(60f,1f);
								
								_cameraEngine.distance = 7f;
								
							});
							
							// After 2000 the camera animation ends, the play-again event activates
							// and _eventFinished is set; the dialog hides 2000 later still.
							Syrinex.Timer.Wait (2000, ()=> {
								
								
								Syrinex.Timer.Wait (2000, ()=> 
								 	{
										Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
								 	});
								
								_cameraEngine.SetCameraAnimation(false);
								
								eventPlayAgain.gameObject.SetActive(true);
								
								_eventFinished = true;
							});
							
							
				});
			}
			
		}
	

	}

/// <summary>
/// Switches only rigidbodies under liftableBuildings that carry a LiftableObject. True makes them
/// dynamic, with gravity and lifting on; false makes them kinematic, with both off.
/// </summary>
private void SetBuildingsLiftable(bool state)
{
	Rigidbody[] primitives = liftableBuildings.GetComponentsInChildren<Rigidbody>();
	foreach(Rigidbody primitive in primitives)
	{
		LiftableObject liftableObject = primitive.GetComponent(typeof(LiftableObject)) as LiftableObject;
		if(liftableObject != null)
		{
			if(state == true)
			{
				primitive.isKinematic = false;
				primitive.useGravity = true;
				liftableObject.enabled = true;
			}
			else
			{
				primitive.isKinematic = true;
				primitive.useGravity = false;
				liftableObject.enabled = false;
			}
		}
	}
}

private void DestroySelectedBuildings()
{

	foreach(GameObject obj in destroyBuildings)
	{
		Destroy(obj);
	}
}
}
