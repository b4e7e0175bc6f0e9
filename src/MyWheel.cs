/*
 * Tracks ground contact for one wheel: any collision start sets isGrounded and any collision end
 * clears it, logging both events.
 */
using UnityEngine;

public class MyWheel : MonoBehaviour
{
	public bool isGrounded;

	private void OnCollisionEnter(Collision col)
	{
		Debug.Log("on col enter ");
		isGrounded = true;
	}

	private void OnCollisionExit(Collision col)
	{
		Debug.Log("on col exit");
		isGrounded = false;
	}
}
