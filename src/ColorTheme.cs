using UnityEngine;

/// <summary>
/// Preset that cotains all necessary data about theme.
/// </summary>
[System.Serializable]
public struct ColorTheme {

	public Color32 backgroundColor;// Background Panel color.

	public Color32 fogColor;// Enviroment Fog color

	public Color32 ballColor;// Ball color

	/// <summary>
	/// Gradient is a reference type, so copies of this struct share one gradient and an edit
	/// through any copy shows in all.
	/// </summary>
	public Gradient cubeGradient;// Track cubes gradient
}
