/*
 * Holds global game state that is saved as one object: player profile, stats, settings and the car
 * unlock tables. The Instance property finds it in the scene or creates it from a Resources
 * prefab. SaveProgress writes the whole component through ES2 to MyGlobals.SaveSlot. Helpers cover
 * sharing, store rating, rewarded ads and async scene loading. Start keeps the object across scene
 * loads, stops screen sleep, caps the frame rate at 30 and copies the share image out of
 * StreamingAssets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class GlobalsSingleton : MonoBehaviour {

    private static GlobalsSingleton m_Instance = null;

    /// <summary>
    /// Lookup order is the cached field, then any instance in the scene, then an instance of the
    /// Resources prefab named "GlobalsSingleton".
    /// </summary>
    public static GlobalsSingleton Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(GlobalsSingleton)) as GlobalsSingleton;
                if (m_Instance == null)
                {
                    GlobalsSingleton prefab = Resources.Load("GlobalsSingleton", typeof(GlobalsSingleton)) as GlobalsSingleton;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }
    
    public enum GameMode
    {
        Arena,
        DeathMatch,
    }

    public enum controletype
    {
        touch,
        tilt,
        Steering,
        JoyStick
    }

    public enum screenresolution
    {
        mid,
        full
    }
    
    public int SelectedCar;
    public int CurrentPanelLevel;
    public int PlayerExp = 0;
    public bool NoAds;
    public bool UnlockAllCar = false;
    public bool UnlimitedCredit = false;
    public int NbAppStart;
    GameObject GGanalytics;
    

   
    public string PlayerName = "FOO";
    public string PlayerCountryName = string.Empty;
    public string PlayerCountryCode = string.Empty;
    public string FlagFullPath = string.Empty;
    public bool FirstRun = true;
    public bool HasDisconnectFromGame;
    public int NbGamePlayed;
    public bool DisconnectOnPurpose = false;
    public bool HasSeenSwipeForTricks = false;
    public bool fromIntro = true;

    //Stats
    public int NbDeath = 0;
    /// <summary>
    /// Incremented by IA_Manager.Die on each bot kill, which also saves progress.
    /// </summary>
    public int NbKilled = 0;
    public int NdDeathByGasoline = 0;
    public int TotalDriftPoints = 0;
    public int MaxAlivetime = 0;
    public float TotalAirTime = 0;
    public float MaxDamageTaken;
    public float MaxDamageAffliged;
    public int MaxScoreinaRow;
    public int longestDrift = 0;
   
    //Settings
    public float musicvolume = 1;
    public bool playfx= true;
    public int qualitylevel;
    public Vector2 DefaultResolution;  
    public bool  shadows;
    public screenresolution myscreenres;
    public GameMode  mygamemode;
    public controletype mycontrol;
    public float controlesensivity = .5f;	

    public bool listingMode = false;
    

   

    //Sharing Settings

    [HideInInspector]
    public string ShareImageFolder = String.Empty;
    string ShareImageName = "ShareImg.png";
    string ShareText = String.Empty;
    [HideInInspector]
    public string ShareImagePath = String.Empty;
    string ShareLink = "https://play.google.com/store/apps/details?id=com.dorrara.tinycario";

    //PackageName for Rating The Game
    public string PackageName = "com.dorrara.tinycario";
    string gameName = "Tiny Car .IO";

    public bool wantedToWatchAVidToContinue = false;
    public bool hasWatchedAVidToContinue = false;
    public int lastNotifId = 0;

    //Cars animations

    public  List<int>  NbGamesToUnlock = new List<int>{

		0,//buggy
		30,//zodiac
		50,//yitiao
		70,//salda
		90,//solabi
		110,//joga
		120,//caloca
		130,//rebel
		140,//Agricola
		150,//AK47
		160,//Funracer
		180,//vagance
		200,//cusstom
		220,//TankGT
        250,//bigboss
	};
    /// <summary>
    /// Index-aligned with NbGamesToUnlock, so both lists need the same length and car order;
    /// CheckIfUnlockCar sets entry i once NbGamePlayed reaches threshold i.
    /// </summary>
    public  List<bool>  UnlockedCars = new List<bool>{
        
		true,//buggy
		false,//zodiac
		false,//yitiao
		false,//salda
		false,//solabi
		false,//joga
		false,//caloca
		false,//rebel
		false,//Agricola
		false,//AK47
		false,//Funracer
		false,//vagance
		false,//cusstom
		false,//TankGT
        false,//bigboss
    };



	//trucks display
    public List<int> TruckCost = new List<int>()
    {
		1000,//T1 Nissan
		5000,//T2 Jeep
		15000,//T3 Rock
		60000,//T4 Hulk
		60000,//T5 hulk 2
		60000,//T6 hulk 3
		60000,//T7 hulk 4
		60000,//T8 hulk 5
		60000,//T9 hulk 6
		60000,//T10 hulk 7
		60000,//T11 hulk 8
		60000,//T12 hulk 9
		60000,//T13 hulk 10
		60000,//T14 hulk 12
		60000,//T15 hulk 13

    };
	
	public bool hasGotRateMessage;

    //Coroutine for AutoBrake loadingScreen
    public IEnumerator LoadGameScene(string Level)
    {
        // The one second wait comes before the load starts; this coroutine is started by name from
        // HomeManager, so its name and string parameter must stay as they are.
        yield return new WaitForSeconds(1f);
        AsyncOperation async = Application.LoadLevelAsync(Level);
        yield return async;
    }

	public void UnlockAllVehicle()
	{
		// Unlocks every car, index 0 included, and saves right away.
		Instance.UnlockAllCar = true;
		for (int i = 0; i < UnlockedCars.Count; i++)  UnlockedCars[i] = true;
		Instance.SaveProgress();
	}
	public void LockAllVehicule()
	{
		Instance.UnlockAllCar = false;
		// Starts at index 1 so the first car stays unlocked; nothing is saved here, so the change
		// lasts only until the next SaveProgress.
		for (int i = 1; i < UnlockedCars.Count; i++)  UnlockedCars[i] = false;
	}

    public void NoMoreAds()
    {
        // Saves immediately, while the credit toggles below only change the flag in memory.
        Instance.NoAds = true; Instance.SaveProgress();
    }
    public void UnlimitedCredits()
    {
        Instance.UnlimitedCredit = true;
    }
    public void NoUnlimitedCredits()
    {
        Instance.UnlimitedCredit = false;
    }

    public void SaveProgress()
    {
        // Writes this whole component through ES2 under MyGlobals.SaveSlot.
        ES2.Save<GlobalsSingleton>(Instance, MyGlobals.SaveSlot);
    }

    public void LogPage(string page)
    {
       	// Finds the "Analytics" object lazily and sends LogScreen through SendMessage; if no such
       	// object exists, the page is silently not logged.
       	if(Instance.GGanalytics == null) 
        { 
			Instance.GGanalytics = GameObject.Find("Analytics");
            Debug.Log("Log from LogPage in Globals Singleton");
       	}	
		if(Instance.GGanalytics != null)
		{ 
			Instance.GGanalytics.SendMessage("LogScreen",page);
		}
    }

    public void CheckIfUnlockCar() 
    {
        // UnlockAllVehicle also saves, so this path persists while the threshold path below does
        // not.
        if(Instance.UnlockAllCar)
        {
            Instance.UnlockAllVehicle();
            return;
        }
        for (int i = 0; i < Instance.NbGamesToUnlock.Count; i++)
        {
            // Unlocks every car whose threshold is met and never relocks, e.g. 55 games played
            // unlocks indices 0, 1 and 2 (thresholds 0, 30, 50).
            if (Instance.NbGamePlayed >= Instance.NbGamesToUnlock[i]) Instance.UnlockedCars[i] = true;
        }
    }

     public void HomeShare()
    {
		
		// The link prefix is the Android package prefix, or the Apple id on iPhone, followed by
		// PackageName.
		string sharePreText = MyGlobals.AndroidPackageName;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			sharePreText = MyGlobals.AppleId;
		}
		//Sharing The Game with Etceterra
        ShareText = string.Format("{0} {1}{2}", TranslateManager.Instance.GameTexts[24], sharePreText, Instance.PackageName);
        // Shares translated text 24 plus the store link, attaching the image that Start copied to
        // persistent data.
        Prime31.EtceteraAndroid.shareWithNativeShareIntent(ShareText, Instance.gameName, Instance.gameName, Instance.ShareImagePath);
    }
	
	public void NativeShare()
    {

        string sharePreText = MyGlobals.AndroidPackageName;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sharePreText = MyGlobals.AppleId;
        }

        //Sharing The Game End Score with Etceterra
        ShareText = string.Format("I smashed {0} cars in {1} ! {2}{3}", Instance.NbKilled, Instance.gameName, sharePreText, Instance.PackageName);
        Prime31.EtceteraAndroid.shareWithNativeShareIntent(ShareText, Instance.gameName, Instance.gameName, Instance.ShareImagePath);
    }

    /// <summary>
    /// Builds the same string as NativeShare without opening a share sheet.
    /// </summary>
    public string GetNativeShareText()
    {
        string sharePreText = MyGlobals.AndroidPackageName;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sharePreText = MyGlobals.AppleId;
        }

        //Sharing The Game End Score with Etceterra
        return string.Format("I smashed {0} cars in {1} ! {2}{3}", Instance.NbKilled, Instance.gameName, sharePreText, Instance.PackageName);
    }

	public void RateGame()
	{

        // Opens the platform store page; on any other platform nothing happens.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=" + Instance.PackageName);
        }else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + MyGlobals.AppleId);
        }
        
	}

    /// <summary>
    /// Shows a rewarded video only when lives are below the maximum; when full it returns at once,
    /// with a toast on Android, and if the ad is not ready nothing happens.
    /// </summary>
    public void ShowRewardedAd()
    {

        //On ne charge pas la vidéo si la batterie est pleine
        if (LifeManager.Instance.lifeNb == LifeManager.Instance.lifeNbMax)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Prime31.EtceteraAndroid.showToast("Your battery is already full", true);
            }
            Debug.Log("battery full");
            
           return;
        }

        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
        
    }

    private void HandleShowResult(ShowResult result)
    {
        
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Only a fully watched ad grants one life; a skipped or failed ad is just logged.
                LifeManager.Instance.AddLifeNb(1);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    void Start()
    {
		
		Debug.Log("Globals Singleton and Screen.sleeptimeout disabled");
        // The screen never dims while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		GGanalytics = GameObject.Find("Analytics");
        // Keeps the singleton alive across scene loads, which LoadGameScene relies on.
        DontDestroyOnLoad(this);
        Application.targetFrameRate = 30;

        //clone share img
        ShareImagePath = Path.Combine(Application.persistentDataPath, ShareImageName);

        // Copies the share image once so it exists at ShareImagePath for the share intents.
        CloneFromStreamingAssetsToPersistantData(ShareImageName);
    }

    public void CloneFromStreamingAssetsToPersistantData(string filename)
    {
        // Started by name with an object argument, so the coroutine below takes object and casts
        // it back to string.
        StartCoroutine("CloneFromStreamingAssetsToPersistantDataCoRoutine", filename);
    }

    private IEnumerator CloneFromStreamingAssetsToPersistantDataCoRoutine(object filename)
    {
        string fromPath = Application.streamingAssetsPath + "/";
        string toPath = Application.persistentDataPath + "/";
        string fileName = (string)filename;

        // Copies only when the file is missing; on a download error nothing is written and the
        // next Start tries again.
        if (!File.Exists(toPath + fileName))
        {
            Debug.Log("copying from " + fromPath + fileName + " to " + toPath);
            // WWW is used because StreamingAssets on Android sits inside the package and cannot be
            // read with File.
            WWW www1 = new WWW(fromPath + fileName);
            yield return www1;
            Debug.Log("yield done");
            if (string.IsNullOrEmpty(www1.error))
                File.WriteAllBytes(toPath + fileName, www1.bytes);
            Debug.Log("file copy done");
            www1.Dispose();
            www1 = null;
        }

    }
}
