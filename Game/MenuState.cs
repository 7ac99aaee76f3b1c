using UnityEngine;

/// <summary>
/// Menu lifecycle: closed, open, or still opening.
/// </summary>
public enum MenuState
{
	Closed,
	Open,
	Opening
};
