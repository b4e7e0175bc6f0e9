/*
 * Lazy singleton that reports whether a network connection is available. Instance first searches
 * the scene, then instantiates the CheckConnectionManager prefab from Resources, and Start keeps
 * the object alive across scene loads. On Android the check calls a Java bridge class through JNI;
 * on every other platform it returns true.
 */
using UnityEngine;

/**
 * This class should run every time a connection test must be performed somewhere in the program.
 */
public class CheckConnectionManager : MonoBehaviour
{
    public CheckConnectionManager() { }

    private static CheckConnectionManager m_Instance = null;
    public static CheckConnectionManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(CheckConnectionManager)) as CheckConnectionManager;
                if (m_Instance == null)
                {
                    CheckConnectionManager prefab = Resources.Load("CheckConnectionManager", typeof(CheckConnectionManager)) as CheckConnectionManager;
                    m_Instance = Instantiate(prefab);
                }
            }
            return m_Instance;
        }
    }
   
     
    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(this);
    }

    public bool isNetworkAvailable()
    {
        if (Application.platform == RuntimePlatform.Android) {
            // The calling thread is attached to the Java VM before the JNI object is created and
            // called.
            AndroidJNI.AttachCurrentThread();
            AndroidJavaObject obj = new AndroidJavaObject("com.chris.androidnetworkcheck.Bridge");
            return obj.Call<bool>("isNetworkAvailable");
        }
        return true;
    }
}
