/*
 * Player1 is the violin-playing character built on PlayerAbstract. With moveToStartPos set, Start
 * places it at a fixed spot, hides the violin and runs an intro through chained timers: InitDialog
 * locks input and shows the cutscene, shows a line after 3000, hides it after 4000 more, then
 * after 1000 calls InitCamera. InitCamera turns the camera for 1500, shows a second line, unlocks
 * input, ends the cutscene and briefly shows the walk instruction. Otherwise Start just unlocks
 * input.
 */
using UnityEngine;
using Syrinex.Dialoger;

public class Player1 : PlayerAbstract {

	private Dialog dialog;
	public bool moveToStartPos;
	public Transform violin;
	public AudioSource dialogTalk;
	public ParticleSystem walkParticles;

	void Start () {
		
		base.Start();
		
		// overwrite the starting position on the first level if 'moveToStartPos' is set
		if(moveToStartPos) {			
			transform.position = new Vector3(74.12654f, 37.05477f, -15.69255f);
			
			Logic.GetCameraEngine().distance = 7.2f;
			InitDialog();
			
			SetViolin(false);
		} else {
			Logic.SetLockInput(false);
		}
		
		respawnPos = new Vector3(50.60872f, 55.12621f, 35.15024f);
				
		SetActive(true);
	}
	
	void Update () {
	
		base.Update();
	
		// Mirrors the shared violin flag into the animator each frame.
		if(Logic.playingViolin) {
			playerAnimation.SetBool("Playing", true);			
		} else {
			playerAnimation.SetBool("Playing", false);
		}
	}
	
	private void InitCamera() {
				
		Syrinex.Threads.RunInUpdate(1500, "rotateCameraStart", delegate() {
			Logic.GetCameraEngine().SetManuelMouseX(0.5f);
		}, delegate() {
			Logic.GetCameraEngine().SetManuelMouseX(0);
			
			Syrinex.Timer.Wait(1000, () => {
				dialog.SetVisible(true);
				dialog.Text("violin, where have I lost you?");
			
				Syrinex.Timer.Wait(4000, () => {
					dialog.SetVisible(false);
				});
			});
 
			Logic.SetLockInput(false);
			Logic.GetGUIEngine().SetCutScene(false);
			
			Syrinex.Timer.Wait(1000, () => {
				Logic.GetGUIEngine().SetInstructionPanel(InstructionType.Walk);
				
				Syrinex.Timer.Wait(6500, () => {
					Logic.GetGUIEngine().SetInstructionPanel(InstructionType.None);
				});
			});

		});
	}
	
	private void InitDialog() {
		
		dialog = Logic.GetDialogOfPlayer(PlayerName.Player1);
		
		Logic.SetLockInput(true);
		Logic.GetGUIEngine().SetCutScene(true);

		Syrinex.Timer.Wait(3000, () => {
			
			dialog.SetVisible(true);
			dialog.Text("how did I end up here?");
		
			Syrinex.Timer.Wait(4000, () => {
				dialog.SetVisible(false);
				
				Syrinex.Timer.Wait(1000, () => {
					InitCamera();
				});
			});
			
		});
	}
	
	public void SetViolin(bool state) {
		violin.renderer.enabled = state;
	}
	
	public ViolinEngine GetViolin() {
		return violin.GetComponent<ViolinEngine>();
	}
	
	public void Talk(bool reverse = false, float enterTime = 1) {
		if(!dialogTalk.isPlaying) {
			
			// Reverse playback starts at the last sample with a negative pitch; forward playback
			// gets its pitch back and starts at enterTime, in seconds.
			if(reverse) {
				dialogTalk.timeSamples = dialogTalk.clip.samples-1;
				dialogTalk.pitch = -1.05f;
			} else {
				dialogTalk.pitch = 1f;
				dialogTalk.time = enterTime;
			}
			dialogTalk.Play();
		}
	}
	
	public void OnFogContact() {
		// Each fog contact costs 0.075 health; starting from 1, the fourteenth call reaches about
		// -0.05 and triggers Respawn.
		health -= 0.075f;
	
		if(health <= 0) {
			Respawn();
		}
	}

	public void ReHeal() {
		// Adds 1, clamps to 0..100 and rounds to one decimal, so 99.6 becomes 100.
		health = 
			(float)System.Math.Round(Mathf.Clamp(health+1, 0, 100), 1);
	}
}
