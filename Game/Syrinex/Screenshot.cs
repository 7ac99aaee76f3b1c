using UnityEngine;

namespace Syrinex {
	public static class Screenshot
	{
		/// <summary>Saves the screen, superSize times its size, as a PNG named by the time.</summary>
		public static void Take(int superSize)
		{
			string file = "Screenshot_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".png";
			Application.CaptureScreenshot(file, superSize);
		}
	}
}
