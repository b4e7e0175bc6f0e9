using UnityEngine;
using UnityEngine.UI;

// Home: on the "NameInput" canvas object (CanvasGroup, active, alpha 0); inspector: NameField (its InputField). Its OK button calls ValidateName.
/// <summary>
/// The name input, shown on the first start and by Settings > change nickname.
/// </summary>
public class NameChooser : MonoBehaviour
{
    // Cleared by HomeManager for returning players and after the first validation.
    public bool firsttime = true;
    public InputField NameField;

    /// <summary>
    /// Takes the typed name, trimmed, as the player's name; an empty name is not taken and the input
    /// stays open.
    /// </summary>
    public void ValidateName()
    {
        string typed = (NameField.text ?? string.Empty).Trim();
        if (typed == string.Empty)
        {
            Debug.Log("Empty name not taken");
            return;
        }
        GlobalsSingleton.Instance.PlayerName = typed;
        GlobalsSingleton.Instance.SaveProgress();
        FindObjectOfType<HomeManager>().ShowFlag(firsttime);
        firsttime = false;
    }
}
