/*
 * Drives the home scene menus. Start checks the ad state, greets new players with the name input
 * and returning ones with home, and then handles rating prompts. Panels are switched with Tools3WG
 * show and hide helpers. Opening the car shop turns the garage lights off and closing it turns
 * them back on. LoadGame checks lives, saves, shows the loading panel and runs the scene load on
 * GlobalsSingleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeManager : MonoBehaviour {

   
    AudioSource SfxSound;

    /// <summary>
    /// HideAllCG hides all of these, and ShowStats and HideStats expect the stats panel at index 3,
    /// so the order in the inspector matters.
    /// </summary>
    public GameObject[] AllCanvasGroup;

    //LoadingPanel

    public GameObject LoadingPanel;
    GameObject Logo;
    GameObject Fire;

    public GameObject CarShopObj;
    public GameObject NoMoreLifePanel;
    public CanvasGroup CrossPromoPanel;

    public List<GameObject> LightsToDisableInGarage = new List<GameObject>();

	void Start () {
		
		AdmobManager.instance.CheckLoadingAd();

        Logo = GameObject.Find("Logo");
        Fire = GameObject.Find("Wall_of_fire");

        SfxSound = GetComponent<AudioSource>();

        // FirstRun is cleared in ShowNameInput, so the name input is shown on first launch only.
        if (GlobalsSingleton.Instance.FirstRun)
        {
            PlayFxSound();
            ShowNameInput();
    		if(GameObject.Find("Analytics") != null) { GameObject.Find("Analytics").SendMessage("LogScreen","New Player"); }   
        }
        else
        {
     		if(GameObject.Find("Analytics") != null) 
            { 
                FindObjectOfType<NameChooser>().firsttime = false;
    	        GameObject.Find("Analytics").SendMessage("LogScreen","Returning Player"); 
			}  
			PlayFxSound();
            ShowHome();
        }

        // On the second app start a toast is shown once, guarded by hasGotRateMessage; from the
        // third start on, a review is requested on every Start.
        if ((GlobalsSingleton.Instance.NbAppStart == 2) && !GlobalsSingleton.Instance.hasGotRateMessage ) 
		{ 
			GlobalsSingleton.Instance.hasGotRateMessage = true; Prime31.EtceteraAndroid.showToast(TranslateManager.Instance.GameTexts[3], false); 
		}
		
        if (GlobalsSingleton.Instance.NbAppStart > 2)
        { 
			Prime31.EtceteraAndroid.askForReviewNow("Rating", TranslateManager.Instance.GameTexts[3], false); 
		}        
	}

    public void ShowCrossPromo()
    {
        Tools3WG.ShowMeThatFuckingCanvas(CrossPromoPanel, true);
    }
    public void HideCrossPromo()
    {
        Tools3WG.HideMeThatFuckingCanvas(CrossPromoPanel, true);
        CarShop();
    }
	
	public void ShowNameInput()
	{
		PlayFxSound();
		Tools3WG.ShowMeCanvasFromGameObject(GameObject.Find("NameInput"),true,true);
        GlobalsSingleton.Instance.FirstRun = false;
	}
	
	public void ChangeNickName()
	{
		Tools3WG.HideMeCanvasFromGameObject(GameObject.Find("Settings"),true);
		Tools3WG.ShowMeCanvasFromGameObject(GameObject.Find("NameInput"),true,true);
	}
	
	public void ShowFlag(bool fromIntro)
	{
		PlayFxSound();
		Tools3WG.HideMeCanvasFromGameObject(GameObject.Find("NameInput"),false);
		// Players with no country yet go to the country picker; the others go straight to home.
		if(GlobalsSingleton.Instance.PlayerCountryName == string.Empty) Tools3WG.ShowMeCanvasFromGameObject(GameObject.Find("PlayersCountry"),true,true);
		else ShowHomeOnly();
	}
	
	public void ShowSettings()
	{
		PlayFxSound();
		HideAllCG();
		Tools3WG.ShowMeCanvasFromGameObject(GameObject.Find("Settings"),true,true);
	}
	
	public void ShowHome()
    {
        PlayFxSound();
        Tools3WG.HideMeCanvasFromGameObject(GameObject.Find("PlayersCountry"), true);
		ShowHomeOnly();
    }

    private void ShowHomeOnly()
    {
        HideAllCG();
        EnableLights();
        PlayFxSound();
        Tools3WG.ShowMeCanvasFromGameObject(GameObject.Find("Home"), true, true);
        FindObjectOfType<BatteryDisplay>().DisplayBattery(false);
        CarShop();

        //To Ask Life 
        if (GlobalsSingleton.Instance.fromIntro)
        {
            GlobalsSingleton.Instance.fromIntro = false;
            ShowCrossPromo();
            DisableCarShop();
        }     

    }
    

    public void HideAllCG()
    {
        foreach (GameObject go in AllCanvasGroup)
        {
            Tools3WG.HideMeCanvasFromGameObject(go, true);
        }
        CarShopObj.SetActive(false);
    }
    
    public void LoadGame()
	{
		
		AdmobManager.instance.CheckShowingAd();
		
        // With no lives and no unlimited credit, the panel shows and nothing is saved or loaded.
        if (LifeManager.Instance.lifeNb <= 0)
        {
            if (!GlobalsSingleton.Instance.UnlimitedCredit)
            {
                NoMoreLifePanel.SetActive(true); 
                return;
            }
        }

        GlobalsSingleton.Instance.SaveProgress();

        LoadingPanel.gameObject.SetActive(true);
        PlayFxSound();
        CarShopObj.SetActive(false);
        Tools3WG.ShowMeCanvasFromGameObject(GameObject.Find("LoadingPanel"), true, false);
        // The coroutine runs on the singleton, which survives the scene change; the string must
        // match GlobalsSingleton.LoadGameScene exactly.
        GlobalsSingleton.Instance.StartCoroutine("LoadGameScene", "GameScene");
    }
    public void CarShop()
    {
        // The garage lights stay off while the shop is shown, and EnableLights restores them when
        // it closes.
        DisableLights();
        PlayFxSound();
        CarShopObj.SetActive(true);
        Tools3WG.ShowMeCanvasFromGameObject(CarShopObj, true, true);
    }
	
	public void DisableCarShop()
	{
        EnableLights();
        PlayFxSound();
        Tools3WG.HideMeCanvasFromGameObject(CarShopObj, false);
		CarShopObj.SetActive(false);
    }
		
	private void PlayFxSound()
	{
	  SfxSound.Play();
	}
	
	
	public void ShowStats()
	{
		PlayFxSound();
		// Index 3 of AllCanvasGroup is taken to be the stats panel.
		Tools3WG.ShowMeCanvasFromGameObject(AllCanvasGroup[3],false,false);
        DisableCarShop();
    }
	
	public void HideStats()
	{
		PlayFxSound();
		Tools3WG.HideMeCanvasFromGameObject(AllCanvasGroup[3],false);
        CarShop();
    }


    void DisableLights()
    {
        for(int i = 0;i < LightsToDisableInGarage.Count;i++)
        {
            LightsToDisableInGarage[i].SetActive(false);
        }
    }
    void EnableLights()
    {
        for (int i = 0; i < LightsToDisableInGarage.Count; i++)
        {
            LightsToDisableInGarage[i].SetActive(true);
        }
    }

}
