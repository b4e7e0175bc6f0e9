using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Same pattern as fuel, for ItemHealth objects, with 3 active at once by default.
/// </summary>
public class HealthSpawnManager : MonoBehaviour 
{
    public List<GameObject> HealthInstances = new List<GameObject>();

    //The number of active health on Map at the same time
    public int NbActiveHealthSimult = 3;
    public List<int> ExcludedHealthIds = new List<int>();

	void Start () 
    {
	
	}

    /// <summary>
    /// Must run before spawning; each index in HealthInstances is the id stored in
    /// ExcludedHealthIds.
    /// </summary>
    public void FindHealthInstances()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("ItemHealth");
        HealthInstances.Clear();
        for (int i = 0; i < go.Length; i++)
        {
            HealthInstances.Add(go[i]);
            HealthInstances[i].SetActive(false);
        }
    }

    public void AddHealthOnMap(int nb)
    {
        for (int i = 0; i < nb; i++)
        {
            AddRandomHealth();
        }
    }

    public void InitialSpawn()
    {
        for (int i = 0; i < NbActiveHealthSimult; i++)
        {
            AddRandomHealth();
        }
    }

    void AddRandomHealth()
    {

        int RandomID = Random.Range(0, HealthInstances.Count);

        //If all objects are active, we reset the excluded ID List
        if (ExcludedHealthIds.Count >= HealthInstances.Count) ExcludedHealthIds.RemoveAll(id => !HealthInstances[id].activeSelf);


        while (//The randomID is in the excluded List
            ExcludedHealthIds.Contains(RandomID))
        {
            //Get Another random value
            RandomID = Random.Range(0, HealthInstances.Count);
        }

        //Good, activate it
        HealthInstances[RandomID].SetActive(true);

        //Add It in the ExcludedList
        ExcludedHealthIds.Add(RandomID);
    }
}
