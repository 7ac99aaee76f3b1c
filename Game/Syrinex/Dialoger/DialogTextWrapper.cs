/*
 * Wraps and places the text of one dialog TextMesh. It splits words into lines that fit the window
 * width minus padding, and it can drop lines that do not fit the height. Every measurement writes
 * a string into the TextMesh and reads its renderer bounds, which is why updateText sets the final
 * text last. The setters must be called before updateText, and the parent needs a "DialogWin"
 * child.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Syrinex.Dialoger
{
	[RequireComponent(typeof(TextMesh))]
	public class DialogTextWrapper : MonoBehaviour {
		float winPadding;
		float winWidth;
		float winHeight;
		bool overFlow;
		
		ArrayList lines;
		string wrappedText;
		
		Vector3 startPos;
		
		public void setOverFlow(bool val){
			overFlow = val;
		}
		
		
		public void setStartPos(Vector3 start){
			// The window's Z scale divided by 1.7 pushes the text toward negative local Z, so it
			// sits in front of the window.
			float pushZ = transform.parent.FindChild("DialogWin").transform.localScale.z/1.7f;
			start+= new Vector3(0,0,-pushZ);
			startPos = start;
		}
		
		public void setPadding(float padding){
			// Negative padding is clamped to zero.
			if(padding>0) winPadding=padding;
			else winPadding=0;
		}
		
		public void setWidth(float width){
			winWidth = width;
		}
		public void setHeight(float height){
			winHeight = height;
		}
		
		public void showText(bool value){
			renderer.enabled = value;
		}
		
		public void updateText(string text){
			transform.rotation = Quaternion.identity;
			addPadding(winPadding);
			
            lines = convertTextToLinesByWidth(text, winWidth, winPadding);
			wrappedText = getFormatedText(lines);
			transform.GetComponent<TextMesh>().text = wrappedText;
		}
		public string getText(){
			return transform.GetComponent<TextMesh>().text;
		}
		
		private void addPadding(float padding){
			transform.localPosition = startPos + new Vector3(padding,-padding,0);
		}
		
		/// <summary>
		/// Greedy wrapping within width minus twice the padding, so a width of 2 with padding 0.2
		/// allows 1.6. A word wider than the limit still gets a line of its own. An empty string
		/// returns no lines.
		/// </summary>
		private ArrayList convertTextToLinesByWidth (string text, float width, float padding){
			ArrayList lines = new ArrayList();
			string[] words = text.Split(" "[0]);
			string nextLine=string.Empty;
			
			if (text.Length > 0){
				int index = 0;
            	foreach (string word in words){
					if(getTextWidth(nextLine +" "+ word) < (width-padding*2)){
						if(nextLine!=string.Empty){
							nextLine = nextLine +" "+ word;
						}
						else{ 
							nextLine+=word;
						}
					}
					else{
						if(nextLine!=string.Empty){
							lines.Add(nextLine);
						}
						nextLine = word;
					}
					// The last word flushes the line still being built.
					if(index == words.Length-1){
						lines.Add(nextLine);
					}
					index++;
				}
			}
			return lines;
		}
		
		public float getTextWidth (string newText){
			transform.GetComponent<TextMesh>().text = newText;
			// Extents are half-sizes, so doubling gives the full width of the rendered text.
			return transform.renderer.bounds.extents.x*2;
		}
		
		public float getTextHeight (string text){
			// For an empty or null argument, the method trims the mesh's current text, writes it
			// back, and measures that instead.
			if(text != string.Empty && text!=null){
				transform.GetComponent<TextMesh>().text = text;
				return transform.GetComponent<TextMesh>().renderer.bounds.extents.y*2;
			} else {
                transform.GetComponent<TextMesh>().text = transform.GetComponent<TextMesh>().text.Trim();
                return transform.GetComponent<TextMesh>().renderer.bounds.extents.y * 2;
			}
		}
		
		
		private string getFormatedText(ArrayList lines){
			string text = string.Empty;
			foreach(string line in lines){
				if(!overFlow){
					// Without overflow, a line is added only while the text so far stays under the
					// window height minus both paddings and 0.2. For the first line the text is
					// empty, so the mesh's current contents are measured.
					if(getTextHeight(text) < (winHeight-winPadding * 2-0.2f)){
						text = text+line+'\n';
					} else {
						Debug.LogWarning("text overflow in obj:"+transform.parent.name);
					}
				} else {
					text = text+line+'\n';
				}
			}
			return text;
		}
		public Vector3 getTextCenter(){
			// Measuring overwrites the mesh text with wrappedText.
			return new Vector3(getTextWidth(wrappedText)/2, getTextHeight(wrappedText)/2, 0);
		}

	}
}
