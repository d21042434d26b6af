// Stand-in for the Appodeal ad plugin (an ad service, not rebuilt). A rewarded video counts as
// loaded while the last initialize named its type; showing it plays an empty video at once.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 1;

        static int loadedTypes;
        static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes) { loadedTypes = adTypes; }

        public static bool isLoaded(int adType) { return (loadedTypes & adType) != 0; }

        public static bool show(int adType)
        {
            if (adType != REWARDED_VIDEO || !isLoaded(adType))
                return false;
            if (rewardedVideoListener != null)
            {
                rewardedVideoListener.onRewardedVideoShown();
                rewardedVideoListener.onRewardedVideoFinished(1, "empty");
                rewardedVideoListener.onRewardedVideoClosed(true);
            }
            return true;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }
    }
}
