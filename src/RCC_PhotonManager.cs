/*
 * Drives the connection flow to Photon. It checks for a network, connects to a region chosen from
 * the player's region setting and joins a random room, creating one with a random map when none
 * can be joined. On joining, the room's map property picks the scene the game manager loads next
 * and the local vehicle is spawned, while the room's creator also spawns the shared ball and super
 * coin. Without a network, and after an unplanned disconnect, a message window offers a retry or a
 * return to the Home scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using I2.Loc;
using P31.WF;
using Random = System.Random;
using DG.Tweening;

/// <summary>
/// This is a sample script that connects to Photon Cloud and spawns required gameobjects.
/// </summary>
public class RCC_PhotonManager : MonoBehaviour {
    // The spawn point of the vehicle.
    public Transform spawnPoint;

    // Start button.
    public GameObject startButton;

    // Chat window for multiplayer.
    public GameObject chat;
    public MyGameManager gm;
    UnityEngine.UI.Text faderTxt;
    // Spectator prefab for non playing users.
    public GameObject spectatorPref;

    Transform BallStart;

    void Start() {
        if (gm && gm.FaderCg) {
            faderTxt = gm.FaderCg.GetComponentInChildren<UnityEngine.UI.Text>();
        }
        chat.SetActive(false);
        TryToConnect();
    }

    /// <summary>
    /// Takes an unused argument so it can serve as the message window's RETRY callback; it
    /// disconnects first so every attempt starts from a closed connection.
    /// </summary>
    void TryToConnect(object arg = null) {
        MessageWindow.HideMessage();
        PhotonNetwork.Disconnect();
        if (faderTxt) {
            faderTxt.text = "CONNECTING TO SERVER\nPLEASE WAIT";
        }
        StartCoroutine("LaunchConnection");
    }

    IEnumerator LaunchConnection() {
        yield return new WaitForSeconds(0.1f);
        if (CheckConnectionManager.Instance.isNetworkAvailable()) {
            Debug.Log("Got Internet Connection");
            ConnectToServer();
        } else {
            Debug.Log("No Internet Connection " + IsWindowsMessageInited());
            if (faderTxt) {
                faderTxt.text = string.Empty;
            }
            // The message window may not be ready yet at startup; the coroutine then checks each
            // frame until it is and shows the same message.
            if (IsWindowsMessageInited())
                MessageWindow.ShowMessage("No Network", TranslateManager.Instance.GameTexts[23], TryToConnect, "RETRY");
            else
                StartCoroutine("RetryAfterMessageWindowsIsInited");
        }
    }

    IEnumerator RetryAfterMessageWindowsIsInited() {
        yield return new WaitUntil(() => {
            return IsWindowsMessageInited();
        });
        MessageWindow.ShowMessage("No Network", TranslateManager.Instance.GameTexts[23], TryToConnect, "RETRY");
        Debug.Log("ok MEssage windows is inited");
    }

    bool IsWindowsMessageInited() {
        return MessageWindow.isInited;
    }

    void ConnectToServer() {
        print("Connecting To Photon Server");
        PhotonNetwork.Disconnect();
        GlobalsSingleton.Instance.DisconnectOnPurpose = false;
        CloudRegionCode regionCode;
        // Europe, Africa and any unlisted value go to eu, both Americas to us, Asia to asia and
        // Oceania to au.
        switch (MyGlobals.PlayerRegion) {
            case "Europe":
                regionCode = CloudRegionCode.eu;
                break;
            case "Asia":
                regionCode = CloudRegionCode.asia;
                break;
            case "North America":
                regionCode = CloudRegionCode.us;
                break;
            case "Africa":
                regionCode = CloudRegionCode.eu;
                break;
            case "South America":
                regionCode = CloudRegionCode.us;
                break;
            case "Oceania":
                regionCode = CloudRegionCode.au;
                break;
            default:
                regionCode = CloudRegionCode.eu;
                break;
        }

        GlobalsSingleton.Instance.LogPage("Connect to: " + regionCode.ToString() + " Server ");
        // The game version is sent with the connection, so only clients with the same version meet
        // in rooms.
        PhotonNetwork.ConnectToRegion(regionCode, MyGlobals.GameVersion);
    }

    void OnJoinedLobby() {
        // In listingMode no random room is joined from the lobby.
        if (!GlobalsSingleton.Instance.listingMode)
            PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Reached when no room can be joined: a new room is created with the player cap and a map
    /// property of 0 or 1, each with a one-in-two chance.
    /// </summary>
    void OnPhotonRandomJoinFailed() {
        RoomOptions roomOptions = new RoomOptions();

        roomOptions.maxPlayers = MyGlobals.MaxPlayerInRoom;

        int MapID = 0;
        var mapChoices = new ProportionValue<string>[] {
            ProportionValue.Create(0.5, "0"),
            ProportionValue.Create(0.5, "1"),
        };
        MapID = int.Parse(ProportionValue.ChooseByRandom(mapChoices));
        roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "map", MapID } };
        PhotonNetwork.CreateRoom(string.Empty, roomOptions, TypedLobby.Default);
    }

    /// <summary>
    /// Map 0 loads map1 and any other value loads map2. In listingMode a spectator is spawned and
    /// the method returns before naming the player or spawning a vehicle.
    /// </summary>
    void OnJoinedRoom() {
        if (GlobalsSingleton.Instance.listingMode) {
            Instantiate(spectatorPref, Vector3.zero, Quaternion.identity);
            int mapID = (int)PhotonNetwork.room.customProperties["map"];
            Debug.Log("map id = " + mapID);
            gm.nextSceneName = (mapID == 0) ? "map1" : "map2";
            GlobalsSingleton.Instance.LogPage("Playing map : " + gm.nextSceneName + " " + PhotonNetwork.room.name);
            return;
        }
        int mapID2 = (int)PhotonNetwork.room.customProperties["map"];
        gm.nextSceneName = (mapID2 == 0) ? "map1" : "map2";
        GlobalsSingleton.Instance.LogPage("Playing map : " + gm.nextSceneName + " " + PhotonNetwork.room.name);

        SetPlayerName(GlobalsSingleton.Instance.PlayerName);
        SpawnMyVehicle();
    }

    void OnCreatedRoom() {
        // The room's creator is its master, so it alone spawns the ball and the super coin, once the
        // map with its BallStart is loaded.
        StartCoroutine("SpawnBallAndSuperCoin");
    }

    /// <summary>
    /// The wait checks each frame until the loaded map provides BallStart; both objects then appear
    /// at its position.
    /// </summary>
    IEnumerator SpawnBallAndSuperCoin() {
        yield return new WaitUntil(() => GameObject.Find("BallStart") != null);
        BallStart = GameObject.Find("BallStart").transform;
        SpawnBall();
        SpawnSuperCoin();
    }

    void SpawnBall() {
        // InstantiateSceneObject makes these room objects rather than objects owned by this
        // player.
        PhotonNetwork.InstantiateSceneObject("Ball", BallStart.position, Quaternion.identity, 0, null);
    }

    void SpawnSuperCoin() {
        PhotonNetwork.InstantiateSceneObject("SuperCoin", BallStart.position, Quaternion.identity, 0, null);
    }

    void SpawnMyVehicle() {
        gm.SpawnPlayer(true);
    }

    /// <summary>
    /// An empty name becomes anonymous before the word check runs.
    /// </summary>
    public void SetPlayerName(string name) {
        if (name == string.Empty)
            name = "anonymous";

        // The name check ignores case, so every spelling of these words is refused.
        if (name.ToLower().Contains("admin") || name.ToLower().Contains("bonecracker")) {
            name = "FOOL";
        }

        if (name != "bcg")
            PhotonNetwork.playerName = name;
        else
            PhotonNetwork.playerName = "Master BoneCracker (Admin)";
    }

    void OnDisconnectedFromPhoton() {
        // Disconnects triggered on purpose set this flag so they skip the game-over message. The
        // flag is cleared here, and when a new connection starts, so it applies only once.
        if (GlobalsSingleton.Instance.DisconnectOnPurpose) {
            GlobalsSingleton.Instance.DisconnectOnPurpose = false;
            return;
        }
        GlobalsSingleton.Instance.LogPage("Disconnected");
        // An unplanned disconnect also has LifeManager increase and save the life count before the
        // Game Over message, whose OK button calls GoHome.
        LifeManager.Instance.IncreaseAndSaveLifeNb();
        MessageWindow.ShowMessage("Game Over", TranslateManager.Instance.GameTexts[23], GoHome, "OK");
    }

    /// <summary>
    /// The argument is unused so the method can serve as a message window callback; it disconnects
    /// before loading Home.
    /// </summary>
    public void GoHome(object arg = null) {
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("Home");
    }

    void OnApplicationQuit() {
        Debug.Log("quiting app");
        PhotonNetwork.Disconnect();
    }
}
