using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;

// GameScene: object "GameController" (tag GameController, with FuelSpawnManager, HealthSpawnManager, LivePointSpawnManager); inspector: FaderCg, CarPrefabs, IAPrefab. Trailer: CarTransform.
/// <summary>
/// Runs one game: loads the room's map, spawns the local car and the bot, counts the game at death
/// and leaves for Home.
/// </summary>
public class MyGameManager : MonoBehaviour
{
    // Covers the screen while connecting; hidden once the car is spawned.
    public CanvasGroup FaderCg;
    // Map scene of the room, set by RCC_PhotonManager before SpawnPlayer.
    public string nextSceneName = "map1";
    // Car prefab names indexed by GlobalsSingleton.SelectedCar.
    public string[] CarPrefabs = { "buggy", "zodiac", "yitiao", "salda", "solabi", "joga" };
    public string IAPrefab = "IA";
    public Transform CarTransform;

    private GameObject IAPlayer;
    private bool gameCounted;
    private bool goingHome;

    /// <summary>
    /// Loads the map additively, then spawns the selected car; useLife takes a life unless credits
    /// are unlimited.
    /// </summary>
    public void SpawnPlayer(bool useLife)
    {
        SceneManager.LoadScene(nextSceneName, LoadSceneMode.Additive);
        StartCoroutine(SpawnWhenMapLoaded(useLife));
    }

    private IEnumerator SpawnWhenMapLoaded(bool useLife)
    {
        // The map is built at the end of this frame; its spawn points (tag Respawn) are waited for.
        yield return null;
        for (int i = 0; i < 10 && GameObject.FindWithTag("Respawn") == null; i++)
            yield return null;

        GameObject[] spawns = GameObject.FindGameObjectsWithTag("Respawn");
        Transform spawn = spawns.Length > 0 ? spawns[Random.Range(0, spawns.Length)].transform : transform;
        int carId = Mathf.Clamp(GlobalsSingleton.Instance.SelectedCar, 0, CarPrefabs.Length - 1);
        GameObject car = PhotonNetwork.Instantiate(CarPrefabs[carId], spawn.position, spawn.rotation, 0);
        CarTransform = car.transform;
        gameCounted = false;

        if (useLife && !GlobalsSingleton.Instance.UnlimitedCredit)
        {
            LifeManager.Instance.AddLifeNb(-1);
            // The game's battery drains by the life just used, then hides.
            FindObjectOfType<BatteryDisplay>().UnloadBattery(true);
        }

        FindObjectOfType<SmoothFollow>().SetPlayerCar(CarTransform);
        foreach (ActionCamera ac in FindObjectsOfType<ActionCamera>())
            ac.PlayerCar = CarTransform;

        DirftIndicator drift = FindObjectOfType<DirftIndicator>();
        DriftPointsVisual driftVisual = car.GetComponentInChildren<DriftPointsVisual>();
        if (drift != null && driftVisual != null)
        {
            drift.SetPlayer(PhotonNetwork.player);
            drift.SetCar(car.GetComponent<RCC_CarControllerV3>(), driftVisual);
        }

        MiniMapFollower miniMap = FindObjectOfType<MiniMapFollower>();
        if (miniMap != null)
            miniMap.SetTarget(CarTransform);

        // Each manager hides every pickup of its tag, then shows its number of them.
        FuelSpawnManager fuel = GetComponent<FuelSpawnManager>();
        fuel.FindFuelInstances();
        if (fuel.FuelInstances.Count > 0) fuel.InitialSpawn();
        HealthSpawnManager health = GetComponent<HealthSpawnManager>();
        health.FindHealthInstances();
        if (health.HealthInstances.Count > 0) health.InitialSpawn();
        LivePointSpawnManager livePoints = GetComponent<LivePointSpawnManager>();
        livePoints.FindInstances();
        if (livePoints.Instances.Count > 0) livePoints.InitialSpawn();

        Tools3WG.HideMeThatFuckingCanvas(FaderCg, false);
    }

    /// <summary>
    /// The local car died: the game is counted once, cars unlock by games played, progress saved.
    /// </summary>
    public void Dead(GameObject player)
    {
        if (gameCounted) return;
        gameCounted = true;
        GlobalsSingleton.Instance.NbGamePlayed++;
        GlobalsSingleton.Instance.CheckIfUnlockCar();
        GlobalsSingleton.Instance.SaveProgress();
    }

    /// <summary>
    /// Leaves on purpose (no disconnect message), saves and loads Home.
    /// </summary>
    public void GoHome(object arg = null)
    {
        if (goingHome) return;
        goingHome = true;
        GlobalsSingleton.Instance.DisconnectOnPurpose = true;
        PhotonNetwork.Disconnect();
        GlobalsSingleton.Instance.SaveProgress();
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// One local bot (no PhotonView), at the spawn point farthest from the player's car.
    /// </summary>
    public void SpawnIAPlayer()
    {
        if (IAPlayer != null) return;
        Transform spawn = transform;
        float best = -1;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Respawn"))
        {
            float d = CarTransform != null ? Vector3.Distance(go.transform.position, CarTransform.position) : 0;
            if (d > best)
            {
                best = d;
                spawn = go.transform;
            }
        }
        GameObject prefab = Resources.Load(IAPrefab, typeof(GameObject)) as GameObject;
        IAPlayer = Instantiate(prefab, spawn.position, spawn.rotation);
    }

    public void RemoveIAPlayer()
    {
        if (IAPlayer != null) Destroy(IAPlayer);
        IAPlayer = null;
    }
}
