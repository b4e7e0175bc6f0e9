/*
 * Shows one leaderboard row with a name, a score and a flag, which is picked by freezing a shared
 * flag animation at the country's index. Start must run before SetRowDisplayer because it finds
 * CountryData and stops the animator.
 */
using UnityEngine.UI;
using UnityEngine;

public class RowDisplayer : MonoBehaviour
{
    public Image FlagPic;

    public Text PlayerName;
    public Text PlayerScore;

    public Animator _animator;
    public float TimeToGo;
    float nbFlags = 233;
    float realTimeToGo;
    CountryData countryDataScript;

    // Use this for initialization
    void Start ()
    {
        countryDataScript = GameObject.Find("CountryData").GetComponent<CountryData>();
        _animator = this.GetComponentInChildren<Animator>();
        _animator.speed = 0;
    }

    /// <summary>
    /// An unknown code gives index -1 and falls back to the index of "XX", so the row still gets a
    /// flag frame.
    /// </summary>
    public void SetRowDisplayer(string pName, string pScore, string pFlag)
    {
        PlayerName.text = pName;
        PlayerScore.text = pScore;
        FlagPic.enabled = true;
        TimeToGo = countryDataScript.GetCountryIndexFromCode(pFlag);
        if (TimeToGo == -1)
        {
            TimeToGo = countryDataScript.GetCountryIndexFromCode("XX");
        }
        AssignFlag();
    }

    public void ClearRow()
    {
        FlagPic.enabled = false;
        PlayerName.text = string.Empty;
        PlayerScore.text = string.Empty;
    }

    void AssignFlag()
    {
        // The country index becomes a normalized animation time, so index 10 gives 10 / 233 ≈
        // 0.043. Speed 0 then holds that frame.
        realTimeToGo = TimeToGo / nbFlags;
        _animator.Play("FlagAnimatedUi", -1, realTimeToGo);
        _animator.speed = 0;
    }
}
