/*
 * Blinks an icon between two colours every half second after HasPoint. NoPoint stops the blinking
 * and leaves the icon on. isOnCanvas chooses whether the UI Image or the SpriteRenderer is tinted.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GarageIconAnimator : MonoBehaviour {


	public bool ShouldBlink;
	public Color on;
	public Color off;
	int cblink = 0;
	SpriteRenderer sp;
	Image im;
	public bool  isOnCanvas;
	// Use this for initialization
	void  Start ()
	{
		sp = GetComponent<SpriteRenderer>();
		im = GetComponent<Image>();
	}
	
	public void  Blink()
	{
		
		// Odd counts set off and even counts set on; cblink is never reset, so the first colour
		// after HasPoint depends on earlier blinks, e.g. 0 becomes 1 and gives off.
		cblink++;
		if(cblink%2 == 0)
		{
			if(isOnCanvas)
			{
				im.color = on;
			} else {
				sp.color = on;
			}
			
		} else {
			
			if(isOnCanvas)
			{
				im.color = off;					
			}else {
				sp.color = off;
			}
		}		
	}
	
	public void  HasPoint()
	{
		// Cancelling first stops repeated HasPoint calls from stacking several repeating Blink
		// invokes.
		CancelInvoke ("Blink");
		ShouldBlink = true;
		InvokeRepeating("Blink",0.5f,0.5f);
	}
	
	public void  NoPoint()
	{
		if(isOnCanvas)
		{
			im.color = on;					
		}else {
			sp.color = on;
		}
		CancelInvoke("Blink");
		ShouldBlink = false;
	}
}
