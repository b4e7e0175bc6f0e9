/*
 * Resolves one instance on demand, either the one already in the scene or a copy of the
 * AdmobManager prefab from Resources, and keeps it across scene loads. It wraps Prime31's AdMob
 * Android calls. Interstitial requests and delayed displays pass only when ads are allowed and the
 * game count is a multiple of ServerManager.Frequence. Display does nothing until an interstitial
 * is ready, so a request must come first. The banner overloads fill missing arguments from the
 * stored id, type and placement.
 */
using UnityEngine;
using Prime31;

public class AdmobManager : MonoBehaviour
{
    private static AdmobManager m_Instance = null;

    public static AdmobManager instance
    {
        get
        {
            if (m_Instance == null)
            {
                //  Search for existing instance.
                m_Instance = (AdmobManager)FindObjectOfType(typeof(AdmobManager));

                //  Create new instance if one doesn't already exist.
                if (m_Instance == null)
                {
                    //  Load the prefab holding the singleton.
                    AdmobManager Singleton = Resources.Load("AdmobManager", typeof(AdmobManager)) as AdmobManager;
                    // Only reached when no instance exists in the scene.
                    m_Instance = Instantiate(Singleton);
                }
            }
            return m_Instance;
        }
    }
    //--------------------
    private bool useBanners = false;
    private bool bannerOnStart = false;
    private string interstitialId = "ca-app-pub-0000000000000000/0000000000";
    private string bannerId = " ca-app-pub-0000000000000000/0000000000";

    private AdMobAdPlacement defaultBannerPlacement = AdMobAdPlacement.TOP_CENTER;
    private AdMobAndroidAd defaultBannerType = AdMobAndroidAd.SmartBanner;

    //--------------------
    void Start()
    {
        // Runs in Start, so the instance persists only after its first frame.
        DontDestroyOnLoad(this);

    }

    //Pre chargement d'admob
    //A utiliser avec ShowAd


	// Check Frequency
	public bool CheckLoadingAd(){

		if (GlobalsSingleton.Instance.NoAds)
			return false;

		// Zero disables ads and also keeps the modulo below from dividing by zero.
		if(ServerManager.Frequence == 0)	// Inactif
			return false;

		// With Frequence 3, games 3 and 6 request (6 % 3 = 0), while game 7 gives 1 and skips.
		if (GlobalsSingleton.Instance.NbGamePlayed % ServerManager.Frequence == 0)
		{
			Prime31.AdMobAndroid.requestInterstitial(interstitialId);
			return true;
		}
		else
			return false;
	}

	public bool LoadAd(){
		if (GlobalsSingleton.Instance.NoAds)
			return false;
		
		// Unlike CheckLoadingAd, this ignores the frequency.
		Prime31.AdMobAndroid.requestInterstitial(interstitialId);
		return true;
	}

    public bool CheckShowingAd()
    {
        // check noAd
        if (GlobalsSingleton.Instance.NoAds)
            return false;

        // désactivé
        if(ServerManager.Frequence == 0)	// Inactif
            return false;

		if (GlobalsSingleton.Instance.NbGamePlayed % ServerManager.Frequence == 0)
        {
			ShowAdWithDelay();
			return true;
        }
        else
            return false;   
    }

	public void ShowAdWithDelay(){
		// Invoke calls ShowAd by name after Delayvar seconds, so renaming ShowAd stops the
		// display.
		Invoke ("ShowAd", ServerManager.Delayvar);
	}

	public bool IsAdLoaded(){

		return Prime31.AdMobAndroid.isInterstitialReady();

	}
    //affiche une pub en site
    public void ShowAd()
    {
		// If nothing has loaded yet, the ad is skipped with no retry.
		bool adIsLoaded = Prime31.AdMobAndroid.isInterstitialReady();

        if (!adIsLoaded)
            return;

        Prime31.AdMobAndroid.displayInterstitial();
    }

    public void CheckBannerOnStart()
    {
        // si actif
        if(useBanners)
        {
            // useBanners defaults to false, so no banner is made unless that changes.
            CreateBanner();

            if(!bannerOnStart)
            {
                // The banner is still created here, just hidden until ShowBanner.
                HideBanner();
            }
        }
    }

    public void ShowBanner()
    {
        // Passing false to hideBanner shows the banner.
        Prime31.AdMobAndroid.hideBanner(false);
    }

    public void HideBanner()
    {
        Prime31.AdMobAndroid.hideBanner(true);
    }

    //parameater pos, size etc + default(s)
    public void CreateBanner(string banId, AdMobAndroidAd banType, AdMobAdPlacement banPlacement)
    {
        Prime31.AdMobAndroid.createBanner(banId, banType, banPlacement);
    }

    public void CreateBanner()
    {
        CreateBanner(bannerId, defaultBannerType, defaultBannerPlacement);
    }

    public void CreateBanner(string banId)
    {
        CreateBanner(banId, defaultBannerType, defaultBannerPlacement);
    }

    public void CreateBanner(AdMobAdPlacement bannerPlacement)
    {
        CreateBanner(bannerId, defaultBannerType, bannerPlacement);
    }


    public void Createbanner(AdMobAndroidAd bannerType)
    {
        CreateBanner(bannerId, bannerType, defaultBannerPlacement);
    }
}
