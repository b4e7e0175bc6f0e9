// Stand-in for Photon PUN (networking): one offline client. Connecting always succeeds and lists
// no rooms, so the local player creates the room it plays in and is its master client. Callbacks
// are sent at once to the enabled scripts of active objects; RPCs run the [PunRPC] methods of the
// view's object when the targets include this client. Nothing leaves the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    // Property table: reading a missing key gives null; ToString lists the entries.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", this.Select(e => e.Key + "=" + e.Value)) + "}";
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null)
                    pvCache = GetComponentInParent<PhotonView>();
                return pvCache;
            }
        }
    }
}

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered, AllBufferedViaServer }

public enum CloudRegionCode { eu, us, asia, au }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public byte maxPlayers;
    public ExitGames.Client.Photon.Hashtable customRoomProperties;
}

public class RoomInfo
{
    public string name { get; protected set; }
    public int playerCount { get; protected set; }
    public int maxPlayers { get; protected set; }
    public ExitGames.Client.Photon.Hashtable customProperties { get; protected set; }
}

public class Room : RoomInfo
{
    internal Room(string roomName, RoomOptions options)
    {
        name = roomName;
        playerCount = 1;
        maxPlayers = options == null ? 0 : options.maxPlayers;
        customProperties = new ExitGames.Client.Photon.Hashtable();
        if (options != null && options.customRoomProperties != null)
            foreach (var e in options.customRoomProperties)
                customProperties[e.Key] = e.Value;
    }
}

public class PhotonPlayer
{
    public readonly int ID;
    public string name;
    public readonly ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    internal PhotonPlayer(int id)
    {
        ID = id;
        name = string.Empty;
    }

    // Keys set to null are removed; the change is reported as OnPhotonPlayerPropertiesChanged.
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
            return;
        foreach (var e in propertiesToSet)
        {
            if (e.Value == null)
                customProperties.Remove(e.Key);
            else
                customProperties[e.Key] = e.Value;
        }
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
    }

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}

public static class ScoreExtensions
{
    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        var score = new ExitGames.Client.Photon.Hashtable();
        score["score"] = newScore;
        player.SetCustomProperties(score);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAdd)
    {
        player.SetScore(player.GetScore() + scoreToAdd);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        object score = player.customProperties["score"];
        return score is int ? (int)score : 0;
    }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
    {
        this.sender = sender;
        photonView = view;
        // In PUN the timestamp is the server time in seconds, which all clients share. Here it is
        // this process's Time.time.
        timestamp = Time.time;
    }
}

public class PhotonStream
{
    private readonly Queue<object> data = new Queue<object>();
    public readonly bool isWriting;

    internal PhotonStream(bool write)
    {
        isWriting = write;
    }

    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        return data.Dequeue();
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public object[] instantiationData;
    private float nextSerialize;

    // Scene objects (owner 0) belong to the master client.
    public bool isMine
    {
        get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
    }

    public PhotonPlayer owner
    {
        get { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId); }
    }

    public void TransferOwnership(int newOwnerId)
    {
        ownerId = newOwnerId;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.CanSendRpc(methodName))
            if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered)
                ExecuteRpc(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (PhotonNetwork.CanSendRpc(methodName) && targetPlayer == PhotonNetwork.player)
            ExecuteRpc(methodName, parameters);
    }

    // Every script of this object that has a [PunRPC] method of that name and matching parameters
    // runs it; a trailing PhotonMessageInfo parameter gets the sender and this view.
    private void ExecuteRpc(string methodName, object[] args)
    {
        args = args ?? new object[0];
        bool found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = null;
            for (Type t = mb.GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Fits(m.GetParameters(), args));
            if (method == null)
                continue;
            found = true;
            object[] callArgs = args;
            if (method.GetParameters().Length == args.Length + 1)
                callArgs = args.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.player, this) }).ToArray();
            PhotonNetwork.Invoke(method, mb, callArgs);
        }
        if (!found)
            Engine.Out.WriteLine("PhotonView " + viewID + " (" + name + ") has no [PunRPC] method " + methodName + " taking these " + args.Length + " arguments");
    }

    private static bool Fits(ParameterInfo[] ps, object[] args)
    {
        int n = ps.Length;
        if (n == args.Length + 1 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo))
            n--;
        if (n != args.Length)
            return false;
        for (int i = 0; i < n; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                return false;
        return true;
    }

    // Owned views write their observed scripts (those with OnPhotonSerializeView) at
    // PhotonNetwork.sendRateOnSerialize; with no other client the written stream goes nowhere.
    private void Update()
    {
        if (!PhotonNetwork.inRoom || !isMine || Time.time < nextSerialize)
            return;
        nextSerialize = Time.time + 1f / PhotonNetwork.sendRateOnSerialize;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
            // PUN calls only the components in the view's observed list. This stub calls every
            // enabled script whose type has an OnPhotonSerializeView(PhotonStream,
            // PhotonMessageInfo) method.
            if (method != null && mb.enabled)
                PhotonNetwork.Invoke(method, mb, new object[] { new PhotonStream(true), new PhotonMessageInfo(PhotonNetwork.player, this) });
        }
    }
}

public static class PhotonNetwork
{
    public static int sendRateOnSerialize = 10;
    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    private static readonly List<GameObject> instantiated = new List<GameObject>();
    private static int lastViewId;

    static PhotonNetwork()
    {
        Engine.Resetting += Clear;
        Clear();
    }

    private static void Clear()
    {
        player = new PhotonPlayer(1);
        room = null;
        connected = insideLobby = false;
        instantiated.Clear();
        lastViewId = 0;
    }

    public static bool inRoom { get { return room != null; } }
    public static bool isMasterClient { get { return inRoom; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? new[] { player } : new PhotonPlayer[0]; } }
    public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }

    public static string playerName
    {
        get { return player.name; }
        set { player.name = value; }
    }

    // No other client exists, so the server lists no room.
    public static RoomInfo[] GetRoomList()
    {
        return new RoomInfo[0];
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        if (connected)
        {
            Engine.Out.WriteLine("Connect " + region + " refused: already connected");
            return false;
        }
        Engine.Out.WriteLine("Connect " + region);
        connected = insideLobby = true;
        SendMonoMessage("OnConnectedToPhoton");
        SendMonoMessage("OnJoinedLobby");
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!ReadyForRoom("JoinRandomRoom"))
            return false;
        Engine.Out.WriteLine("JoinRandomRoom: no open room");
        SendMonoMessage("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!ReadyForRoom("JoinRoom"))
            return false;
        Engine.Out.WriteLine("JoinRoom " + roomName + ": no such room");
        SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
        return true;
    }

    // An empty name gets a unique one, as the server gives.
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForRoom("CreateRoom"))
            return false;
        room = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, roomOptions);
        insideLobby = false;
        Engine.Out.WriteLine("CreateRoom " + room.name + " max " + room.maxPlayers + " " + room.customProperties);
        SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
        return true;
    }

    // Leaving the room (by disconnecting) destroys what this client instantiated over the network.
    public static void Disconnect()
    {
        if (!connected)
            return;
        Engine.Out.WriteLine("Disconnect");
        connected = insideLobby = false;
        if (room != null)
        {
            room = null;
            foreach (var go in instantiated)
                if (go != null)
                    UnityEngine.Object.Destroy(go);
            instantiated.Clear();
            SendMonoMessage("OnLeftRoom");
        }
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return Spawn(prefabName, position, rotation, data, player.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient)
        {
            Engine.Out.WriteLine("InstantiateSceneObject " + prefabName + " refused: not the master client");
            return null;
        }
        return Spawn(prefabName, position, rotation, data, 0);
    }

    // Builds the prefab registered under that name; each of its views gets a new id, the owner
    // (0 for scene objects) and the data. A prefab without a view gets one.
    private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
    {
        if (!inRoom)
        {
            Engine.Out.WriteLine("Instantiate " + prefabName + " refused: not in a room");
            return null;
        }
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Engine.Out.WriteLine("Instantiate " + prefabName + " failed: no such prefab in Resources");
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
            views = new[] { go.AddComponent<PhotonView>() };
        foreach (var view in views)
        {
            view.viewID = ownerId * 1000 + ++lastViewId;
            view.ownerId = ownerId;
            view.instantiationData = data;
        }
        instantiated.Add(go);
        return go;
    }

    internal static bool CanSendRpc(string methodName)
    {
        if (inRoom)
            return true;
        Engine.Out.WriteLine("RPC " + methodName + " not sent: not in a room");
        return false;
    }

    private static bool ReadyForRoom(string operation)
    {
        if (connected && !inRoom)
            return true;
        Engine.Out.WriteLine(operation + " refused: " + (connected ? "already in a room" : "not connected"));
        return false;
    }

    // PUN's callbacks go to every enabled script of the active objects, by name, with 0 or 1 argument.
    internal static void SendMonoMessage(string methodName, object arg = null)
    {
        Engine.MessageAll(methodName, arg, arg != null);
    }

    // An exception in a script is logged and the others still run, as in Unity.
    internal static void Invoke(MethodInfo method, object target, object[] args)
    {
        try
        {
            method.Invoke(target, args);
        }
        catch (Exception e)
        {
            Engine.LogException(e);
        }
    }
}
