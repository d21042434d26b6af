/*
 * Holds the three colours a theme applies: fog, background and ball.
 */
using UnityEngine;

public struct ThemeColors  
{
	public Color32 fog;
	public Color32 background;
	public Color32 ball;

	public ThemeColors(Color32 fog, Color32 background, Color32 ball){
		this.fog = fog;
		this.background = background;
		this.ball = ball;
	}
}
