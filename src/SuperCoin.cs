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
		// AllBuffered also replays the call to players who join later.
		photonView.RPC("ShowSuperCoin",PhotonTargets.AllBuffered);
	}
	public void HideSuperCoinForAll()
	{
		photonView.RPC("HideSuperCoin",PhotonTargets.AllBuffered);
	}

	/// <summary>
	/// Runs on every client. It plays the pickup sound, removes visibility and collision, and
	/// schedules reappearance after TimeDisabled seconds.
	/// </summary>
	[PunRPC]
	public void HideSuperCoin()
	{
		audioSource.Play();
		Disabled=true;
		meshRend.enabled=false;
		col.enabled=false;
		Invoke("ShowSuperCoin",TimeDisabled);
	}
	[PunRPC]
	public void ShowSuperCoin()
	{
		Disabled=false;
		meshRend.enabled=true;
		col.enabled=true;
		// The upper bound is exclusive, so the index is 0..Length-1. At least one
		// SuperCoinSpawn-tagged object must exist.
		int randn=r.Next(0,SuperCoinSpawns.Length);
		transform.position=SuperCoinSpawns[randn].transform.position;
	}
}
