/*
 * Picks the RCC controller type from the platform in Awake: Android gets mobile controls and every
 * other platform keyboard. Awake runs before any Start in the scene.
 */
using UnityEngine;

public class GameManager : MonoBehaviour 
{
    void Awake () 
    {
        //set the controller type according ot the platform.
        if(Application.platform == RuntimePlatform.Android)
        {
            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
        }
        else
        {
            Debug.Log("KeyBoard Mode");
            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
        }
    }

	void Start () 
    {
	
	}
}
