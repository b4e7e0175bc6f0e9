/*
 * Runs the floating drift score over a car. Once Started is set, each frame turns the text
 * container toward TargetCam. While IsDrifting is true, it shows the child objects with
 * ActualDrift as text; otherwise it hides them. Other scripts set these public fields.
 */
using UnityEngine;
using DG.Tweening;

public class DriftPointsVisual : MonoBehaviour 
{
    public Transform TargetCam;
    public bool Started;
    public bool IsDrifting;
    public GameObject Objects; //Child Objects
    public TextMesh DriftText;
    public float ActualDrift;
    public Transform TextContainer;

    public void CancelTheDrift()
    {
        // Update overwrites this text on the next frame while IsDrifting stays true, so the
        // message only remains if drifting is cleared.
        DriftText.text = "Crashed !\n No Drift Points";
    }

    void Update() 
    {
        if (!Started) return;

        //Look At the camera everytime
        TextContainer.transform.LookAt(TargetCam);

        if (IsDrifting)
        {
            Objects.gameObject.SetActive(true);
            DriftText.text = ActualDrift.ToString();
        }
        else
        {
            Objects.gameObject.SetActive(false);
        }
    }
}
