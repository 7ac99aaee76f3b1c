/*
 * Player movement states: idle, walking or jumping.
 */
using UnityEngine;

public enum PlayerState
{
	idle,
	walking,
	jumping
};
