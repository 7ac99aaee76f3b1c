/*
 * Drives the violin's music radius: this object's local scale is the radius, its renderer shows it
 * and its trigger finds liftable objects. Update only turns input into flags. FixedUpdate, while
 * Player1 is active, consumes them to resize the radius in 0.5 steps, drain energy while playing
 * and refill it otherwise, and stop on button release or when the player is off the ground.
 * StartPlaying and StopPlaying switch modeActive, the sound and Logic's playing flag; while
 * modeActive is set, OnTriggerStay pushes enabled LiftableObjects up and holds them at their
 * maximum height.
 */
using UnityEngine;

public class ViolinEngine : MonoBehaviour {

	// this class manages the dynamic music radius size
	
	public bool lockPlay = true;
	public bool energieModus = true;
	private bool modeActive = false;
	private bool pressedModeActive = false;
	private bool resetGravity = false;
	
	private int hoverTime = 400;
	
	private float energie = 100;
	/// <summary>
	/// Cleared when energy runs out and set again only once refill reaches energieLimit; Update
	/// ignores the music button while it is false. Running out also clears playButtonReleased,
	/// which only the musicUp path sets again, so the button must be released too.
	/// </summary>
	private bool enoughEnergie = true;
	public float energieRefillSpeed = 2;
	public float energieLimit = 20;
	private float startZSize;
	
	// energy bar gui
	private Transform energieBar;
	public Renderer energieRenderer;
	private bool energieRendererWait;
	private Animator energieAnimation;
	
	// instrument input
	private bool playButtonReleased = true;
	private bool buttonMusic = false;
	private bool buttonMusicUp = false;
	private bool buttonMusicVolUp = false;
	private bool buttonMusicVolDown = false;
	private Player1 player1;
	public EventStreetLift street;
	public AudioSource soundStopVioline;
	public AudioSource[]  soundVioline;
	private int actualViolinSound = 0;
	
	void Start () {
		
		energieBar = Logic.GetGUIEngine().GetEnergyBar();
		energieAnimation = energieBar.GetComponent<Animator>();
		
		collider.enabled = true;
		
		startZSize = energieBar.localScale.z;
		
		player1 = Logic.GetPlayer1();
		
		SetLockPlay(lockPlay);
		
		actualViolinSound = Random.Range(0, soundVioline.Length);
	}
	
	void Update () {
		
		// music activation inputs
		if(Syrinex.Input.GetButton("music") && lockPlay != true && enoughEnergie && playButtonReleased) {
			// Input is latched into flags that FixedUpdate consumes and clears, so a press seen in
			// a frame between physics steps is not lost.
			buttonMusic = true;
			
			if(!Logic.GetCameraEngine().IsCameraAnimationOn()) {
				Logic.GetCameraEngine().SetFov(85.0f, 1.0f);
			}
			
			if((Syrinex.Input.GetAxis("musicRadius") > 0 || 
				Syrinex.Input.GetAxis("musicRadiusRAW") > 0 ||
				Syrinex.Input.GetButton("musicRadiusPlus")) && lockPlay != true)  {
				buttonMusicVolUp = true;
			}
			
			if((Syrinex.Input.GetAxis("musicRadius") < 0 ||
				Syrinex.Input.GetAxis("musicRadiusRAW") < 0 ||
				Syrinex.Input.GetButton("musicRadiusMinus")) && lockPlay != true)  {
				buttonMusicVolDown = true;
			}
			
		} 
		// && binds tighter than ||, so being off the ground requests a stop every frame whatever
		// lockPlay or the button say.
		if(Syrinex.Input.GetButton("musicUp") && lockPlay != true || !player1.IsPlayerOnGround()) {
			buttonMusicUp = true;
			if(!Logic.GetCameraEngine().IsCameraAnimationOn()) {
				Logic.GetCameraEngine().SetFov(60.0f, 3.0f);
				
			}
		} 
		
	}
	
	void FixedUpdate()  {
		
		UpdateEnergieBar();

		if(Logic.GetActivePlayer () == PlayerName.Player1) {
			
			if(buttonMusicVolDown) {
				// Shrinks by 0.5 on each axis while y is above 4; the new y, in the 4..18.5 range,
				// is remapped onto a 0.2..1 volume for the current clip.
				if(transform.localScale.y > 4.0f) {
					transform.localScale -= new Vector3(0.5f, 0.5f, 0.5f);
					
					soundVioline[actualViolinSound].volume = Syrinex.Converter.Remap(transform.localScale.y, 4.0f, 18.5f, 0.2f, 1.0f);
				}
				buttonMusicVolDown = false;
			}
			
			if(buttonMusicVolUp) {
				if(transform.localScale.y < 18.5f) {
					transform.localScale += new Vector3(0.5f, 0.5f, 0.5f);
					
					soundVioline[actualViolinSound].volume = Syrinex.Converter.Remap(transform.localScale.y, 4.0f, 18.5f, 0.2f, 1.0f);
				}
				buttonMusicVolUp = false;
			}

			if(buttonMusic) {
					
				if(energie > 0) {
					
					if(energieModus) {
						// Drain grows with the radius: a uniform scale of 18 has magnitude about
						// 31.2, so with a 0.02 step each step costs about 1.73 * 0.2 = 0.35, and
						// full energy lasts about 289 steps.
						energie -= (GetRadiusSize() / 18.0f) * (Time.deltaTime * 10);
					}
					
					if(energie < 0) {
						energie = 0;
						enoughEnergie = false;
						playButtonReleased = false;
						StopPlaying ();
					} else {
						StartPlaying();
					}
				}
				
				buttonMusic = false;
			} else {
		
				// With the default refill speed of 2 and a 0.02 step, energy regains 0.4 per step,
				// so from empty it takes 50 steps to reach the default limit of 20.
				energie += energieRefillSpeed * (Time.deltaTime * 10);
				
				if(energie >= energieLimit) {
					enoughEnergie = true;
				}
				
				if(energie > 100) {
					energie = 100;
				}
			}
			
			if(buttonMusicUp) {
				playButtonReleased = true;
				StopPlaying();
				buttonMusicUp = false;
			}
		}
	}
	
	public void StartPlaying() {
		modeActive = true;
		Logic.SetPlayingViolin(true);
		resetGravity = false;
		renderer.enabled = true;
		
		// pressedModeActive makes StartPlaying, called every step while the button is held, start
		// a sound only once per press; each new press picks a random clip and carries the previous
		// clip's volume and pitch over.
		if(!pressedModeActive) {
			
			float volume = soundVioline[actualViolinSound].volume;
			float pitch = soundVioline[actualViolinSound].pitch;
			
			actualViolinSound = Random.Range(0, soundVioline.Length);

			soundVioline[actualViolinSound].volume = volume;
			soundVioline[actualViolinSound].pitch = pitch;
			
			if(street.HasContact()) {
				soundVioline[actualViolinSound].GetComponent<AudioEchoFilter>().enabled = true;
				soundVioline[actualViolinSound].minDistance = 1.5f;
			} else {
				soundVioline[actualViolinSound].GetComponent<AudioEchoFilter>().enabled = false;
				soundVioline[actualViolinSound].minDistance = 0.7f;
			}
			
			soundVioline[actualViolinSound].Play();
			
			// A single small upward push on the parent's rigidbody, one hundredth of reversed
			// gravity, once per press.
			transform.parent.rigidbody.AddForce(-Physics.gravity * 1.0f / 100.0f);
			
			pressedModeActive = true;
		}				
	}
	
	public void StopPlaying() {
		
		soundVioline[actualViolinSound].Stop();

		if(!soundStopVioline.isPlaying && player1.IsPlayerOnGround ()) {
			soundStopVioline.pitch = Random.Range(0.8f, 1.4f);
			soundStopVioline.Play();
		}
		
		if(energieAnimation.gameObject.activeSelf) {
			energieAnimation.SetInteger("Volume", 0);
		}
		
		transform.parent.GetComponent<Player1>().SetBlockJump(false);
		pressedModeActive = false;
		modeActive = false;
		Logic.SetPlayingViolin(false);
		
		renderer.enabled = false;
		
		Syrinex.Timer.Wait(hoverTime, () => {
			resetGravity = true;
		});
		
	}
	
	public float GetRadiusSize() {	
		return transform.localScale.magnitude;
	}
	
	public bool GetModeActive() {
		return modeActive;
	}
	
	private void UpdateEnergieBar() {
		
		// The bar's z scale is proportional to energy, e.g. 50 energy shows half of startZSize.
		float value = startZSize * (energie / 100);
		energieBar.localScale = new Vector3(energieBar.localScale.x, energieBar.localScale.y, value);
		
		if(modeActive) {
			energieRenderer.enabled = false;
			
			if(soundVioline[actualViolinSound].volume < 0.466f) {
				energieAnimation.SetInteger("Volume", 1);
			} else if(soundVioline[actualViolinSound].volume < 0.732f) {
				energieAnimation.SetInteger("Volume", 2);
			} else {
				energieAnimation.SetInteger("Volume", 3);
			}
		}
		else if(energie == 100) {
			FadeOutEnergyBar();
		}
	}
	
	private void FadeOutEnergyBar() {
		if(!energieRendererWait) {
			energieRendererWait = true;
			
			Syrinex.Timer.Wait(2000, () => {
				if(energieRenderer != null) {
					energieRenderer.enabled = false;
					energieRendererWait = false;
				}
			});
		}
	}
	
	public void SetLockPlay(bool state) {
		
		lockPlay = state;
		
		if(state == true) {
			energieBar.gameObject.SetActive(false);
		} else {
			energieBar.gameObject.SetActive(true);
			energieAnimation.SetInteger("Volume", 0);
		}
	}
	
	public bool GetLockPlay() {
		return lockPlay;
	}
	
	public bool GetResetGravity() {
		return resetGravity;
	}

	public float GetForceSpeed() {
		// Negative, so multiplied by the downward gravity it points up; a uniform scale of 14
		// gives a magnitude of about 24.2 and a factor of about -2.08.
		return -1.2f * (GetRadiusSize() / 14.0f);
	}

	public void SetEnergieModus(bool state) {
		energieModus = state;
	}
	
	void OnTriggerStay(Collider collider) {
		if(modeActive) {
			LiftableObject liftableObj = collider.GetComponent<LiftableObject>();
			
			if(liftableObj != null && liftableObj.enabled) {
				
				if(!liftableObj.ReachedMaxHeight()) {
					
					if(!collider.gameObject.rigidbody.isKinematic) {
						collider.gameObject.rigidbody.AddForce(GetForceSpeed() * Physics.gravity * Time.deltaTime * 50);
					}
					
				} else {
 
					// At maximum height the object is stopped and held by turning its gravity off.
					if(!collider.gameObject.rigidbody.isKinematic) {
						collider.gameObject.rigidbody.velocity = Vector3.zero;
						collider.gameObject.rigidbody.useGravity = false;
					}
				}
			}
		}
	}
	
	void OnTriggerExit(Collider collider) {
		
		if(modeActive && collider.GetComponent<LiftableObject>() != null &&
			collider.GetComponent<LiftableObject>().enabled && !collider.rigidbody.isKinematic) {

			collider.gameObject.rigidbody.velocity = Vector3.zero;
			collider.gameObject.rigidbody.useGravity = false;
		}
	}
}
