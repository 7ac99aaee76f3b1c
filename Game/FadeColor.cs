/*
 * Two colours a fade can use: black or white.
 */
using UnityEngine;

public enum FadeColor
{
	Black,
	White
};
