/*
 * Turns its object about the vertical axis to face the main camera, or to face away when invert is
 * set, and does nothing while listingMode is on.
 */
using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour
{
	public Camera cameraToLookAt;

	public bool invert;

	private Transform target;

	private void Start()
	{
		if (GlobalsSingleton.Instance.listingMode)
		{
			return;
		}
		cameraToLookAt = Camera.main;
		target = Camera.main.transform;
	}

	private void Update()
	{
		if (!GlobalsSingleton.Instance.listingMode)
		{
			Vector3 look = target.position - transform.position;
			// Zeroing the height difference keeps the rotation level, so the object only turns
			// left or right.
			look.y = 0f;
			transform.rotation = Quaternion.LookRotation(look);
			if (invert)
			{
				transform.rotation = Quaternion.LookRotation(-look);
			}
		}
	}
}
