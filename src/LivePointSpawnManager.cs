/*
 * Activates a random subset of the LivePoint-tagged objects in the scene. FindInstances must run
 * first: it rebuilds Instances and deactivates every entry. InitialSpawn and AddOnMap then call
 * AddRandom repeatedly, which picks an index not in ExcludedIds, activates that object and records
 * the index there.
 */
using System.Collections.Generic;
using UnityEngine;

public class LivePointSpawnManager : MonoBehaviour
{
	public List<GameObject> Instances = new List<GameObject>();

	public int NbActiveSimult = 3;

	public List<int> ExcludedIds = new List<int>();

	private void Start()
	{
	}

	public void FindInstances()
	{
		GameObject[] livePoints = GameObject.FindGameObjectsWithTag("LivePoint");
		Instances.Clear();
		for (int i = 0; i < livePoints.Length; i++)
		{
			Instances.Add(livePoints[i]);
			Instances[i].SetActive(false);
		}
	}

	public void AddOnMap(int nb)
	{
		for (int i = 0; i < nb; i++)
		{
			AddRandom();
		}
	}

	public void InitialSpawn()
	{
		for (int i = 0; i < NbActiveSimult; i++)
		{
			AddRandom();
		}
	}

	private void AddRandom()
	{
		// The integer overload of Random.Range excludes its upper bound, so with 5 instances it
		// returns 0 to 4.
		int randomId = Random.Range(0, Instances.Count);
		// Freeing the picked-up indices once all are used leaves the retry loop below a free index;
		// the active ones stay excluded.
		if (ExcludedIds.Count >= Instances.Count)
		{
			ExcludedIds.RemoveAll(id => !Instances[id].activeSelf);
		}
		while (ExcludedIds.Contains(randomId))
		{
			randomId = Random.Range(0, Instances.Count);
		}
		Instances[randomId].SetActive(true);
		ExcludedIds.Add(randomId);
	}
}
