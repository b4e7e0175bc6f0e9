/*
 * Raises the garage door over three seconds with a DOTween move and brings it back down almost at
 * once. The same clip plays at the door's position each time.
 */
using UnityEngine;
using DG.Tweening;

public class GarageDoor : MonoBehaviour {
 
    public AudioClip GarageSound;
    public Transform TheDoorWithoutJimMorrisson;

    Vector3 DownPos = Vector3.zero;
    Vector3 UpPos = new Vector3(0f, 3.6f, 0f);

    public Tween doorTween;
	
	public void OpenGarage()
	{
		
		Debug.Log("Opening Garage Door");
		
		//Open Door
		doorTween = TheDoorWithoutJimMorrisson.DOMoveY(UpPos.y,3f);
        AudioSource.PlayClipAtPoint(GarageSound, TheDoorWithoutJimMorrisson.transform.position);
		
	}
    public void CloseGarage()
    {
        
        Debug.Log("Close Garage");

        //Close Door
        doorTween.Kill();
        // The opening tween is killed first so it cannot keep pushing the door up while this 0.1
        // second move, with snapping on, brings it down.
        TheDoorWithoutJimMorrisson.DOLocalMoveY(DownPos.y,0.1f,true);
        AudioSource.PlayClipAtPoint(GarageSound, TheDoorWithoutJimMorrisson.transform.position);
        
    }
}
