// Stand-in for the Appodeal ad plugin: the rewarded video listener, beside the plugin's other
// listener interfaces in src/AppodealAds/Unity/Common/.
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();

        void onRewardedVideoFailedToLoad();

        void onRewardedVideoShown();

        void onRewardedVideoFinished(int amount, string name);

        void onRewardedVideoClosed(bool finished);
    }
}
