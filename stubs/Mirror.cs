// Stands in for Mirror: server and client in this one process; Command and ClientRpc run in place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror;

public class CommandAttribute : Attribute { }
public class ClientRpcAttribute : Attribute { }
public class ClientAttribute : Attribute { }
public class SyncVarAttribute : Attribute { public string hook; }

public class NetworkBehaviour : MonoBehaviour
{
    Dictionary<FieldInfo, object> synced;
    public bool hasAuthority { get; internal set; }

    public virtual void OnStartClient() { }
    public virtual void OnStopClient() { }

    /// <summary>
    /// Mirror runs hooks when a synced value arrives. This stub instead checks every SyncVar field
    /// each LateUpdate against the value seen last, starting from the field type's default.
    /// </summary>
    internal void CallSyncVarHooks()
    {
        synced ??= new();
        foreach (var f in GetType().GetFields(Members).Where(f => f.IsDefined(typeof(SyncVarAttribute))))
        {
            var (old, now) = (synced.GetValueOrDefault(f, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null), f.GetValue(this));
            if (Equals(old, now))
                continue;
            synced[f] = now;
            if (f.GetCustomAttribute<SyncVarAttribute>().hook is string hook)
                GetType().GetMethod(hook, Members).Invoke(this, new[] { old, now });
        }
    }
}

public static class NetworkClient
{
    public static void Disconnect() => NetworkManager.singleton.StopClient();
}

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager singleton;
    public GameObject playerPrefab;
    readonly List<GameObject> players = new();
    bool serverActive;

    protected void Awake() => singleton = this;

    public virtual void Start() { }

    protected void LateUpdate()
    {
        foreach (var b in FindObjectsOfType<NetworkBehaviour>())
            b.CallSyncVarHooks();
    }

    public void StartServer()
    {
        serverActive = true;
        Debug.Log("Server started");
    }

    public void StartHost()
    {
        StartServer();
        StartClient();
    }

    public void StartClient()
    {
        // Without a server in this same process the client only logs, whereas Mirror would try to
        // connect.
        if (!serverActive)
        {
            Debug.Log("No server to join");
            return;
        }
        Spawn(Instantiate(playerPrefab), true);
    }

    public void StopClient()
    {
        foreach (var player in players)
        {
            foreach (var b in player.InTree<NetworkBehaviour>())
                b.OnStopClient();
            Destroy(player);
        }
        players.Clear();
    }

    // A player the server spawned, owned by this client or by nobody.
    public void Spawn(GameObject player, bool owned)
    {
        var behaviours = player.InTree<NetworkBehaviour>();
        behaviours.ForEach(b => b.hasAuthority = owned);
        player.SetActive(true);
        players.Add(player);
        behaviours.ForEach(b => b.OnStartClient());
    }
}
