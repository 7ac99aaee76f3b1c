using UnityEngine;

/// <summary>
/// Menu entries: controls, music and exit.
/// </summary>
public enum MenuElements
{
	Controls,
	Music,
	Exit
};
