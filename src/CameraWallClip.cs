/*
 * Zooms the parent SmoothFollow in whenever any collider enters this trigger and back out when one
 * leaves.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class CameraWallClip : MonoBehaviour {

    public SmoothFollow camScript;

	// Use this for initialization
	void Start () {
 camScript = GetComponentInParent<SmoothFollow>(); 
	}
	
	void OnTriggerEnter(Collider col)
	{
		camScript.Zoom();
	}
	void OnTriggerExit()
	{
		camScript.Unzoom();
	}
}
