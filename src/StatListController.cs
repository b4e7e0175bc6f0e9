/*
 * Fills a UI list with the player's lifetime stats from GlobalsSingleton. Start collects five
 * label and value pairs, then instantiates one row prefab per pair under ContentPanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatListController : MonoBehaviour {

	public GameObject ContentPanel;
	public GameObject ListItemPrefab;


	private List<Stat> Stats = new List<Stat>();


	void Start () 
	{
		GenerateList ();
		DisplayStats();
	}


	private void GenerateList()
	{
		Stats.Add(new Stat( "Death:", GlobalsSingleton.Instance.NbDeath.ToString()));
		Stats.Add(new Stat( "Kill:", GlobalsSingleton.Instance.NbKilled.ToString()));

		Stats.Add(new Stat( "Best score: " , GlobalsSingleton.Instance.MaxScoreinaRow.ToString()));
		Stats.Add(new Stat( "Total Air Time: " , GlobalsSingleton.Instance.TotalAirTime.ToString()));
		Stats.Add(new Stat( "Max alive time: " , GlobalsSingleton.Instance.MaxAlivetime.ToString()));
	}

	private void DisplayStats()
	{
		int i = 0;
		foreach (var stat in Stats )
		{
			GameObject newObj = Instantiate(ListItemPrefab);
			newObj.name= stat.label.ToString();
			StatListItemController controller = newObj.GetComponent<StatListItemController>();
			controller.label.text=stat.label;
			controller.value.text=stat.value;
			// Only the first row shows its top bar.
			if(i==0)
				controller.UpBar.enabled=true;


			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position, and the scale is then forced to one.
			newObj.transform.SetParent(ContentPanel.transform, false);
			newObj.transform.localScale=Vector3.one;
			i++;
		}
	}

}
