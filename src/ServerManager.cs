using UnityEngine;

// Prefab "ServerManager" (Resources), created at Intro and kept across scenes; no inspector fields.
/// <summary>
/// Ad settings that AdmobManager reads: an interstitial every Frequence games (0 turns them off),
/// shown Delayvar seconds after it is asked for.
/// </summary>
public class ServerManager : MonoBehaviour
{
    private static ServerManager m_Instance = null;

    public static ServerManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(ServerManager)) as ServerManager;
                if (m_Instance == null)
                {
                    ServerManager prefab = Resources.Load("ServerManager", typeof(ServerManager)) as ServerManager;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }

    public static int Frequence = 3;
    public static float Delayvar = 2f;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
