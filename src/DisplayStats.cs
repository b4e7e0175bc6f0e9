using UnityEngine;
using System.Collections.Generic;
using LORMETRO.Widgets.Table;
using DG.Tweening;
using UnityEngine.UI;

public class DisplayStats : MonoBehaviour {

	LORMETRO.Widgets.Table.Table table;
	
	/// <summary>
	/// Labels and values are kept in two parallel lists; row i pairs datas[i] with datas2[i], so
	/// both must be filled in the same order.
	/// </summary>
	List<string> datas = new List<string>();
	List<string> datas2 = new List<string>();
	
	/// <summary>
	/// The labels are only built here, so the table shows the values read at Start and won't
	/// refresh while this object stays alive.
	/// </summary>
	void  Start(){
		table = GetComponent<LORMETRO.Widgets.Table.Table>();
		datas.Clear();
		GenerateList();
		GenerateTable();
	}

	void GenerateList()
	{

		datas.Add("Death: ");
		datas.Add("Kill: ");	
		datas.Add("Death by gas: ");	
		datas.Add("Best score: ");	
		datas.Add("Total Drift Points: ");	
		datas.Add("Total Air Time: ");	
		datas.Add("Max alive time: ");	
		datas.Add("Longest Drift: ");

		datas2.Add(GlobalsSingleton.Instance.NbDeath.ToString());
		datas2.Add(GlobalsSingleton.Instance.NbKilled.ToString());	
		datas2.Add(GlobalsSingleton.Instance.NdDeathByGasoline.ToString());	
		datas2.Add(GlobalsSingleton.Instance.MaxScoreinaRow.ToString());	
		datas2.Add(GlobalsSingleton.Instance.TotalDriftPoints.ToString());
		datas2.Add(GlobalsSingleton.Instance.TotalAirTime.ToString());	
		datas2.Add(GlobalsSingleton.Instance.MaxAlivetime.ToString());
		datas2.Add(GlobalsSingleton.Instance.longestDrift.ToString());
	}

	/// <summary>
	/// Columns must be added after reset and before initialize; rows go into table.data before the
	/// render engine starts.
	/// </summary>
	void GenerateTable(){

		table.reset();
			
		Column statOfStat = table.addTextColumn(string.Empty, null, 480, 480);
		statOfStat.horAlignment = LORMETRO.Widgets.Table.Column.HorAlignment.CENTER;

		Column statValue = table.addTextColumn(string.Empty, null, 480, 480);
		statValue.horAlignment = LORMETRO.Widgets.Table.Column.HorAlignment.CENTER;
		table.initialize(this.onTableSelectedWithCol);
			
		// Each row uid is its index as a string, which is what the click handler prints back.
		for (int i = 0; i < datas.Count; i++)
		{
			Datum datum = Datum.Body(i.ToString());
			datum.elements.Add(datas[i]);
			datum.elements.Add(datas2[i]);
			table.data.Add(datum);
		}
			
		table.startRenderEngine();
		
	} 
	
	/// <summary>
	/// Column can be null when a click isn't tied to a column, hence the "N/A" fallback.
	/// </summary>
	void onTableSelectedWithCol(Datum datum, Column column)
	{
		var colIdx = "N/A";
		if (column != null) colIdx = column.idx.ToString(); 
		print("You Clicked: " + datum.uid + " Column: " + colIdx);
		
	}
	
    /// <summary>
    /// Immediate-mode version of the same stats; it has to be called from OnGUI, and each label
    /// sits yspace below the previous one.
    /// </summary>
    public void DrawStatsGUI(float xstart,float ystart,float width, float height,float yspace)
    {
		
		DisplayLabel(xstart,ystart,width,height,"Death: "+ GlobalsSingleton.Instance.NbDeath.ToString());
		ystart += yspace;
		
		DisplayLabel(xstart,ystart,width,height,"Kill: "+ GlobalsSingleton.Instance.NbKilled.ToString());
		ystart += yspace;

        DisplayLabel(xstart, ystart, width, height, "Death by gas: " + GlobalsSingleton.Instance.NdDeathByGasoline.ToString());
        ystart += yspace;

        DisplayLabel(xstart, ystart, width, height, "Best score: " + GlobalsSingleton.Instance.MaxScoreinaRow.ToString());
		ystart += yspace;
		
		DisplayLabel(xstart,ystart,width,height,"Total Drift Points: "+GlobalsSingleton.Instance.TotalDriftPoints.ToString());
		ystart += yspace;
		
		DisplayLabel(xstart,ystart,width,height,"Total Air Time: "+GlobalsSingleton.Instance.TotalAirTime.ToString());
		ystart += yspace;
		
		DisplayLabel(xstart,ystart,width,height,"Max alive time: "+GlobalsSingleton.Instance.MaxAlivetime.ToString());
		ystart += yspace;
			
		DisplayLabel(xstart,ystart,width,height,"Longest Drift: "+GlobalsSingleton.Instance.longestDrift.ToString());

    }
	
	public void DisplayLabel(float x,float y,float width, float height,string text)
	{
		GUI.Label (new Rect (x,y,width,height), text);
	}
}
