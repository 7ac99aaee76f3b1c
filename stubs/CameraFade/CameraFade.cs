// Stand-in for the CameraFade script (the real script is not shipped here): a full-screen overlay colour, set at once or faded.
using UnityEngine;

/// <summary>
/// On the camera: holds the overlay colour, fades it evenly to a target over game seconds, and draws
/// it over the whole screen in OnGUI while it is not fully transparent.
/// </summary>
public class CameraFade : MonoBehaviour
{
	Color overlay = new Color( 0, 0, 0, 0 );
	Color fadeFrom;
	Color fadeTo;
	float fadeTime;
	float fadeElapsed;
	bool fading;
	Texture2D texture;

	public void SetScreenOverlayColor( Color color )
	{
		overlay = color;
		fading = false;
	}

	public void StartFade( Color target, float seconds )
	{
		if (seconds <= 0)
		{
			SetScreenOverlayColor( target );
			return;
		}
		fadeFrom = overlay;
		fadeTo = target;
		fadeTime = seconds;
		fadeElapsed = 0;
		fading = true;
	}

	void Update()
	{
		if (!fading)
		{
			return;
		}
		fadeElapsed += Time.deltaTime;
		float t = Mathf.Clamp01( fadeElapsed / fadeTime );
		overlay = new Color( fadeFrom.r + (fadeTo.r - fadeFrom.r) * t,
		                     fadeFrom.g + (fadeTo.g - fadeFrom.g) * t,
		                     fadeFrom.b + (fadeTo.b - fadeFrom.b) * t,
		                     fadeFrom.a + (fadeTo.a - fadeFrom.a) * t );
		if (t >= 1)
		{
			fading = false;
		}
	}

	void OnGUI()
	{
		if (overlay.a <= 0)
		{
			return;
		}
		if (texture == null)
		{
			texture = new Texture2D( 1, 1 );
		}
		Color before = GUI.color;
		GUI.depth = -1000;
		GUI.color = overlay;
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), texture );
		GUI.color = before;
	}
}
