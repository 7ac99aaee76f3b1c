/*
 * Instruction panels the GUI shows; None is set to clear them.
 */
using UnityEngine;

public enum InstructionType
{
	Walk,
	Play,
	Fog,
	Scroll,
	Camera,
	None
};
