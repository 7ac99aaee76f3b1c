/*
 * Lifts three street pieces with the violin and locks each one at its top. Entering shows a prompt
 * until the first piece is up. While contact holds and part 1's LiftableObject is enabled,
 * FixedUpdate pushes each piece still below its max height upward. When a piece reports max
 * height, it is fixed as kinematic and its hover sound is swapped for a top sound.
 */
using UnityEngine;

public class EventStreetLift : EventAbstract {

public GameObject streetPart1;
public GameObject streetPart2;
public GameObject streetPart3;

private bool streetPart1ReachedTop;
private bool streetPart2ReachedTop;
private bool streetPart3ReachedTop;

private bool _streetUp;

public GameObject lightMarker; 
public GameObject nextLightMarker; 

public override void EventTriggered()
{
		// The markers swap only while lightMarker is still active, so in effect on the first
		// entry.
		if (lightMarker.activeSelf) 
		{
			lightMarker.SetActive (false);
			nextLightMarker.SetActive (true);
		}
	
		if(!_streetUp)
		{
		Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(true);
		Logic.GetDialogOfPlayer(PlayerName.Player1).Text ("look at that! where did the street go?");
		}
}

public override void EventLeft()
{
	base.EventLeft();
	Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);
}

void FixedUpdate ()
{

		if(HasContact())
		{
			// Part 1's LiftableObject gates all three parts, not just the first.
			if(streetPart1.GetComponent<LiftableObject>().enabled)
			{
				if(streetPart1ReachedTop == false)
				{
					if(FixStreetOnTop(streetPart1) == true)
					{
						streetPart1ReachedTop = true;
						Logic.GetDialogOfPlayer(PlayerName.Player1).SetVisible(false);

						// Only part 1 reaching the top stops the prompt on later entries.
						_streetUp = true;
					}
					
				}
				
				if(streetPart2ReachedTop == false)
				{
					if(FixStreetOnTop(streetPart2) == true)
						streetPart2ReachedTop = true;
				}
				
				if(streetPart3ReachedTop == false)
				{
					if(FixStreetOnTop(streetPart3) == true)
						streetPart3ReachedTop = true;
				}
			
				
			}
		}
		
}

private bool FixStreetOnTop(GameObject streetPart)
{
	// The max-height check comes first, so a piece at the top is frozen rather than pushed again.
	if(streetPart.GetComponent<LiftableObject>().ReachedMaxHeight())
	{
		streetPart.transform.FindChild("soundsStreet").FindChild("Hover").audio.Stop();
		streetPart.transform.FindChild("soundsStreet").FindChild("TopSound").audio.Play();

		streetPart.rigidbody.useGravity = false;
		streetPart.rigidbody.isKinematic = true;
		return true;
	}

	if(Logic.playingViolin)
	{
		// The force is gravity scaled by the violin force, deltaTime and 50, so the push per step
		// follows frame time.
		streetPart.rigidbody.AddForce(Logic.GetViolinForce() * Physics.gravity * Time.deltaTime * 50.0f);
		// The hover sound is started only when it isn't already playing, so it isn't restarted
		// every step.
		if(streetPart.transform.FindChild("soundsStreet").FindChild("Hover").audio.isPlaying == false)
				streetPart.transform.FindChild("soundsStreet").FindChild("Hover").audio.Play();
	}

	
	return false;

}
}
