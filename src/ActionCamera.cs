/*
 * Keeps a secondary camera switched off until CutToThisCamera swaps it in for the follow camera,
 * then turns it toward the player's car every frame. CutToMainCamera reverses the swap.
 */
using UnityEngine;

public class ActionCamera : MonoBehaviour {

	public Transform PlayerCar;
	public Transform FollowCam;
	private AudioListener AudioListener;
	private Camera _cam;
    private bool Looking = false;

    // Use this for initialization
    void Start () {

		AudioListener = GetComponent<AudioListener> ();
		_cam = GetComponent<Camera> ();
		// Both start off so that only the follow camera renders until a cut.
		AudioListener.enabled = false;
		_cam.enabled=false;

		FollowCam = FindObjectOfType<UnityStandardAssets.Utility.SmoothFollow> ().transform;
		PlayerCar = FindObjectOfType<MyGameManager> ().CarTransform;

	}

	void Update () {

        // Aiming runs only between the two cut calls.
        if (!Looking)
            return;


		transform.LookAt (PlayerCar);
	}

    public void CutToThisCamera()
    {
        Looking = true;
        Debug.Log("Cut Caméra");

        // The follow camera is deactivated as a whole object, not just its Camera.
        FollowCam.gameObject.SetActive(false);
        AudioListener.enabled = true;
        _cam.enabled = true;
    }

    public void CutToMainCamera()
    {
        Looking = false;
        Debug.Log("UnCut Caméra");
        FollowCam.gameObject.SetActive(true);
        AudioListener.enabled = false;
        _cam.enabled = false;
    }
}
