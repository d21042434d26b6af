/*
 * Base for buttons that toggle a full-screen preview. A click opens a UI view whose screen-hidden
 * callback flips startPreview, hiding the UI on one call and restoring it on the next, and each
 * case runs its own subclass hook.
 */
using UnityEngine;

public abstract class PreviewButtonListener : MonoBehaviour 
{
	protected bool startPreview;
	protected virtual void OnScreenInvisible(){
		startPreview = !startPreview;
		if (startPreview) {
			UI.Instance.PlayAnimation (UI.EMPTY_SCREEN);
			UI.Instance.PlayAnimation (UI.BACKGROUND_OFF);
			OnScreenInvisibleBeforePreview();
		} else {
			UI.Instance.PlayAnimation (UI.BACKGROUND_ON);
			UI.Instance.CloseView ();
			OnScreenInvisibleAfterPreview();
		}
	}

	protected abstract void OnScreenInvisibleBeforePreview ();
	protected abstract void OnScreenInvisibleAfterPreview ();

	protected virtual void OnEscape(){
		UI.Instance.ResetScreen ();
	}

	public virtual void OnPreviewButtonClick(){
		// Clicks are ignored while the UI has input locked.
		if (!UI.Instance.InputIsLocked) {
			UI.Instance.OpenView (OnScreenInvisible, OnEscape);
		}
	}
}
