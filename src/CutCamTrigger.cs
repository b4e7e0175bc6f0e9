/*
 * Switches ActionCamera to its own view when a collider tagged CameraTrigger enters this trigger
 * and back to the main camera when it leaves; every enter and exit is logged with the other
 * object's name.
 */
using UnityEngine;

public class CutCamTrigger : MonoBehaviour {

    public ActionCamera Ac;

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Trigger avec " + other.transform.name);
        if (other.tag == "CameraTrigger")
        {
            Ac.CutToThisCamera();
        }
    }

    void OnTriggerExit(Collider other)
    {
        Debug.Log("Trigger avec " + other.transform.name);
        if (other.tag == "CameraTrigger")
        {
            Ac.CutToMainCamera();
        }
    }
}
