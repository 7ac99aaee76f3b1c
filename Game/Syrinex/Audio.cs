using UnityEngine;
using System.Collections.Generic;

namespace Syrinex {
	public static class Audio
	{
		class Fade
		{
			public float volume;
			public object run;
		}

		// The last fade of each source.
		static readonly Dictionary<AudioSource, Fade> fades = new Dictionary<AudioSource, Fade>();

		/// <summary>
		/// Lowers the volume toward 0 by speed (volume per second) for that many seconds, then stops
		/// the source and gives it back its volume, so a later Play is heard. A source already
		/// fading keeps that fade. Runs on the main thread through Threads.RunInUpdate.
		/// </summary>
		public static void FadeOut(AudioSource source, float seconds, float speed)
		{
			if (source == null) return;
			Fade fade;
			if (fades.TryGetValue(source, out fade)) {
				if (Threads.IsRunning(fade.run)) return;
				// A fade dropped by Threads.KillAllThreads: its source gets its volume back first.
				source.volume = fade.volume;
			}
			fade = new Fade();
			fade.volume = source.volume;
			fades[source] = fade;

			fade.run = Threads.Start(seconds * 1000, "Syrinex.Audio.FadeOut", () => {
				if (source != null)
					source.volume = Mathf.Max(0, source.volume - speed * Time.deltaTime);
			}, () => {
				fades.Remove(source);
				if (source != null) {
					source.Stop();
					source.volume = fade.volume;
				}
			});
		}
	}
}
