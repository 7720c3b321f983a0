// Stand-in for the ad service (not its code): the ads are not rebuilt, so ShowAds shows nothing, and no reward video plays, so it reports as not finished unless a test sets rewardVideoFinished.
public class AdsManager : SingletonMono<AdsManager>
{
    public bool rewardVideoFinished;

    public void ShowAds()
    {
    }

    public void ShowRewardVideo(System.Action<bool> onFinished)
    {
        onFinished(rewardVideoFinished);
    }
}
