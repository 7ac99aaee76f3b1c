/*
 * Lets Player2 carry objects tagged "dragable". The trigger callbacks keep a name-keyed dictionary
 * of such objects in range, and Update, when Player2 is active and "take" is pressed, switches
 * between picking one up and dropping the carried one. Picking up parents the object to this
 * object's parent, disables its collider and gravity, makes it kinematic and lifts it one unit;
 * dropping reverses that. pickedObject holds the carried object's name and is empty when nothing
 * is carried.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class PickupEngine : MonoBehaviour {

	private Dictionary<string, GameObject> dragableObjects = new Dictionary<string, GameObject>();
	private string pickedObject = string.Empty;

	void Start () {
	
	}
	
	void Update () {
	
		if(Logic.GetActivePlayer () == PlayerName.Player2 &&
			Syrinex.Input.GetButton("take")) {

			if(pickedObject == string.Empty) {
			
				if(dragableObjects.Count > 0) {
	
					string foundObject = null;
					// Takes the first key the dictionary enumerates; Dictionary promises no
					// particular order, so with several objects in range, insertion order does not
					// decide which one is taken.
					foreach(string key in dragableObjects.Keys) {
						foundObject = key;
						break;
					}
				
					// bind object to player transform
					GameObject.Find(foundObject).transform.parent = transform.parent;
					GameObject.Find(foundObject).collider.enabled = false;
					GameObject.Find(foundObject).rigidbody.useGravity = false;
					GameObject.Find(foundObject).rigidbody.isKinematic = true;
					GameObject.Find(foundObject).rigidbody.transform.localPosition = GameObject.Find(foundObject).rigidbody.transform.localPosition + Vector3.up;
				
					pickedObject = foundObject;
				
					Debug.Log("take: " + foundObject);
				} else {
					Debug.Log("take: no object reachable");
				}
			
			}
			else {
				GameObject.Find(pickedObject).transform.parent = null;
				GameObject.Find(pickedObject).collider.enabled = true;
				GameObject.Find(pickedObject).rigidbody.useGravity = true;
				GameObject.Find(pickedObject).rigidbody.isKinematic = false;
				
				pickedObject = string.Empty;
				
				Debug.Log("release object");
			}

		}
		
	}

	void OnTriggerEnter(Collider collider) {

		if(collider.gameObject.tag == "dragable" &&
			!dragableObjects.ContainsKey(collider.gameObject.name)) {
			
			dragableObjects.Add(collider.gameObject.name, collider.gameObject);
			Debug.Log("found object");
		}
	}
	
	void OnTriggerExit(Collider collider) {

		if(collider.gameObject.tag == "dragable") {
			dragableObjects.Remove(collider.gameObject.name);
		
			// Clears the carried reference only when the carried object itself left, so the next
			// "take" picks up instead of releasing.
			if(collider.gameObject.name == pickedObject)
				pickedObject = string.Empty;
			Debug.Log("left object");
		}
	}
}
