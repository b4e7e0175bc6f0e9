using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Claims the networked ball for the local car when it touches it.
/// </summary>
public class Player_Ball : Photon.MonoBehaviour
{
	// Pour la gestion de la balle
	private GameObject Ball;
	private Ball BallScript;
	private Transform mTransform;
	
	private float forcePower = 50f; // puissance de la balle

	void Start()
	{
		if (!photonView.isMine) return;
		mTransform = GetComponent<Transform>();
		Ball = GameObject.Find("Ball(Clone)");
		BallScript = Ball.GetComponent<Ball>();
	
	}

	void OnCollisionEnter(Collision col)
	{
		if (!photonView.isMine) return;
		// Only a car that does not already own the ball asks for ownership, so repeated touches
		// send nothing.
		if (col.collider.tag == "Ball" && playerHasTheBall() == false) 
		{  
			BallScript.SetNewOwnerForAll (transform.name, PhotonNetwork.player);
		}
	}

	bool playerHasTheBall()
	{  // c'est la seul methode sûr pour savoir qui a la balle
		return BallScript.myOwner == transform;
	}
}
