/*
 * Identifies which of the two players a call targets.
 */
using UnityEngine;

public enum PlayerName
{
	Player1,
	Player2
};
