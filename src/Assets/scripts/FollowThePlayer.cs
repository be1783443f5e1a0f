/*
 * Keeps this object at an offset from Player across the network: the owning client sends a command
 * each frame, and the server relays it to all clients.
 */
using Mirror;
using UnityEngine;

public class FollowThePlayer : NetworkBehaviour
{
    public Transform Player;
    [SerializeField] private Vector3 Offset;

    void Awake()
    {
        // Detaching stops the object inheriting parent movement, so only rpc_follow positions it.
        transform.parent = null;
    }

    void Update()
    {
        if (Player != null)
        {
            if (!hasAuthority)
                return;

            cmd_follow();
        }
    }
    [Command]
    void cmd_follow()
    {
        rpc_follow();
    }

    [ClientRpc]
    void rpc_follow()
    {
        //Set position to the player.position minus the offset
        transform.position = Player.position - Offset;
    }
}
