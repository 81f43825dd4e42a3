// Stand-in for PUN classic's PhotonNetwork and the Photon Cloud: a plain in-process game server.
// This process is the local client. Regions answer with a ping set by the host (0 unless set);
// rooms live on the stand-in server while they hold players. Server answers (lobby, rooms,
// disconnects, players joining, master switches) reach every behaviour on the next frame, held
// back while isMessageQueueRunning is false.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum CloudRegionCode { eu, us, asia }

public enum PhotonTargets { All, AllBuffered }

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class Room
{
    public string Name;
    public bool IsOpen;
    public bool IsVisible;
    public int MaxPlayers;
    internal CloudRegionCode region;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterId;
    internal int nextActor = 1;

    /// <summary>PUN's older name of IsOpen: one flag.</summary>
    public bool open { get { return IsOpen; } set { IsOpen = value; } }
}

/// <summary>An RPC sent to one remote player, kept as sent (for tests).</summary>
public class SentRPC
{
    public PhotonView view;
    public string methodName;
    public PhotonPlayer target;
    public object[] parameters;
}

public static class PhotonNetwork
{
    static readonly List<Room> rooms = new List<Room>();
    static readonly Dictionary<CloudRegionCode, int> pings = new Dictionary<CloudRegionCode, int>();
    static readonly List<Action> pending = new List<Action>();
    static readonly Dictionary<int, List<GameObject>> instantiated = new Dictionary<int, List<GameObject>>();
    static CloudRegionCode region;
    static bool connecting;
    static int lastViewId;

    public static readonly List<SentRPC> sentRPCs = new List<SentRPC>();
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, -1, "");
    public static Room room { get; private set; }
    public static bool connected { get; private set; }
    public static bool isMessageQueueRunning = true;

    public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }

    public static PhotonPlayer[] playerList { get { return room != null ? room.players.ToArray() : new[] { player }; } }

    /// <summary>
    /// PUN takes this count from the server's statistics of everyone using the application; this
    /// stub counts itself when connected plus the remote players in rooms of its region.
    /// </summary>
    public static int countOfPlayers
    {
        get { return (connected ? 1 : 0) + rooms.Where(r => r.region == region).Sum(r => r.players.Count(p => !p.IsLocal)); }
    }

    public static int GetPing() { return pings.TryGetValue(region, out int ping) ? ping : 0; }

    public static bool ConnectToRegion(CloudRegionCode code, string gameVersion)
    {
        if (connected || connecting)
        {
            Debug.LogError("ConnectToRegion: already connected or connecting");
            return false;
        }
        connecting = true;
        Later(() =>
        {
            connecting = false;
            connected = true;
            region = code;
            Callback("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>Drops the connection, and with it what the server had not answered yet.</summary>
    public static void Disconnect()
    {
        pending.Clear();
        connecting = false;
        connected = false;
        LeaveRoom();
        Later(() => Callback("OnDisconnectedFromPhoton"));
    }

    public static bool JoinRandomRoom()
    {
        Later(() =>
        {
            Room found = rooms.FirstOrDefault(r => r.region == region && r.IsOpen && r.IsVisible && r.players.Count < r.MaxPlayers);
            if (!connected || room != null || found == null)
            {
                Callback("OnPhotonRandomJoinFailed");
                return;
            }
            Join(found);
        });
        return true;
    }

    /// <summary>
    /// Unlike PUN, a name already in use makes a second room instead of raising
    /// OnPhotonCreateRoomFailed, a null name stays null, and only OnJoinedRoom is sent, with no
    /// OnCreatedRoom.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Later(() =>
        {
            Room created = new Room { Name = roomName, IsOpen = roomOptions.IsOpen, IsVisible = roomOptions.IsVisible, MaxPlayers = roomOptions.MaxPlayers, region = region };
            rooms.Add(created);
            Join(created);
        });
        return true;
    }

    static void Join(Room joined)
    {
        room = joined;
        player.ID = joined.nextActor++;
        if (joined.players.Count == 0) joined.masterId = player.ID;
        joined.players.Add(player);
        Callback("OnJoinedRoom");
    }

    static void LeaveRoom()
    {
        if (room == null) return;
        room.players.Remove(player);
        if (room.players.Count == 0) rooms.Remove(room);
        else if (room.masterId == player.ID) room.masterId = room.players.Min(p => p.ID);
        room = null;
        player.ID = -1;
    }

    /// <summary>Clones the Resources prefab; its views get new ids owned by the local player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // Unlike PUN, this works outside a room, ignores the group and calls no
        // OnPhotonInstantiate on the new object.
        return Spawn(player, prefabName, position, rotation);
    }

    static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("No prefab named " + prefabName + " to instantiate");
            return null;
        }
        List<PhotonView> views = Views(prefab.transform);
        foreach (PhotonView v in views)
        {
            // One counter serves every owner and never wraps, so once it passes 999 the ids run
            // into the next actor's range, which PUN's per-player ids never do.
            v.viewID = owner.ID * 1000 + ++lastViewId;
            v.ownerId = owner.ID;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView v in views) v.viewID = v.ownerId = 0;
        if (!instantiated.ContainsKey(owner.ID)) instantiated[owner.ID] = new List<GameObject>();
        instantiated[owner.ID].Add(go);
        return go;
    }

    static List<PhotonView> Views(Transform t)
    {
        List<PhotonView> views = new List<PhotonView>();
        PhotonView own = t.GetComponent<PhotonView>();
        if (own != null) views.Add(own);
        for (int i = 0; i < t.childCount; i++) views.AddRange(Views(t.GetChild(i)));
        return views;
    }

    /// <summary>
    /// Destroys only here, with no ownership check and nothing sent to the other clients, unlike
    /// PUN.
    /// </summary>
    public static void Destroy(GameObject targetGo) { UnityEngine.Object.Destroy(targetGo); }

    public static void Destroy(PhotonView targetView) { UnityEngine.Object.Destroy(targetView.gameObject); }

    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        if (!instantiated.TryGetValue(targetPlayer.ID, out List<GameObject> list)) return;
        foreach (GameObject go in list) UnityEngine.Object.Destroy(go);
        list.Clear();
    }

    // For the host and tests only.

    /// <summary>A remote player joins the room: OnPhotonPlayerConnected on the next frame.</summary>
    public static PhotonPlayer AddRemotePlayer(string nickName)
    {
        PhotonPlayer remote = new PhotonPlayer(false, room.nextActor++, nickName);
        room.players.Add(remote);
        Later(() => Callback("OnPhotonPlayerConnected", remote));
        return remote;
    }

    /// <summary>What a remote player's PhotonNetwork.Instantiate makes here.</summary>
    public static GameObject RemoteInstantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawn(owner, prefabName, position, rotation);
    }

    /// <summary>Hands the master to another player: OnMasterClientSwitched on the next frame.</summary>
    public static void SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        // PUN lets only the master client do this and reports the outcome as a bool; here any
        // caller may, and nothing is returned.
        room.masterId = masterClientPlayer.ID;
        Later(() => Callback("OnMasterClientSwitched", masterClientPlayer));
    }

    public static void SetPing(CloudRegionCode code, int ping) { pings[code] = ping; }

    internal static PhotonPlayer FindPlayer(int id)
    {
        return room != null ? room.players.FirstOrDefault(p => p.ID == id) : (id == player.ID ? player : null);
    }

    internal static void DeliverPending()
    {
        if (!isMessageQueueRunning) return;
        if (room != null && Engine.frameCount % 6 == 0)
            foreach (GameObject go in Engine.objects.ToList())
                foreach (PhotonView view in go.GetComponents<PhotonView>()) view.Serialize();
        List<Action> now = pending.ToList();
        pending.Clear();
        foreach (Action a in now) a();
    }

    static void Later(Action a) { pending.Add(a); }

    static void Callback(string name, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour mb in Engine.Behaviours(false)) Engine.Message(mb, name, args);
    }

    internal static void Reset()
    {
        rooms.Clear();
        pings.Clear();
        pending.Clear();
        instantiated.Clear();
        sentRPCs.Clear();
        room = null;
        connected = false;
        connecting = false;
        isMessageQueueRunning = true;
        lastViewId = 0;
        player = new PhotonPlayer(true, -1, "");
    }
}
