/*
 * Owns the theme assets and tracks which theme is active. The active theme is loaded on first use
 * from the saved index, default 2, and switched on. ChangeTheme and RecoverTheme swap between the
 * active and previous themes for previews, while SetTheme also saves the choice and raises
 * EventOnChangeTheme.
 */
using UnityEngine;
using System;

public class ThemesController : MonoBehaviour {

	[SerializeField] GameTheme[] themes;
	public static readonly string[] THEMES_KEYS = { "THEME0", "THEME1", "THEME2" };
	public static ThemesController instance;
	public const string ACTIVE_THEME = "ActiveTheme";
	GameTheme active, lastTheme;
	public GameTheme ActiveTheme
	{ get { 
			if (active == null) { 
				// The saved int is used directly as an index into themes, so it must be in range.
				active = themes[PlayerPrefs.GetInt(ACTIVE_THEME,2)]; 
				active.Active = true;
			} return active; 
		} private set { 
			active = value; active.Active = true; 
		} }

	public event Action<GameTheme> EventOnChangeTheme ;

	void Awake ()
	{
		instance = this;
	}

	void Start(){
		if (EventOnChangeTheme != null) {
			EventOnChangeTheme.Invoke (ActiveTheme);
		}
	}

	public int GetThemePrice (int theme)
	{
		return themes [theme].Price;
	}


	public void SetTheme(int theme)
	{
		ChangeTheme (theme);
		if (EventOnChangeTheme != null) {
			EventOnChangeTheme.Invoke(ActiveTheme);
		}
		PlayerPrefs.SetInt (ACTIVE_THEME, theme);
	}


	public void ChangeTheme (int theme)
	{
		ActiveTheme.Active = false;
		// Read after deactivation, so lastTheme holds the theme that was just switched off.
		lastTheme = ActiveTheme;
		ActiveTheme = themes [theme];
		ActiveTheme.Upd ();
	}
	public void RecoverTheme ()
	{
		// Swaps the active and previous themes, so calling it twice undoes itself. It needs an
		// earlier ChangeTheme to have set lastTheme.
		GameTheme lt = ActiveTheme;
		ActiveTheme.Active = false;
		ActiveTheme = lastTheme;
		lastTheme = lt;
		ActiveTheme.Upd ();
	}

	public static bool ThemeIsBought(int theme){
		// A theme counts as bought only when its key holds 1.
		return PlayerPrefs.GetInt(THEMES_KEYS[theme],0)==1;
	}

	public static void UnlockTheme(int theme){
		PlayerPrefs.SetInt(THEMES_KEYS[theme],1);
	}
}
