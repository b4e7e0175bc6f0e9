/*
 * Holds a Row object reference and a three-field row type. Start does nothing.
 */
using UnityEngine;

public class TableDisplayer : MonoBehaviour {

	public class PlayerDataRow
	{
		string flagpath;

		string playername;

		string playerscore;

	}

	public GameObject Row;
	// Use this for initialization
	void Start () 
	{
		

	}




}
