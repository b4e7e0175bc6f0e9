using UnityEngine;

/// <summary>
/// Keeps a reflection probe mirrored below the camera and re-renders it every frame.
/// </summary>
public class RealtimeReflection : MonoBehaviour {

	ReflectionProbe probe;
	public Transform TheCamera;

	// Use this for initialization
	void Awake () {
		probe = GetComponent<ReflectionProbe> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Mirrors the camera's height across y = 0, so a camera at y = 5 puts the probe at y = -5.
		transform.position = new Vector3(TheCamera.transform.position.x,TheCamera.transform.position.y*-1f,TheCamera.transform.position.z);
		probe.RenderProbe();

	}
}
