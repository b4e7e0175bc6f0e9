/*
 * While listingMode is on, lists every Photon room with its player count and joins the room whose
 * button is clicked.
 */
using UnityEngine;

public class JoinInSpectatorMode : MonoBehaviour {

    void OnGUI() {
        if(!GlobalsSingleton.Instance.listingMode) 
            return;

        GUILayout.Label("spectator mode");
        
        foreach (RoomInfo game in PhotonNetwork.GetRoomList())
        {
            if (GUILayout.Button(game.name + " " + game.playerCount + "/" + game.maxPlayers))
                PhotonNetwork.JoinRoom(game.name);
        }
    }
}
