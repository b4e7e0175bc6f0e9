using UnityEngine;
using UnityEngine.UI;

public class AnimateServerConText : MonoBehaviour
{
    private Text txt;
    // Use this for initialization
    void Start()
    {
        // txt stays null if this object has no Text component.
        txt = GetComponent<Text>();
    }
}
