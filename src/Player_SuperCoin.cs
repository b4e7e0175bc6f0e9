/*
 * On the owning client, touching a trigger tagged SuperCoin hides the spawned coin for everyone
 * through its SuperCoin script and adds the big coin points to the local player's score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Player_SuperCoin : Photon.MonoBehaviour
{
	// Pour la gestion de la balle
	private GameObject SuperCoin;
	private SuperCoin SuperCoinScript;
	private Transform mTransform;
	
	private float forcePower = 50f; // puissance de la balle

	void Start()
	{
		if (!photonView.isMine) return;
		mTransform = GetComponent<Transform>();
		if (SuperCoin == null)
			SuperCoin = GameObject.Find("SuperCoin(Clone)");
		if (SuperCoin != null)
			SuperCoinScript = SuperCoin.GetComponent<SuperCoin>();
	}

	void OnTriggerEnter(Collider col)
	{
		if (!photonView.isMine) return;
		if (col.tag == "SuperCoin")
		{
			// Looked up again at pickup in case the coin spawned after Start.
			if (SuperCoin == null)
				SuperCoin = GameObject.Find("SuperCoin(Clone)");
			if (SuperCoinScript == null)
				SuperCoinScript = SuperCoin.GetComponent<SuperCoin>();

			SuperCoinScript.HideSuperCoinForAll();
			PhotonNetwork.player.AddScore(MyGlobals.pointsWhenPickUpBigCoin);
		}
	}
}
