/*
 * Player2 starts at startPos in the defense pose, or, when startEndPosition is set, at endPos
 * turned to 38 degrees without it. Each physics step, holding "r" keeps Defense on and releasing
 * it turns it off. Once walkAway is set, the character runs, turns and eases toward a fixed point
 * until BeamToEnd jumps it to endPos and stops the run.
 */
using UnityEngine;

public class Player2 : PlayerAbstract {

	public Vector3 startPos;
	public Vector3 endPos;
	public bool startEndPosition;

	private bool walkAway;
	private bool defenseKey;

	void Start () {
	
		base.Start();
		
		respawnPos = new Vector3(53.8f, 54.4f, 29.7f);
		
		playerAnimation.SetBool("Defense", true);
		
		if(startEndPosition) {
			playerAnimation.SetBool("Defense", false);
			transform.localEulerAngles = new Vector3(0, 38, 0);
			transform.position = endPos;
		} else {
			transform.position = startPos;
		}
	
	}
	
	void FixedUpdate() {
	
		base.FixedUpdate();
	
		if(Input.GetKey("r")) {
			playerAnimation.SetBool("Defense", true);
			defenseKey = true;
		}
		
		// The release is seen here even when it fell on a frame without a physics step.
		if(defenseKey && !Input.GetKey("r")) {
			playerAnimation.SetBool("Defense", false);
			defenseKey = false;
		}
		
		if(walkAway) {
			playerAnimation.SetBool("Running", true);
			WalkAway();
		}
	}
	
	public void SetWalkAway(bool state) {
		playerAnimation.SetBool("Defense", false);
		Syrinex.Timer.Wait(1500, () => {
			walkAway = state;
		});
	}
	
	public void WalkAway() {
		transform.Rotate(-Vector3.up * 1.0f);
		
		Vector3 newPos = new Vector3(75.68f, 54.6f, 23.3f);
		// When called from FixedUpdate, deltaTime equals the fixed step, so 0.02 moves it 0.2% of
		// the remaining distance per step.
		transform.position = Vector3.Lerp(transform.position, newPos, 0.1f * Time.deltaTime);
	}
	
	public void BeamToEnd() {
		transform.position = endPos;
		playerAnimation.SetBool("Running", false);
		walkAway = false;
	}
}
