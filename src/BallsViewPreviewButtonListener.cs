/*
 * Links the preview button's screen transitions to BallsView, starting the gameplay preview while
 * hidden and returning to the balls screen afterwards.
 */
using UnityEngine;

public class BallsViewPreviewButtonListener : PreviewButtonListener
{
    [SerializeField]
    private BallsView ballsView;

    protected override void OnScreenInvisibleBeforePreview()
    {
        ballsView.OnStartBallPreview();
    }

    protected override void OnScreenInvisibleAfterPreview()
    {
        ballsView.OnEndBallPreview();
        UI.Instance.PlayAnimation(UI.BALLS);
    }
}
