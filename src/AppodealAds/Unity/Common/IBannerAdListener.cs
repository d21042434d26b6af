using System;

namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Delegate for banner. If you want to handle banner events, your class must implement this.
    /// </summary>
    public interface IBannerAdListener
    {
        /// <summary>
        /// Raises when banner was successfully loaded.
        /// <list type="number">
        ///     <item>
        ///         <description>
        /// isPrecache is false - you should show loaded banner using <c>BannerView.ShowBanner()</c>.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <description>
        /// isPrecache is true - skip this step. Do not call show banner!
        ///         </description>
        ///     </item>
        /// </list> 
        /// </summary>
        /// <param name="isPrecache">If set to <c>true</c> is precache. Do not call show banner!</param>
        void onBannerLoaded(bool isPrecache);

        /// <summary>
        /// Raises when banner failed to load.
        /// </summary>
        void onBannerFailedToLoad();

        /// <summary>
        /// Raises when banner was shown.
        /// </summary>
        void onBannerShown();

        /// <summary>
        /// Raises when banner was clicked on.
        /// </summary>
        void onBannerClicked();
    }
}
