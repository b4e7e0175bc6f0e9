using System;
using System.Collections.Generic;
using UnityEngine;

// Home and GameScene: object "CountryData" (RowDisplayer finds it by name); no inspector fields. List: StreamingAssets/Countries.csv.
/// <summary>
/// The countries the player can pick, read once from the shipped list
/// (code;name;languages separated by commas;region), "XX" standing for any other country.
/// </summary>
public class CountryData : MonoBehaviour
{
    private static CountryInfo[] countries;

    public CountryInfo[] GetCountryInfos()
    {
        if (countries == null)
        {
            List<CountryInfo> list = new List<CountryInfo>();
            foreach (string[] row in Tools3WG.ReadSheet("Countries.csv"))
            {
                if (row.Length < 4) continue;
                list.Add(new CountryInfo { countryCode = row[0], countryName = row[1], languages = row[2].Split(','), region = row[3] });
            }
            countries = list.ToArray();
        }
        return countries;
    }

    /// <summary>
    /// Position of the country in the list (its flag), or -1 when the code is unknown.
    /// </summary>
    public int GetCountryIndexFromCode(string code)
    {
        CountryInfo[] list = GetCountryInfos();
        for (int i = 0; i < list.Length; i++)
        {
            if (string.Equals(list[i].countryCode, code, StringComparison.OrdinalIgnoreCase)) return i;
        }
        return -1;
    }
}

[Serializable]
public class CountryInfo
{
    public string countryCode;
    public string countryName;
    // Language tags such as "fr-FR"; the first is the country's main language.
    public string[] languages;
    // Photon region group: Europe, Asia, North America, South America, Africa or Oceania.
    public string region;
}
