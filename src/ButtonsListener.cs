using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Struct holding buttons together with the sound they play on click.
/// </summary>
[System.Serializable]
public struct ButtonsListener {
	public Button[] buttons;
	public AudioClip clip;
}
