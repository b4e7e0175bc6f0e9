/*
 * Keeps its object over the followed target in X and Z at its own fixed height, tilted 90 degrees
 * on X and turned to match the target's heading.
 */
using UnityEngine;

public class MiniMapFollower : MonoBehaviour
{
	public Transform ToFollow;

	public void SetTarget(Transform t)
	{
		ToFollow = t;
	}

	private void Update()
	{
		if (ToFollow != null)
		{
			transform.position = new Vector3(ToFollow.position.x, transform.position.y, ToFollow.transform.position.z);
			transform.eulerAngles = new Vector3(90f, ToFollow.transform.eulerAngles.y, 0f);
		}
	}
}
