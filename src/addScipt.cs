using UnityEngine;
using GoogleMobileAds.Api;


public class addScipt : MonoBehaviour
{
    private const string adUnitId = "ca-app-pub-0000000000000000/0000000000";
    private BannerView bannerView;

    public void StartClick()
    {
    }

    private void Start()
    {
        // The banner is created unless the stored "NoAds" flag is 111, the value the menu writes
        // after ad removal is bought.
        if (PlayerPrefs.GetInt("NoAds") != 111)
        {
            bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }
    }

    private void OnDestroy()
    {
        bannerView?.Destroy();
    }
}
