/*
 * Keeps an AI opponent in the room only while the local player is alone. On start, and whenever a
 * player joins or leaves, it spawns the AI through MyGameManager if no other players remain and
 * removes it otherwise.
 */
using UnityEngine;

public class ShowRoomInfo : Photon.MonoBehaviour {


	private MyGameManager GM;


    private bool noIA;


	// Use this for initialization
	void Start () 
	{
        // When noIA is true, every handler returns before touching the AI.
        if (noIA)
            return;

		GM=GameObject.FindWithTag("GameController").GetComponent<MyGameManager>();

		if(!photonView.isMine)
			this.enabled=false;

		if(PhotonNetwork.otherPlayers.Length==0)
		{
			GM.SpawnIAPlayer();
		}
		else
		{
			GM.RemoveIAPlayer();
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
        if (noIA)
            return;
		if(PhotonNetwork.otherPlayers.Length==0)
		{
            if (GM)
            {
                GM.SpawnIAPlayer();
            }
		}
		else
		{
			if(GM)
			{
				GM.RemoveIAPlayer();
			}
		}
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player) 
	{
        if (noIA)
            return;
		if(PhotonNetwork.otherPlayers.Length==0)
		{
			GM.SpawnIAPlayer();
			
		}
		else
		{
			GM.RemoveIAPlayer();
		}
	}

}
