/*
 * Holds the UI references StatListController fills for each stat row.
 */
using UnityEngine;
using UnityEngine.UI ;
public class StatListItemController : MonoBehaviour {

	public  Text	label;
	public Text		value;
	public Image	UpBar;


}
