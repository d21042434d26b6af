/*
 * Links the preview button to the theme list: the preview starts with the selected theme and ends
 * by restoring the previous one.
 */
using UnityEngine;

public class ThemesViewPreviewButton : PreviewButtonListener
{
	protected override void OnScreenInvisibleAfterPreview ()
	{
		Debug.Log("Preview Theme");
		UI.Instance.PlayAnimation (UI.THEMES);
		ThemesListController.instance.OnPreviewTheme (startPreview);
	}

	protected override void OnScreenInvisibleBeforePreview ()
	{
		ThemesListController.instance.OnPreviewTheme(startPreview);
	}
}
