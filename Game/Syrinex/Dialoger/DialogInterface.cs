/*
 * Builds a 3D dialog box from prefabs: a text child and, for option dialogs, one clickable child
 * per registered option, each laid out by a DialogTextWrapper. updateContent is the entry point.
 * It first lays out the text through createText, then stacks the options below it by measuring
 * heights. Callers fill the options dictionary through setOption, and each option's action runs
 * later through ExecuteOption. Non-option dialogs run a single action through OnMouseDown.
 * LateUpdate turns the box toward the main camera once the camera is farther away than
 * cameraDistance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Syrinex.Dialoger
{
	public class DialogInterface : MonoBehaviour
	{
		
		public DialogType type; 
		public string text;
		public GameObject windowPrefab;
		public GameObject textPrefab;
		public GameObject optionPrefab;
		public DialogAlign align;
		public bool overFlow;
		public float padding;
		public float width;
		public float height;
		
		private DialogRotation rotation;
		private float cameraDistance;
		
		public Dictionary<float,DialogOption> options;
		
		
		private float optionTopPadding;
		private float optionSpacing;
		
		private GameObject textObj;
		private DialogTextWrapper dialogText;
		private Action dialogAction;
		
		/// <summary>
		/// Defaults are set here, so Awake overwrites any overFlow, padding, width or height values
		/// assigned in the Inspector.
		/// </summary>
		void Awake(){		
			overFlow = true;
			padding = 0.2f;
			width = 0;
			height = 0;
			options = new Dictionary<float,DialogOption>();
			optionTopPadding = 0.1f;
			optionSpacing = 0;
			rotation = DialogRotation.YOnly;
			cameraDistance = 3;
		}
		
		void LateUpdate(){
			if(Application.isPlaying){
				// Within cameraDistance the box keeps its last rotation.
				if((transform.position - Camera.main.transform.position).magnitude>cameraDistance){
					if(rotation == DialogRotation.LookAtCamera){
						transform.rotation = Quaternion.LookRotation (transform.position - Camera.main.transform.position);
					}
					if(rotation == DialogRotation.YOnly){
						// YOnly turns the parent rather than this object, and zeroes the
						// quaternion's x and z so that only the heading around the Y axis is kept.
						Quaternion lookRot = Quaternion.LookRotation (transform.parent.transform.position - Camera.main.transform.position);
						lookRot.x = 0;
						lookRot.z = 0;	
						transform.parent.transform.rotation = lookRot;
					}
				}
			}
		}
		public void scaleDialog(float x, float y, float z){
		}
		
		/// <summary>
		/// The text is built first, because the option layout measures the text object's height to
		/// place the first option. Without overflow, GetTotalContentHeight still builds the
		/// options, and they are removed again only if the total is taller than the window prefab's
		/// Y scale.
		/// </summary>
		public void updateContent(){
			createText();
			if(type == DialogType.Option){
				if(overFlow){
					createOptions();
				} else {
					if(GetTotalContentHeight() > windowPrefab.transform.localScale.y){
						ClearOptions();	
					}
				}
			}
		}
		/// <summary>
		/// A width of zero or less falls back to the X scale of the "DialogWin" child;
		/// getWindowHeight does the same with Y.
		/// </summary>
		private float getWindowWidth(){
			if(width <= 0){
				return transform.FindChild("DialogWin").transform.localScale.x;
			} else {
				return width;
			}
		}
		private float getWindowHeight(){
			if(height <= 0){
				return transform.FindChild("DialogWin").transform.localScale.y;
			} else {
				return height;
			}
		}
		
		/// <summary>
		/// Left alignment gives the top-left corner of DialogWin. For a scale of (2,1) and a
		/// topDiff of 0.3, that is (-1, 0.2, 0). Any other alignment value starts at x 0.
		/// </summary>
		private Vector3 getTextStartPos(float topDiff){
			float xStart = 0;
			float yStart = 0;
			if(align == DialogAlign.Left){
				xStart = -transform.FindChild("DialogWin").transform.localScale.x/2;
				yStart = transform.FindChild("DialogWin").transform.localScale.y/2;
			}
			if(align == DialogAlign.Center){
				xStart = -dialogText.getTextCenter().x;
				yStart = dialogText.getTextCenter().y;
			}
			return new Vector3(xStart,yStart-topDiff,0);
		}
		
		
		public void setVisible(bool state){
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
			foreach (Renderer component in rendererComponents) {
				component.enabled = state;
			}

		}
		
		/// <summary>
		/// An int option number becomes a float key. A duplicate number is only logged, and the
		/// first option is kept.
		/// </summary>
		public void setOption(int nr, DialogOption option){
			if(!options.ContainsKey(nr)){
				options[nr] = option;
			} else {
				Debug.LogWarning("Dialoger:"+transform.name+": option "+nr+" already exists");
			}
		}
		
		public void updateText(string text){
			this.text = text;
		}
		
		
		
		/// <summary>
		/// The text child is found by name or created, so repeated calls reuse one object. The
		/// setters must run before updateText, which reads them.
		/// </summary>
		public void createText(){
			if(transform.FindChild("DialogText") == null){
				textObj = Instantiate(textPrefab,Vector3.zero,Quaternion.identity) as GameObject;
				textObj.name = "DialogText";
				textObj.AddComponent<DialogTextWrapper>();
				textObj.transform.parent = this.transform;
			}
			else{
				textObj = transform.FindChild("DialogText").gameObject;
			}
			
			dialogText = textObj.GetComponent<DialogTextWrapper>();
			dialogText.setWidth(getWindowWidth());
			dialogText.setHeight(getWindowHeight());
			dialogText.setPadding(padding);
			dialogText.setStartPos(getTextStartPos(0));
			dialogText.setOverFlow(overFlow);
			dialogText.updateText(text);

			textObj.transform.rotation = Quaternion.identity;
		}

		/// <summary>
		/// Options are placed one below another, starting under the dialog text plus
		/// optionTopPadding. For example, a text height of 0.5, a top padding of 0.1 and two
		/// options 0.2 tall place the options at 0.6 and 0.8 down. The method returns 0.4: the
		/// options' heights plus spacing, without the top padding.
		/// </summary>
		public float createOptions(){
			float totalTopDiff = 0;
			foreach (KeyValuePair<float,DialogOption> entry in options){
				float key = entry.Key;
				string text = entry.Value.text;
				Action action = entry.Value.action;
				GameObject optionObj;
				
				// space between top and option, depends on text object
				float topDiff = dialogText.getTextHeight(string.Empty)+optionTopPadding;
				// Children are matched by the name "DialogOption"+key. A new option gets a trigger
				// collider and a kinematic, gravity-free Rigidbody, and these carry its
				// DialogAction.
				if(transform.FindChild("DialogOption"+key) == null){
					optionObj = Instantiate(optionPrefab,Vector3.zero,textObj.transform.rotation) as GameObject;
					optionObj.transform.parent = this.transform;
					optionObj.name = "DialogOption"+key;
					optionObj.AddComponent<DialogTextWrapper>();
					optionObj.AddComponent<DialogAction>().SetAction(action);
					optionObj.AddComponent<Rigidbody>();
					optionObj.rigidbody.useGravity = false;
					optionObj.rigidbody.isKinematic = true;
					BoxCollider collider = optionObj.AddComponent<BoxCollider>();
					collider.isTrigger = true;
				} else {
					optionObj = transform.FindChild("DialogOption"+key).gameObject;
				}
				
				DialogTextWrapper optionText = optionObj.GetComponent<DialogTextWrapper>();
				optionText.setWidth(getWindowWidth());
				optionText.setHeight(getWindowHeight());
				optionText.setPadding(padding);
				// add total 
				optionText.setStartPos(getTextStartPos(topDiff+totalTopDiff));
				optionText.setOverFlow(overFlow);
				optionText.updateText(text);
				
				optionObj.transform.localRotation = Quaternion.identity;
				
				totalTopDiff = totalTopDiff+optionText.getTextHeight(string.Empty)+optionSpacing;
			}
			
			return totalTopDiff;
			
		}
		
		/// <summary>
		/// Destroy only takes effect at the end of the frame. Renaming first keeps FindChild in
		/// createOptions from finding a dying child later in the same frame.
		/// </summary>
		public void ClearOptions(){
			Transform[] Children = GetComponentsInChildren<Transform>();
			foreach (Transform go in Children) {
				if(go.name.Contains("DialogOption")){
					go.gameObject.name = "_del"+go.gameObject.name;
					Destroy(go.gameObject);
				}
			}
			options.Clear();
		}
		
		public void SetOptionTopPadding(float value){
			optionTopPadding = value;
		}
		public void SetOptionSpacing(float value){
			optionSpacing = value;
		}
		public void SetRotation(DialogRotation rotation){
			this.rotation = rotation;
		}
		public void ExecuteOption(int nr){
			if(options.ContainsKey(nr)){
				options[nr].action();
			} else {
				Debug.LogWarning("Dialoger:"+transform.name+": option "+nr+" doens't exists");
			}
		}
		/// <summary>
		/// Measures the current text. For option dialogs it also calls createOptions, which creates
		/// or repositions the option objects as a side effect.
		/// </summary>
		public float GetTotalContentHeight(){
			float textHeight = 0;
			textHeight+=dialogText.getTextHeight(string.Empty);
			if(type == DialogType.Option){
				textHeight += createOptions();
			}
			
			return textHeight;
		}
		public void SetCameraDistance(float value){
			cameraDistance = value;
		}
		public void SetDialogAction(Action action){
			dialogAction = action;
		}
		public void SetType(DialogType type){
			this.type = type;
		}
		
		/// <summary>
		/// Only non-option dialogs respond to a click here; option dialogs run their actions
		/// through ExecuteOption.
		/// </summary>
		void OnMouseDown(){
			if(type != DialogType.Option && dialogAction!=null){
				dialogAction.Invoke();
			}
		}

	}
}
