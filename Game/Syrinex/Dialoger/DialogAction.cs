/*
 * Runs the stored action when the object carrying this component is clicked.
 */
using UnityEngine;

namespace Syrinex.Dialoger {
	public class DialogAction : MonoBehaviour {

		System.Action action;
	
		void OnMouseDown()
		{
			action.Invoke();
		}

		public void SetAction (System.Action action) {
			this.action = action;
		}
	}
}
