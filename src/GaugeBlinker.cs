/*
 * Checks a fill-type gauge image every half second. Above 0.3 fill it shows its original colour.
 * Between 0 and 0.3 it alternates with BlinkColor and plays a sound at the camera on each blink.
 * At exactly 0 it leaves the colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaugeBlinker : MonoBehaviour {
	
	Image GaugePic;
	Color BaseColor;
	public Color BlinkColor;
	int blinkPhase;
	public AudioClip BlinkSound;
	Transform CamPos;
	// Use this for initialization
	void Start () {
		
		// Needs a scene object named "TheCamera" for the sound position.
		CamPos = GameObject.Find("TheCamera").transform;
		GaugePic = GetComponent<Image>();
		// The colour at Start is kept as the base to restore to.
		BaseColor = new Color(GaugePic.color.r, GaugePic.color.g,GaugePic.color.b,GaugePic.color.a);
		InvokeRepeating("Blink",0.5f,0.5f);
		
	}
	
	void Blink () {
	
		if(GaugePic.fillAmount > 0.3f)
		{
			
			GaugePic.color = BaseColor;
			
		}else if(GaugePic.fillAmount > 0f)
		{
			
			if(blinkPhase == 0)
			{
				GaugePic.color = BaseColor;
			}else {
				GaugePic.color = BlinkColor;
				AudioSource.PlayClipAtPoint(BlinkSound,CamPos.position);
			}
			
			// Phase cycles 0, 1, 0, 1, so the blink colour and sound come on every second tick,
			// i.e. once per second.
			blinkPhase++;
			if(blinkPhase > 1)
			{
				blinkPhase = 0;
			}
		}
	}
}
