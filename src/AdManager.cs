/*
 * Keeps one persistent ad object. On start it loads and shows a bottom smart banner, loads an
 * interstitial, and starts analytics through GA's shared instance with the configured ID. ShowFull
 * shows the interstitial only if it has loaded, then always replaces it with a newly requested
 * one.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager Ins;
    public BannerView bannerView;
    public InterstitialAd interstitial;
    [Header("Admob")]
    public string AdmobBanner = string.Empty;
    public string AdmobFull = string.Empty;
    [Header("GA")]
    public string IDGA = string.Empty;
    private void Awake()
    {
        // A later copy is destroyed, so only the kept instance requests ads.
        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(this);
        }
        else if (Ins != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        RequestBanner();
        RequestInterstitial();
        // Relies on GA.Instance having been set by GA's Awake, with a GoogleAnalyticsV4 component
        // on that object.
        GA.Instance.InitAnalytics(IDGA);
    }

    public void ShowFull()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        RequestInterstitial();
    }

    // ====================================== REQUEST ADS ======================================
    // banner
    private void RequestBanner()
    {
        bannerView = new BannerView(AdmobBanner, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
        bannerView.Show();
    }

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(AdmobFull);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
