using UnityEngine;

// Home: on the "PlayersCountry" canvas object (CanvasGroup, active, alpha 0); inspector: countryData (Home's CountryData). Its country buttons call ChooseCountry(code).
/// <summary>
/// The country picker: sets the player's country and the region of its game server.
/// </summary>
public class CountryChooser : MonoBehaviour
{
    public CountryData countryData;

    void Start()
    {
        // MyGlobals is not saved: on later starts the region comes back from the saved country.
        CountryInfo saved = FindCountry(GlobalsSingleton.Instance.PlayerCountryCode);
        if (saved != null)
            MyGlobals.PlayerRegion = saved.region;
    }

    /// <summary>
    /// Unknown codes are ignored; a known one is saved, the texts switch to its language and Home
    /// is shown.
    /// </summary>
    public void ChooseCountry(string code)
    {
        CountryInfo country = FindCountry(code);
        if (country == null)
        {
            Debug.Log("Unknown country " + code);
            return;
        }
        GlobalsSingleton.Instance.PlayerCountryName = country.countryName;
        GlobalsSingleton.Instance.PlayerCountryCode = country.countryCode;
        MyGlobals.PlayerRegion = country.region;
        GlobalsSingleton.Instance.SaveProgress();
        TranslateManager.Instance.LoadTexts();
        FindObjectOfType<HomeManager>().ShowHome();
    }

    private CountryInfo FindCountry(string code)
    {
        if (countryData == null)
            countryData = FindObjectOfType<CountryData>();
        int i = countryData.GetCountryIndexFromCode(code);
        return i < 0 ? null : countryData.GetCountryInfos()[i];
    }
}
