using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps NbActiveFuelSimult random fuel pickups active, picked from every object tagged ItemFuel.
/// </summary>
public class FuelSpawnManager : MonoBehaviour 
{
    public List<GameObject> FuelInstances = new List<GameObject>();

    //The number of active fuel on Map at the same time
    public int NbActiveFuelSimult = 10;
    public List<int> ExcludedFuelIds = new List<int>();

	void Start () 
    {
	
	}

    /// <summary>
    /// Call this before any spawn: every found pickup starts inactive, and list indices are the ids
    /// used in ExcludedFuelIds.
    /// </summary>
    public void FindFuelInstances()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("ItemFuel");
        FuelInstances.Clear();
        for (int i = 0; i < go.Length; i++)
        {
            FuelInstances.Add(go[i]);
            FuelInstances[i].SetActive(false);
        }
    }

    public void AddFuelOnMap(int nb)
    {
        for (int i = 0; i < nb; i++)
        {
            AddRandomFuel();
        }
    }

    public void InitialSpawn()
    {
        for (int i = 0; i < NbActiveFuelSimult; i++)
        {
            AddRandomFuel();
        }
    }

    /// <summary>
    /// If FuelInstances is empty, Random.Range(0, 0) gives 0 and indexing the list throws.
    /// </summary>
    void AddRandomFuel()
    {

        int RandomID = Random.Range(0, FuelInstances.Count);
            
        //If all objects are active, we reset the excluded ID List
        if (ExcludedFuelIds.Count >= FuelInstances.Count) ExcludedFuelIds.RemoveAll(id => !FuelInstances[id].activeSelf);
            

        // Freeing the picked-up ids once the list is full leaves a free id while some pickup is
        // inactive, so this loop ends; the active ones stay excluded.
        while (//The randomID is in the excluded List
            ExcludedFuelIds.Contains(RandomID))
        {
            //Get Another random value
            RandomID = Random.Range(0, FuelInstances.Count);
        }
            
        //Good, activate it
        FuelInstances[RandomID].SetActive(true);
            
        //Add It in the ExcludedList
        ExcludedFuelIds.Add(RandomID);
	}
}
