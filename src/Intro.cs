/*
 * Runs once at launch: loads the save slot or creates it with defaults and the current screen
 * size, counts the launch, saves, creates the shared managers, then opens the Home scene after
 * five seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour {

    string SaveSlot;
	// Use this for initialization
	void Start () {

        SaveSlot = MyGlobals.SaveSlot;
        if (ES2.Exists(SaveSlot) == true)
        {
            ES2.Load<GlobalsSingleton>(SaveSlot);
        }
        else
        {
            ES2.Save<GlobalsSingleton>(GlobalsSingleton.Instance, SaveSlot);
            GlobalsSingleton.Instance.DefaultResolution = new Vector2(Screen.width, Screen.height);
        }
        GlobalsSingleton.Instance.NbAppStart++;
        
        GlobalsSingleton.Instance.LogPage("NbAppStart/" + GlobalsSingleton.Instance.NbAppStart);
        GlobalsSingleton.Instance.SaveProgress();
        GlobalsSingleton.Instance.CheckIfUnlockCar();
        // Reading each instance property creates the managers at startup; for InAppManager this
        // finds or instantiates it so billing starts.
        LifeManager lfm = LifeManager.Instance;
        InAppManager iapm = InAppManager.instance;
        AdmobManager apm = AdmobManager.instance;
        ServerManager sm = ServerManager.Instance;
        TranslateManager tm = TranslateManager.Instance;
        GooglePlayServiceManager gpsm = GooglePlayServiceManager.Instance;
        gpsm.SetPlayerName();
        // The string must match the coroutine's method name.
        StartCoroutine("loadscene");
	}

    IEnumerator loadscene()
    {
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("Home");
    }
}
