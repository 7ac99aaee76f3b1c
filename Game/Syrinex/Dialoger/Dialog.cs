/*
 * Builds a world-space dialog above or beside a target object and forwards text, layout, option
 * and visibility settings to the DialogInterface component on the cloned prefab. The constructor
 * nests the objects as target, then a "_Dialog" empty, then the cloned prefab with a kinematic
 * Rigidbody and trigger BoxCollider, then a window cloned from the interface's windowPrefab.
 * Content changes take effect through UpdateContent. It relays layout to the interface, optionally
 * resizes the window, rescales the prefab, fits the collider to the window and lifts the empty by
 * half the window height.
 */
using UnityEngine;

namespace Syrinex.Dialoger {
	/// <summary>
	/// Pairs a label with the callback that SetOption hands to the interface under an option
	/// number.
	/// </summary>
	public class DialogOption
	{
		public string text;
		public System.Action action;
	}
	
	public class Dialog {

		private GameObject dialogPrefab;
		
		private DialogInterface dialogInterface;
		
		private GameObject dialogWindow;
		
		private GameObject rotationEmpty;
		
		private GameObject target;
		
		private DialogPos dialogPos;

		/// <summary>
		/// World position for the prefab; zero means no position was set, and GetDialogPos then
		/// falls back to Top.
		/// </summary>
		private Vector3 relativePos = Vector3.zero;
		
		/// <summary>
		/// Zero means no scale was requested, so UpdateContent leaves the prefab's scale alone.
		/// </summary>
		private Vector3 scaleFactor = Vector3.zero;
		
		private float distance; 
		
		private bool autosize; 

		public Dialog(string name, GameObject target, GameObject dialogPrefab, float distance = 2, DialogPos dialogPos = DialogPos.Top, DialogType type = DialogType.Info) {

			this.target = target;
			this.distance = distance;
			this.dialogPos = dialogPos;
			
			// Needs target and distance assigned above, since the position is the target's
			// position plus an offset scaled by distance.
			SetDialogPos(dialogPos);
			
			rotationEmpty = new GameObject("_Dialog");
			rotationEmpty.transform.position = this.target.transform.position;
			rotationEmpty.transform.parent = this.target.transform;
			
			this.dialogPrefab = GameObject.Instantiate(dialogPrefab, GetDialogPos(), Quaternion.identity) as GameObject;
			this.dialogPrefab.AddComponent<Rigidbody>().isKinematic = true;
			this.dialogPrefab.rigidbody.useGravity = false;
			this.dialogPrefab.AddComponent<BoxCollider>().isTrigger = true;
			this.dialogPrefab.name = name;
			this.dialogPrefab.transform.parent = rotationEmpty.transform;
			
			// The prefab must carry a DialogInterface, because every forwarding method below goes
			// through it.
			dialogInterface = this.dialogPrefab.GetComponent<DialogInterface>();
			dialogInterface.type = type;
			
			dialogWindow = GameObject.Instantiate(dialogInterface.windowPrefab, GetDialogPos(), Quaternion.identity) as GameObject;
			dialogWindow.name = "DialogWin";
			
			dialogWindow.transform.parent = this.dialogPrefab.transform;
			dialogWindow.renderer.enabled = true;
		}

		private Vector3 GetDialogPos()
		{
			// Covers positions that SetDialogPos does not handle, which leave relativePos at zero.
			if(relativePos == Vector3.zero)
			{
				SetDialogPos(DialogPos.Top);
			}
			return relativePos;
		}
		
		public DialogInterface GetDialogInterface()
		{
			return dialogInterface;
		}
		
		public void SetDialogPos(DialogPos pos)
		{
			dialogPos = pos;
			if(pos == DialogPos.Top || pos == DialogPos.HoverTop)
			{
				relativePos = target.transform.position + (Vector3.up * distance);
			}
			if(pos == DialogPos.Left)
			{
				// Lifts side dialogs by the target's y scale divided by 1.2; with scale y 1.2 and
				// distance 2, Left gives an offset of (-2, 1, 0).
				float sz = target.transform.localScale.y/1.2f;
				relativePos = target.transform.position +  (Vector3.left * distance) +
						(new Vector3(0, sz, 0));
			}
			if(pos == DialogPos.Right)
			{
				float sz = target.transform.localScale.y/1.2f;
				relativePos = target.transform.position +  (Vector3.right * distance) +
						(new Vector3(0, sz, 0));
			}
			if(pos == DialogPos.RightCorner)
			{
				relativePos = target.transform.position + (Vector3.up * distance) + (Vector3.right * distance);
			}
			if(pos == DialogPos.LeftCorner)
			{
				relativePos = target.transform.position + (Vector3.up * distance) + (Vector3.left * distance);
			}
		}
				
		public void SetRotation(DialogRotation rotation)
		{
			dialogInterface.SetRotation(rotation);
		}
		
		public void SetText(string text)
		{
			dialogInterface.updateText(text);
		}
		
		/// <summary>
		/// Unlike SetText, this also reruns UpdateContent so size, collider and height follow the
		/// new text.
		/// </summary>
		public void Text(string text)
		{
			dialogInterface.updateText(text);
			UpdateContent();
		}
		
		public void SetAlign(DialogAlign align)
		{
			dialogInterface.align = align;
		}
		
		public void SetOverflow(bool state)
		{
			dialogInterface.overFlow = state;
		}
		
		public void SetPadding(float padding)
		{
			dialogInterface.padding = padding;
		}
		
		public void SetWidth(float width)
		{
			dialogInterface.width = width;
		}
		
		public void SetHeight(float height)
		{
			dialogInterface.height = height;
		}
		
		public void SetVisible(bool state)
		{
			dialogInterface.setVisible(state);
		}
		
		public void SetOptionTopPadding(float value)
		{
			dialogInterface.SetOptionTopPadding(value);
		}
		
		public void SetOptionSpacing(float value)
		{
			dialogInterface.SetOptionSpacing(value);
		}

		public void SetType(DialogType type)
		{
			dialogInterface.SetType(type);

			// Any type other than Option drops existing options, and ClearOptions also refreshes
			// the content.
			if(dialogInterface.type != DialogType.Option)
				ClearOptions();
		}
		
		public void SetOption(int number, string text, System.Action action)
		{
			DialogOption option = new DialogOption();
			option.text = text;
			option.action = action;
			dialogInterface.setOption(number, option);
		}
		
		public void UpdateDialog()
		{
			// Do not delete this function please
			// Need for user possibilities
			UpdateContent();
		}
		
		public void UpdateContent()
		{
			dialogInterface.updateContent();
			
			// After the window is resized, the interface updates its content a second time at the
			// new height.
			if(autosize)
			{
				AutoSizeDialogWin();
				dialogInterface.updateContent();
			}
			
			if(scaleFactor != Vector3.zero)
			{
				dialogPrefab.transform.localScale =  scaleFactor;
			}
			
			// Keeps the trigger collider matched to the window's scale and offset after any
			// resize.
			dialogPrefab.GetComponent<BoxCollider>().size =  dialogWindow.transform.localScale;
			dialogPrefab.GetComponent<BoxCollider>().center =  dialogWindow.transform.localPosition;

			SetRealtiveWindowHeight();
		}
		
		public void ExectueOption(int number)
		{
			dialogInterface.ExecuteOption(number);
		}
		
		public void SetAutoSize(bool state)
		{
			autosize = state;
		}
		
		private void AutoSizeDialogWin()
		{
			Vector3 sz = dialogWindow.transform.localScale;
			// With content height 1.0 and padding 0.1, the window becomes 1.0 + 0.05 + 0.2 = 1.25
			// tall.
			sz.y = dialogInterface.GetTotalContentHeight() + 0.05f + 2 * dialogInterface.padding;
			dialogWindow.transform.localScale = sz;
		}
		
		public void SetRealtiveWindowHeight()
		{
			// Places the empty, and with it the dialog, half the window height above the target,
			// so a 1.25 tall window sits 0.625 higher. Its x and z are reset to the target's.
			float dialogHalfHeight = (dialogWindow.transform.localScale.y) / 2;
			Vector3 worldPos = new Vector3(target.transform.position.x, target.transform.position.y + dialogHalfHeight, target.transform.position.z);
			rotationEmpty.transform.position = worldPos;
		}
		
		public void ScaleDialog(Vector3 value)
		{
			scaleFactor = value;
		}
		
		public void SetCameraDistance(float value)
		{
			dialogInterface.SetCameraDistance(value);
		}
		
		public void SetDistance(float distance)
		{
			this.distance = distance;
			SetDialogPos(dialogPos);
			// Recomputes the world position from the stored DialogPos, so a side or corner
			// placement keeps its direction.
			dialogPrefab.transform.position = GetDialogPos();
		}
		
		public void SetDialogAction(System.Action action)
		{
			dialogInterface.SetDialogAction(action);
		}
		
		public void ClearOptions()
		{
			dialogInterface.ClearOptions();
			UpdateContent();
		}
		
		public bool IsVisible()
		{
			// Reads the window renderer's enabled state, which the constructor turns on.
			return dialogWindow.renderer.enabled;
		}

	}
}
