/*
 * Highlights one option image by giving it SelectedColor and fading every other image in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI ;
public class SwitcherButton : MonoBehaviour {

	public Color FadedColor;
	public Color SelectedColor;
	public List<string> BtState=new List<string>();
	public List<Image> Imgs=new List<Image>();

	public void SwitchToMe(int i)
	{
		foreach(Image img in Imgs)
		{
			img.color=FadedColor;
		}
		// The index must be within Imgs, or this line throws.
		Imgs[i].color=SelectedColor;
	}
}
