/*
 * Shows the player's lifetime stats from GlobalsSingleton in two ways. On Start it fills two
 * parallel label and value lists and turns them into rows of a two-column LORMETRO table.
 * DrawStatsGUI draws the same eight lines with immediate-mode GUI labels stacked down the screen.
 * The table is a snapshot of the values read once in Start, while DrawStatsGUI reads them fresh on
 * every call.
 */
using UnityEngine;
using System.Collections.Generic;
using LORMETRO.Widgets.Table;
using DG.Tweening;
using UnityEngine.UI;

public class DisplayStats : MonoBehaviour {

	/// <summary>
	/// Taken from the same GameObject in Start, so this component needs a Table beside it before
	/// GenerateTable runs.
	/// </summary>
	LORMETRO.Widgets.Table.Table table;
	
	/// <summary>
	/// Labels and values are kept in two parallel lists; row i pairs statLabels[i] with statValues[i], so
	/// both must be filled in the same order.
	/// </summary>
	List<string> statLabels = new List<string>();
	List<string> statValues = new List<string>();
	
	void  Start(){
		table = GetComponent<LORMETRO.Widgets.Table.Table>();
		statLabels.Clear();
		GenerateList();
		GenerateTable();
	}

	void GenerateList()
	{

		statLabels.Add("Death: ");
		statLabels.Add("Kill: ");	
		statLabels.Add("Death by gas: ");	
		statLabels.Add("Best score: ");	
		statLabels.Add("Total Drift Points: ");	
		statLabels.Add("Total Air Time: ");	
		statLabels.Add("Max alive time: ");	
		statLabels.Add("Longest Drift: ");

		// Values must be added in exactly the same order as the labels above, because
		// GenerateTable pairs them by index; float stats such as TotalAirTime print with their
		// decimals.
		statValues.Add(GlobalsSingleton.Instance.NbDeath.ToString());
		statValues.Add(GlobalsSingleton.Instance.NbKilled.ToString());	
		statValues.Add(GlobalsSingleton.Instance.NdDeathByGasoline.ToString());	
		statValues.Add(GlobalsSingleton.Instance.MaxScoreinaRow.ToString());	
		statValues.Add(GlobalsSingleton.Instance.TotalDriftPoints.ToString());
		statValues.Add(GlobalsSingleton.Instance.TotalAirTime.ToString());	
		statValues.Add(GlobalsSingleton.Instance.MaxAlivetime.ToString());
		statValues.Add(GlobalsSingleton.Instance.longestDrift.ToString());
	}

	void GenerateTable(){

		// Order matters here: reset first, then define both columns, then initialize with the
		// click callback, and only then add rows and start rendering.
		table.reset();
			
		Column statLabel = table.addTextColumn(string.Empty, null, 480, 480);
		statLabel.horAlignment = LORMETRO.Widgets.Table.Column.HorAlignment.CENTER;

		Column statValue = table.addTextColumn(string.Empty, null, 480, 480);
		statValue.horAlignment = LORMETRO.Widgets.Table.Column.HorAlignment.CENTER;
		table.initialize(this.onTableSelectedWithCol);
			
		for (int i = 0; i < statLabels.Count; i++)
		{
			// Each row's uid is its index as text, e.g. the "Best score: " row gets "3", which is
			// what the click handler prints back.
			Datum datum = Datum.Body(i.ToString());
			datum.elements.Add(statLabels[i]);
			datum.elements.Add(statValues[i]);
			table.data.Add(datum);
		}
			
		table.startRenderEngine();
		
	} 
	
	/// <summary>
	/// Table click callback that only logs; column can be null, in which case "N/A" is printed
	/// instead of a column index.
	/// </summary>
	void onTableSelectedWithCol(Datum datum, Column column)
	{
		var colIdx = "N/A";
		if (column != null) colIdx = column.idx.ToString(); 
		print("You Clicked: " + datum.uid + " Column: " + colIdx);
		
	}
	
    /// <summary>
    /// Draws eight labels at the same x, moving down by yspace after each one, e.g. ystart 10 and
    /// yspace 30 put the last label at 10 + 7 * 30 = 220; GUI.Label only works when this is called
    /// from OnGUI.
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
	
	/// <summary>
	/// Thin wrapper so every stat line is drawn with the same rectangle size.
	/// </summary>
	public void DisplayLabel(float x,float y,float width, float height,string text)
	{
		GUI.Label (new Rect (x,y,width,height), text);
	}
}
