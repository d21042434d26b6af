using System;

namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Delegate for gaining permissions. If you want to handle gaining required permissions <c>App.GetPermissions()</c>, your class must implement this.
    /// </summary>
    public interface IPermissionGrantedListener
    {
        /// <summary>
        /// Raises that <c>App.getPermissions()</c> method was completed for <c>writeExternalStorage</c>.
        /// </summary>
        /// <param name="result">Value -1 (Android.Pm.Permission.Denied) if denied, 0 (Android.Pm.Permission.Granted) if granted.</param>
        void writeExternalStorageResponse(int result);

        /// <summary>
        /// Raises that <c>App.getPermissions()</c> method was completed for <c>accessCoarseLocation</c>.
        /// </summary>
        /// <param name="result">Value -1 (Android.Pm.Permission.Denied) if denied, 0 (Android.Pm.Permission.Granted) if granted.</param>
        void accessCoarseLocationResponse(int result);
    }
}
