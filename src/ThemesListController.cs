/*
 * Drives the theme list UI. Selecting a toggle makes it activeItem and locks it, and it enables
 * the preview and buy/set buttons unless that theme is the saved active one. Buying or setting
 * runs once the screen is hidden, and previews swap themes through ThemesController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemesListController : MonoBehaviour 
{
	public const string BUY = "BUY", SET="SET";

	public static ThemesListController instance;

	void Awake(){
		instance = this;
	}

	[SerializeField] Toggle[] items;
	[SerializeField] Button previewBtn, buySetBtn;

	/// <summary>
	/// An activeItem of -1 means nothing is selected.
	/// </summary>
	int activeItem = -1, lastTheme;
	bool themeIsBought, startPreview;

	void Start ()
	{
		UI.Instance.EventOnThemesButton += OnOpenList;
		UI.Instance.EventOnCloseThemeMenu += ResetPressedItem;
		OnOpenList ();
	}

	void OnOpenList ()
	{
		activeItem = -1;
		previewBtn.interactable = false;
		buySetBtn.interactable = false;
	}

	void ResetPressedItem(){
		if (activeItem != -1) {
			items [activeItem].isOn = false;
			items [activeItem].interactable = true;
		}
	}

	void OnBuySetThemeScreenInvisible ()
	{
		ThemesController.instance.SetTheme (activeItem);
		UpdateButtons (activeItem, 0);
	}

	public void SetActive(int theme)
	{
		// Only a toggle turning on selects a theme; the call for a toggle turning off is ignored.
		if (!items [theme].isOn) {
			return;
		}
		int price = ThemesController.instance.GetThemePrice (theme);
		UpdateButtons (theme, price);
		// Releases the previously selected toggle before this one becomes activeItem and is
		// locked.
		ResetPressedItem ();
		items [theme].interactable = false;
		activeItem = theme;
	}

	public void UpdateButtons(int theme, int price){
		themeIsBought = ThemesController.ThemeIsBought(theme);
		// Compared with the saved index, default 2 as in ThemesController, to tell whether the
		// selected theme is already active.
		bool themeIsActive = theme == PlayerPrefs.GetInt(ThemesController.ACTIVE_THEME,2);
		previewBtn.interactable = !themeIsActive;
		buySetBtn.interactable = !themeIsActive;
	}

	public void OnBuySetButton(){
		UI.Instance.ResetScreen(OnBuySetThemeScreenInvisible);
	}

	public void OnPreviewTheme(bool startPreview){
		if (startPreview) {
			ThemesController.instance.ChangeTheme (activeItem);
		} else {
			ThemesController.instance.RecoverTheme ();
		}
	}
}
