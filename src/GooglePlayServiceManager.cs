using UnityEngine;

// Prefab "GooglePlayServiceManager" (Resources), created at Intro and kept across scenes; no inspector fields.
/// <summary>
/// Google Play sign-in and leaderboards through Social.
/// </summary>
public class GooglePlayServiceManager : MonoBehaviour
{
    private static GooglePlayServiceManager m_Instance = null;

    public static GooglePlayServiceManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(GooglePlayServiceManager)) as GooglePlayServiceManager;
                if (m_Instance == null)
                {
                    GooglePlayServiceManager prefab = Resources.Load("GooglePlayServiceManager", typeof(GooglePlayServiceManager)) as GooglePlayServiceManager;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }

    public const string BestScoreBoard = "best_score";
    public const string KillsBoard = "kills";
    public const string AliveTimeBoard = "max_alive_time";
    public const string DriftBoard = "total_drift_points";

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Signs in; before the player has chosen a name, the account's name is the default one.
    /// </summary>
    public void SetPlayerName()
    {
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("Google Play sign-in " + (success ? Social.localUser.userName : "failed"));
            if (success && GlobalsSingleton.Instance.FirstRun)
                GlobalsSingleton.Instance.PlayerName = Social.localUser.userName;
        });
    }

    public void SubmitAll()
    {
        GlobalsSingleton g = GlobalsSingleton.Instance;
        Report(g.MaxScoreinaRow, BestScoreBoard);
        Report(g.NbKilled, KillsBoard);
        Report(g.MaxAlivetime, AliveTimeBoard);
        Report(g.TotalDriftPoints, DriftBoard);
    }

    public void SubmitKill()
    {
        Report(GlobalsSingleton.Instance.NbKilled, KillsBoard);
    }

    private void Report(long score, string board)
    {
        Social.ReportScore(score, board, ok =>
        {
            if (!ok) Debug.Log("Score not sent to " + board);
        });
    }
}
