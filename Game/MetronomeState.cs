using UnityEngine;

/// <summary>
/// Metronome states: active, left, right or stopped.
/// </summary>
public enum MetronomeState
{
	Active,
	Left,
	Right,
	Stopped
};
