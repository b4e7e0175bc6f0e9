/*
 * Settings panel that stores the chosen screen resolution, graphics quality, control type and
 * control sensitivity in GlobalsSingleton and pushes them to Unity and RCC_Settings. Start reads
 * the stored values back, highlights the matching SwitcherButton option, and reapplies each one
 * through the same setters the buttons call. With isinGame set, a resolution change takes effect
 * at once, and low quality levels switch off the listed objects and behaviours. Outside a game,
 * only the preferences are stored. GoHome leaves the match by disconnecting, saving and
 * submitting, then loads the Home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingsManager : MonoBehaviour {

	public bool isinGame;
	public GameObject[] ObjectToDesactivateInGame;
	public MonoBehaviour[] MonoBehaviourToDesactiveInGame;

	public SwitcherButton ScreenResBt;
	public SwitcherButton GraphicQuaBt;
	public SwitcherButton ControlTypBt;
	public SwitcherButton ControlSensBt;

	private bool goingHome=false;



	public void GoHome()
	{
		// Guards against repeated presses running the disconnect, save and scene load a second
		// time. The flag is not cleared anywhere in this class.
		if (goingHome)
			return;
		goingHome=true;

		GlobalsSingleton.Instance.DisconnectOnPurpose=true;
		PhotonNetwork.Disconnect();
		GlobalsSingleton.Instance.SaveProgress();
		GooglePlayServiceManager.Instance.SubmitAll();


		GlobalsSingleton.Instance.StartCoroutine("LoadGameScene","Home");



	}




	public void CloseSettings()
	{
		this.gameObject.SetActive(false);
	}



	// Use this for initialization
	public void Start () {
		if(isinGame)
		{
			DesactiveEffect();
		}


		// Any stored value other than mid is treated as full.
		if(  GlobalsSingleton.Instance.myscreenres==GlobalsSingleton.screenresolution.mid)
		{
			ScreenResBt.SwitchToMe(0);
			SetScreenResolution(0);
		}
		else
		{
			ScreenResBt.SwitchToMe(1);
			SetScreenResolution(1);
		}



		GraphicQuaBt.SwitchToMe(GlobalsSingleton.Instance.qualitylevel);
		SetGraphicsQuality(GlobalsSingleton.Instance.qualitylevel);

		if(  GlobalsSingleton.Instance.mycontrol==GlobalsSingleton.controletype.touch)
		{
			ControlTypBt.SwitchToMe(0);
			SetControlType(0);
		}
		else
		{
			ControlTypBt.SwitchToMe(1);
			SetControlType(1);
		}

		// Only the exact values 1, 1.5 and 3 select a button. Any other stored value leaves the
		// sensitivity buttons and the RCC setting untouched.
		if( GlobalsSingleton.Instance.controlesensivity==1f)
		{
			ControlSensBt.SwitchToMe(0);
			SetControlSensivity(0);
		}
		if( GlobalsSingleton.Instance.controlesensivity==1.5f)
		{
			ControlSensBt.SwitchToMe(1);
			SetControlSensivity(1);
		}
		if( GlobalsSingleton.Instance.controlesensivity==3f)
		{
			ControlSensBt.SwitchToMe(2);
			SetControlSensivity(2);
		}

	}

	public void SetScreenResolution(int num)
	{
		// Indices other than 0 and 1 change nothing.
		switch(num)
		{
		case(0):
			GlobalsSingleton.Instance.myscreenres=GlobalsSingleton.screenresolution.mid;
			if(isinGame)
			{
				// Mid is the default resolution divided by 1.6 and rounded, so 1920x1080 becomes
				// 1200x675.
				Screen.SetResolution(Mathf.RoundToInt(GlobalsSingleton.Instance.DefaultResolution.x/1.6f),Mathf.RoundToInt(GlobalsSingleton.Instance.DefaultResolution.y/1.6f),true);
			}
			break;
		case(1):
			GlobalsSingleton.Instance.myscreenres=GlobalsSingleton.screenresolution.full;
			if(isinGame)
			{
				Screen.SetResolution((int)GlobalsSingleton.Instance.DefaultResolution.x,(int)GlobalsSingleton.Instance.DefaultResolution.y,true);
			}
			break;
		}
	}
	public void DesactiveEffect()
	{
		// Quality level 1 or lower hides the listed objects and disables the listed behaviours.
		// Any higher level turns them all back on.
		if(GlobalsSingleton.Instance.qualitylevel<=2 && GlobalsSingleton.Instance.qualitylevel<=1)
		{
			foreach(GameObject g in ObjectToDesactivateInGame )
			{
				g.SetActive(false);
			}
			foreach(MonoBehaviour g in MonoBehaviourToDesactiveInGame )
			{
				g.enabled=false;
			}
		}
		else
		{
			foreach(GameObject g in ObjectToDesactivateInGame )
			{
				g.SetActive(true);
			}
			foreach(MonoBehaviour g in MonoBehaviourToDesactiveInGame )
			{
				g.enabled=true;
			}
		}
	}

	public void SetGraphicsQuality(int num)
	{

		GlobalsSingleton.Instance.qualitylevel=num;


		// The index goes straight to QualitySettings, so it must be a valid index into the
		// project's quality levels.
		QualitySettings.SetQualityLevel(num, true);

		if(isinGame)
		{
			DesactiveEffect();
		}



	}



	public void SetControlType(int num)
	{
		// Index 0 is touch and 1 is tilt, matching the ControlTypBt option order used in Start.
		switch(num)
		{
		case(0):
			RCC_Settings.Instance.useAccelerometerForSteering=false;
			GlobalsSingleton.Instance.mycontrol=GlobalsSingleton.controletype.touch;
			break;
		case(1):
			RCC_Settings.Instance.useAccelerometerForSteering=true;
			GlobalsSingleton.Instance.mycontrol=GlobalsSingleton.controletype.tilt;
			break;
		}
	}
	public void SetControlSensivity(int num)
	{
		// Each index writes the same multiplier to the stored preference and to RCC's UI button
		// sensitivity, keeping the two in step.
		switch(num)
		{
		case(0):
			GlobalsSingleton.Instance.controlesensivity=1f;
			RCC_Settings.Instance.UIButtonSensitivity=1f;
			break;
		case(1):
			GlobalsSingleton.Instance.controlesensivity=1.5f;
			RCC_Settings.Instance.UIButtonSensitivity=1.5f;
			break;
		case(2):
			GlobalsSingleton.Instance.controlesensivity=3f;
			RCC_Settings.Instance.UIButtonSensitivity=3f;
			break;
		}
	}
}
