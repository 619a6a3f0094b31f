// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no network and no ad is fetched. The banner
// only knows whether it is shown; an interstitial is loaded at once and prints that it shows.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class BannerView
    {
        // The one banner slot on the screen.
        public static bool Shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Shown = true;
        }

        public void Show()
        {
            Shown = true;
        }

        public void Hide()
        {
            Shown = false;
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            // Loaded at once here; the SDK loads over the network and reports it later.
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Console.WriteLine("interstitial ad shows");
            loaded = false;
        }
    }
}
