using UnityEngine;

// Prefab "LifeManager" (Resources), created at Intro and kept across scenes; inspector: lifeNbMax.
/// <summary>
/// The player's lives (the battery): one is used per game, kept between starts in PlayerPrefs.
/// </summary>
public class LifeManager : MonoBehaviour
{
    private static LifeManager m_Instance = null;

    public static LifeManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(LifeManager)) as LifeManager;
                if (m_Instance == null)
                {
                    LifeManager prefab = Resources.Load("LifeManager", typeof(LifeManager)) as LifeManager;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }

    private const string LifeKey = "lifeNb";
    public int lifeNbMax = 5;
    public int lifeNb;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // A first start begins with a full battery.
        lifeNb = Mathf.Clamp(PlayerPrefs.GetInt(LifeKey, lifeNbMax), 0, lifeNbMax);
    }

    /// <summary>
    /// Adds nb lives (negative to use one), kept between 0 and lifeNbMax, and saves.
    /// </summary>
    public void AddLifeNb(int nb)
    {
        lifeNb = Mathf.Clamp(lifeNb + nb, 0, lifeNbMax);
        PlayerPrefs.SetInt(LifeKey, lifeNb);
        PlayerPrefs.Save();
        // Home's battery shows the new count at once.
        foreach (BatteryDisplay bd in FindObjectsOfType<BatteryDisplay>())
            if (bd.isHome) bd.DisplayBattery(false);
    }

    public void IncreaseAndSaveLifeNb()
    {
        AddLifeNb(1);
    }
}
