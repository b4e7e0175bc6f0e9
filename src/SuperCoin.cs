using UnityEngine;

public class SuperCoin : Photon.MonoBehaviour {

	private MeshRenderer meshRend;
	private Collider col;
	private GameObject[] SuperCoinSpawns;
	public bool Disabled;
	public float TimeDisabled=10f;
	private AudioSource audioSource;

	private System.Random r;


	// Use this for initialization
	void Start () 
	{

		audioSource=GetComponent<AudioSource>();
		SuperCoinSpawns=GameObject.FindGameObjectsWithTag("SuperCoinSpawn");
		meshRend=GetComponent<MeshRenderer>();
		col=GetComponent<Collider>();
		r = new System.Random();
	}


	public void ShowSuperCoinForAll()
	{
		// AllBuffered also replays the call to players who join later. The upper bound is
		// exclusive, so the index is 0..Length-1. At least one SuperCoinSpawn-tagged object must
		// exist.
		photonView.RPC("ShowSuperCoin",PhotonTargets.AllBuffered,r.Next(0,SuperCoinSpawns.Length));
	}
	public void HideSuperCoinForAll()
	{
		photonView.RPC("HideSuperCoin",PhotonTargets.AllBuffered);
	}

	/// <summary>
	/// Runs on every client. It plays the pickup sound and removes visibility and collision; the
	/// owner schedules the reappearance for all after TimeDisabled seconds.
	/// </summary>
	[PunRPC]
	public void HideSuperCoin()
	{
		audioSource.Play();
		Disabled=true;
		meshRend.enabled=false;
		col.enabled=false;
		if (photonView.isMine)
			Invoke("ShowSuperCoinForAll",TimeDisabled);
	}
	[PunRPC]
	public void ShowSuperCoin(int randn)
	{
		Disabled=false;
		meshRend.enabled=true;
		col.enabled=true;
		transform.position=SuperCoinSpawns[randn].transform.position;
	}
}
