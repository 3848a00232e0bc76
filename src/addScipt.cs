using UnityEngine;
using GoogleMobileAds.Api;


public class addScipt : MonoBehaviour
{
    private const string banner = "ca-app-pub-0000000000000000/0000000000";
    private BannerView bannerV;

    public void StartClick()
    {
    }

    private void Start()
    {
        // The banner is only created when the stored "NoAds" flag is exactly 111, the value the
        // menu writes after ad removal is bought.
        if (PlayerPrefs.GetInt("NoAds") != 111)
        {
            bannerV = new BannerView(banner, AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerV.LoadAd(request);
        }
    }
}
