/*
 * Network manager that starts a dedicated server on Start when ServerBuild is set.
 */
using Mirror;
using UnityEngine;

public class _NetworkManager : NetworkManager
{
    [SerializeField]bool ServerBuild;
    public override void Start()
    {
        if (ServerBuild)
        {
            StartServer();
        }
    }

    void Update()
    {
        
    }
}
