/*
 * Base component for scene events. When a collider whose GameObject name equals
 * Logic.GetActivePlayerString() enters, it records contact and, unless already triggered, calls
 * the virtual EventTriggered hook; exit clears contact and calls EventLeft. Subclasses override
 * the two hooks.
 */
using UnityEngine;
using Syrinex.Dialoger;

public class EventAbstract : MonoBehaviour {

	private bool triggered;
	private bool contact;
	private bool firstContact;
	
	public bool debug;
	/// <summary>
	/// With eventLock set, the first entry marks the event triggered, so later entries skip
	/// EventTriggered; an unlookAfter of zero keeps that lock, and any other value starts a timer
	/// that clears it.
	/// </summary>
	public bool eventLock;
	public int unlookAfter;

	public bool IsTriggerd() {
		return triggered;
	}

	public bool HasContact() {
		return contact;
	}
	
	public bool HadFirstContact() {
		return firstContact;
	}

	void OnTriggerEnter(Collider collider) {
		if(collider.gameObject.name == Logic.GetActivePlayerString()) {

			contact = true;
			firstContact = true;

			if(!triggered) {
	
				if(eventLock) {
					triggered = true;
					
					if(debug) {
						Debug.Log(name + " locked");
					}
					
					if(unlookAfter != 0) {
						
						Syrinex.Timer.Wait(unlookAfter, () => {
							triggered = false;
							
							if(debug) {
								Debug.Log(name + " unlock");
							}
						});
					}
				}
				
				if(debug) {
					Debug.Log(name + " triggered");
				}
				
				EventTriggered();
			}
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.gameObject.name == Logic.GetActivePlayerString()) {
			
			contact = false;
			
			EventLeft();
		}
	}
	
	public virtual void EventTriggered() {}
	public virtual void EventLeft() {}
}
