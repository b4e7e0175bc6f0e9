using System;
using UnityEngine;

// Prefab "TranslateManager" (Resources), created at Intro and kept across scenes; no inspector fields. Sheet: StreamingAssets/Translation.csv.
/// <summary>
/// The game's 27 texts in the language of the player's country, read from the translation sheet
/// (code;name;language;27 texts, as TraductionCSV lays it out); English when the country has no row.
/// </summary>
public class TranslateManager : MonoBehaviour
{
    private static TranslateManager m_Instance = null;

    public static TranslateManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(TranslateManager)) as TranslateManager;
                if (m_Instance == null)
                {
                    TranslateManager prefab = Resources.Load("TranslateManager", typeof(TranslateManager)) as TranslateManager;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }

    public const int NbTexts = 27;
    public string[] GameTexts = new string[NbTexts];

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LoadTexts();
    }

    /// <summary>
    /// Called again when the player picks a country.
    /// </summary>
    public void LoadTexts()
    {
        string code = GlobalsSingleton.Instance.PlayerCountryCode;
        string[] own = null;
        string[] english = null;
        foreach (string[] row in Tools3WG.ReadSheet("Translation.csv"))
        {
            if (row.Length < 3) continue;
            if (own == null && row[0] == code) own = row;
            if (english == null && row[2].StartsWith("en", StringComparison.OrdinalIgnoreCase)) english = row;
        }
        string[] texts = own ?? english;
        for (int i = 0; i < NbTexts; i++)
        {
            GameTexts[i] = texts != null && i + 3 < texts.Length ? texts[i + 3] : string.Empty;
        }
    }
}
