// Stand-in for PUN classic's PhotonView, PhotonPlayer, Photon.MonoBehaviour, PhotonTransformView,
// PhotonStream, PhotonMessageInfo, PunRPC, PunTeams and ExitGames' Hashtable.
// RPCs to All run the fitting [PunRPC] methods on the view's object here and at once; an RPC to a
// remote player is kept as sent in PhotonNetwork.sentRPCs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object v) ? v : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName;
    public readonly bool IsLocal;
    public Hashtable CustomProperties { get; } = new Hashtable();

    public PhotonPlayer(bool isLocal, int actorID, string nickName)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = nickName;
    }

    /// <summary>
    /// Applies at once and raises no OnPhotonPlayerPropertiesChanged, unlike PUN.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet)
        {
            if (pair.Value == null) CustomProperties.Remove(pair.Key);
            else CustomProperties[pair.Key] = pair.Value;
        }
    }
}

public class PhotonStream
{
    readonly List<object> data;
    int index;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = incomingData == null ? new List<object>() : incomingData.ToList();
    }

    public bool isWriting { get; private set; }
    public void SendNext(object obj) { data.Add(obj); }
    public object ReceiveNext() { return data[index++]; }
    public object[] ToArray() { return data.ToArray(); }
}

public class PhotonTransformView : Photon.MonoBehaviour { }

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    /// <summary>The owning player's ID; 0 is a scene view, which has no owner.</summary>
    public int ownerId;
    public List<Component> ObservedComponents = new List<Component>();
    /// <summary>What the owner's OnPhotonSerializeView last wrote, as sent to the others (for tests).</summary>
    public object[] lastSent;

    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public static PhotonView Find(int viewID)
    {
        foreach (GameObject go in Engine.objects)
            foreach (Component c in go.components)
                if (c is PhotonView v && v.viewID == viewID) return v;
        return null;
    }

    /// <summary>The owner writes its observed components' state ten times a second.</summary>
    internal void Serialize()
    {
        if (!isMine || ObservedComponents.Count == 0) return;
        PhotonStream stream = new PhotonStream(true, null);
        Observe(stream);
        lastSent = stream.ToArray();
    }

    /// <summary>The owner's state arrives here: the observed components read it (for tests).</summary>
    public void Receive(object[] data)
    {
        Observe(new PhotonStream(false, data));
    }

    void Observe(PhotonStream stream)
    {
        foreach (Component c in ObservedComponents)
        {
            MethodInfo m = Engine.FindMethod(c.GetType(), "OnPhotonSerializeView", 2);
            if (m != null) Engine.Call(c, m, new object[] { stream, new PhotonMessageInfo() });
        }
    }

    public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner.ID); }

    /// <summary>
    /// Changes the owner only here; PUN also tells the other clients.
    /// </summary>
    public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }

    /// <summary>
    /// AllBuffered runs as All here: nothing is kept for players who join later, unlike PUN's
    /// server-side buffer.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        Execute(methodName, parameters ?? new object[0]);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer.IsLocal) Execute(methodName, parameters ?? new object[0]);
        else PhotonNetwork.sentRPCs.Add(new SentRPC { view = this, methodName = methodName, target = targetPlayer, parameters = parameters });
    }

    void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList())
        {
            MethodInfo m = RpcMethod(mb.GetType(), methodName, args);
            if (m == null) continue;
            found = true;
            Engine.Call(mb, m, args);
        }
        if (found) return;
        Debug.LogError("No [PunRPC] " + methodName + " on view " + viewID + " fits the arguments ("
            + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)) + ")");
    }

    /// <summary>The [PunRPC] method of that name whose parameters fit the arguments.</summary>
    static MethodInfo RpcMethod(Type type, string methodName, object[] args)
    {
        for (Type t = type; t != null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC))) continue;
                ParameterInfo[] ps = m.GetParameters();
                // Counts must match exactly, so a method with PUN's optional trailing
                // PhotonMessageInfo parameter never fits here.
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length; i++)
                    fits &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (fits) return m;
            }
        return null;
    }
}

public class PunTeams : UnityEngine.MonoBehaviour
{
    public enum Team : byte { none, red, blue }
}

public static class TeamExtensions
{
    public static PunTeams.Team GetTeam(this PhotonPlayer player)
    {
        return player.CustomProperties["team"] is byte team ? (PunTeams.Team)team : PunTeams.Team.none;
    }

    public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
    {
        player.SetCustomProperties(new Hashtable { { "team", (byte)team } });
    }
}
