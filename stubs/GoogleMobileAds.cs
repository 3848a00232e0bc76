// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): no ad service, only the members that the
// scripts call. A banner is printed; a rewarded video loads in the background and plays at once.
using System;
using System.Threading.Tasks;

namespace GoogleMobileAds.Api
{
    public enum AdSize { Banner }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        private readonly string ad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) => ad = $"{size} ad {adUnitId} shows at the {position}";

        public void LoadAd(AdRequest request) => Console.WriteLine(ad);

        public void Destroy() => Console.WriteLine("Banner ad removed");
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        // Like the real service, the video loads off the caller's thread and calls back later.
        public void LoadAd(AdRequest request, string adUnitId) =>
            Task.Delay(100).ContinueWith(_ => OnAdLoaded?.Invoke(this, EventArgs.Empty));

        public void Show()
        {
            Console.WriteLine("The rewarded video plays");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
