// Stand-in for Unity's camera image effects SunShafts, NoiseEffect, GlitchEffect and GrayscaleEffect (the real effects are not shipped here; nothing is drawn): components with the fields the game uses.
using UnityEngine;

/// <summary>Sun shafts on the camera; GUIEngine turns them on and raises the intensity.</summary>
public class SunShafts : MonoBehaviour
{
	public float sunShaftIntensity = 1.15f;
}

/// <summary>Film grain on the camera; FogEngine turns it on and sets the grain by health.</summary>
public class NoiseEffect : MonoBehaviour
{
	public float grainIntensityMin = 0.1f;
}

/// <summary>Glitch effect on the camera; EventRescue holds a reference.</summary>
public class GlitchEffect : MonoBehaviour
{
}

/// <summary>Grayscale effect on the camera; EventRescue holds a reference.</summary>
public class GrayscaleEffect : MonoBehaviour
{
}
