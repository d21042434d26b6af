/*
 * Names the two game modes, HORIZONTAL and VERTICAL.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GameMode {
	HORIZONTAL,
	VERTICAL
}
