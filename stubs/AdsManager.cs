// Stand-in for the ad service (not its code): the ads are not rebuilt, so ShowAds shows nothing.
public class AdsManager : SingletonMono<AdsManager>
{
    public void ShowAds()
    {
    }
}
