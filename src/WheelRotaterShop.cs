/*
 * Spins the object around its local x axis at a set number of turns per second.
 */
using UnityEngine;

public class WheelRotaterShop : MonoBehaviour {
	public float rotationsPerSecond;

	void Update () {
		// Example: 0.5 turns per second is 180 degrees per second.
		transform.Rotate(Time.deltaTime * Vector3.right * rotationsPerSecond * 360);
	}
}
