using System;

namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Delegate for non skippable video ad. If you want to handle non skippable video ad events, your class must implement this.
    /// </summary>
    public interface INonSkippableVideoAdListener
    {
        /// <summary>
        /// Raises when non skippable video was successfully loaded.
        /// </summary>
        void onNonSkippableVideoLoaded();

        /// <summary>
        /// Raises when non skippable video failed to load.
        /// </summary>
        void onNonSkippableVideoFailedToLoad();

        /// <summary>
        /// Raises when non skippable video was shown.
        /// </summary>
        void onNonSkippableVideoShown();

        /// <summary>
        /// Raises when non skippable video was finished.
        /// </summary>
        void onNonSkippableVideoFinished();

        /// <summary>
        /// Raises when non skippable video was  closed.
        /// </summary>
        /// <param name="finished">If set to <c>true</c> then non skippable video was finished.</param>
        void onNonSkippableVideoClosed(bool finished);
    }
}
