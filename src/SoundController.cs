using UnityEngine;

// GameScene: object "SoundController" with an AudioSource holding the trick sound; inspector: TricksSound (that AudioSource).
/// <summary>
/// Sounds of the game that scripts on the car ask for.
/// </summary>
public class SoundController : MonoBehaviour
{
    private static SoundController m_Instance = null;

    public static SoundController instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = FindObjectOfType(typeof(SoundController)) as SoundController;
            return m_Instance;
        }
    }

    public AudioSource TricksSound;

    /// <summary>
    /// Played when a trick lands.
    /// </summary>
    public void PlayOnTricksSound()
    {
        if (TricksSound == null)
            TricksSound = GetComponent<AudioSource>();
        TricksSound.Play();
    }
}
