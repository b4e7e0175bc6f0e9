/*
 * Spins its object around the Z axis at a steady rate, in the negative direction.
 */
using UnityEngine;

public class LoaderRotater : MonoBehaviour
{
	public float rotationsPerSecond = 0.1f;

	private void Update()
	{
		// At 0.1 rotations per second and 60 fps, each frame subtracts 0.1 × 360 / 60 = 0.6
		// degrees.
		transform.eulerAngles -= Time.deltaTime * Vector3.forward * rotationsPerSecond * 360f;
	}
}
