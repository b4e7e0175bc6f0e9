/*
 * Free-flying spectator camera. Start hides the objects named GameCanvas and RCCMainCamera when
 * they are found, and Update moves this object along the camera's own axes with WASD, plus E and Q
 * for up and down.
 */
using UnityEngine;

public class Spectator : MonoBehaviour {


	public Camera cam;

	public int speed=20;
	// Use this for initialization
	void Start () {

		var canvaslevel=GameObject.Find("GameCanvas");
		var camera=GameObject.Find("RCCMainCamera");
		if(canvaslevel)
			canvaslevel.SetActive(false);
		if(camera)
			camera.SetActive(false);
		cam=GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update () {
		// Each key adds speed times deltaTime along its axis, so opposite keys cancel and
		// diagonals add up. W and D together at speed 20 move about 28.3 units per second.
		if(Input.GetKey (KeyCode.A))
		{
			transform.position=transform.position+cam.transform.right*-1f*speed*Time.deltaTime;
		}
		if(Input.GetKey (KeyCode.S))
		{
			transform.position=transform.position+cam.transform.forward*-1f*speed*Time.deltaTime;
		}
		if(Input.GetKey (KeyCode.D))
		{
			transform.position=transform.position+cam.transform.right*1f*speed*Time.deltaTime;
		}
		if(Input.GetKey (KeyCode.W))
		{
			transform.position=transform.position+cam.transform.forward*1f*speed*Time.deltaTime;
		}
		if(Input.GetKey (KeyCode.E))
		{
			transform.position=transform.position+cam.transform.up*1f*speed*Time.deltaTime;
		}
		if(Input.GetKey (KeyCode.Q))
		{
			transform.position=transform.position+cam.transform.up*-1f*speed*Time.deltaTime;
		}
	}
}
