/*
 * Manages AdMob advertising as one persistent scene object: a bottom banner and one interstitial,
 * both reached through the static Inst reference. Start loads the banner and hides it until
 * ShowBanner is called, while callers must run RequestInter0 before ShowInter0 or
 * IsInterAds0_Available can report a loaded ad.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class Ads : MonoBehaviour
{
    private bool testMode=false;



    private string gameId;
    private string admobAdsId0;
    private string admobAdsId1;
    private string admobBannerAdsId;

    private string androidAdmobId0 = "YOUR_ADMOB_INTERSTITIAL_ID";
    private string androidBannerAds= "YOUR_ADMOB_BANNER_ID";

    private string iosAdmobId = string.Empty;
    private string iosBannerAds = string.Empty;

    private InterstitialAd interstitial0;
    private InterstitialAd interstitial1;
    private BannerView bannerView;

    public static Ads Inst;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys any later copy, so Inst always
    /// points at the object that owns the loaded ads.
    /// </summary>
    private void Awake()
    {
        if (Inst == null)
        {
            Inst = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (Inst != this)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Only the Android IDs are copied into use. The banner starts loading at the bottom of the
    /// screen but is hidden right away, so it stays invisible until a caller shows it.
    /// </summary>
    void Start()
    {
        admobAdsId0 = androidAdmobId0;
        admobBannerAdsId = androidBannerAds;
        RequestBanner(false);

        HideBanner();
    }

    /*Banner*/     
    void RequestBanner(bool isTop)
    {
        if(isTop)
            bannerView = new BannerView(admobBannerAdsId,AdSize.SmartBanner,AdPosition.Top);
        else
            bannerView = new BannerView(admobBannerAdsId, AdSize.SmartBanner, AdPosition.Bottom);

        AdRequest adRequest = new AdRequest.Builder().Build();

        bannerView.LoadAd(adRequest);
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }
    /*End Banner*/

    /*Inter Ads*/
    public void RequestInter0()
    {
        interstitial0 = new InterstitialAd(admobAdsId0);
        AdRequest adRequest = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial0.LoadAd(adRequest);
    }

    public void ShowInter0()
    {
        // Show is skipped while the ad is still loading or failed to load.
        if (interstitial0.IsLoaded())
        {
            interstitial0.Show();
        }
    }

    /// <summary>
    /// Returns false before the first RequestInter0 as well as while the ad is not yet loaded.
    /// </summary>
    public bool IsInterAds0_Available()
    {
        if (interstitial0 == null) return false;
        return interstitial0.IsLoaded();
    }
    /*End Inter Ads*/
}
