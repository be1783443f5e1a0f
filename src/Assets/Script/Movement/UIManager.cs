/*
 * Button handlers that start or stop Mirror networking through the NetworkManager singleton, plus
 * a hover sound for colour choices.
 */
using Mirror;
using TMPro;
using UnityEngine;


public class UIManager : NetworkBehaviour
{

    public static UIManager Instance;
    void Start()
    {
    }

  public void DisconnectButton()
    {
        NetworkClient.Disconnect();

    }
    public void StartServerButton()
    {
        NetworkManager.singleton.StartServer();
    }
    public void StartHost()
    {
        NetworkManager.singleton.StartHost();
    }
    public void JoinClient()
    {
        NetworkManager.singleton.StartClient();


    }

    public void HoverOverColor()
    {
        // Plays through the AudioManager singleton, which must exist in the scene.
        AudioManager.Instance.PlayAudio(AudioManager.AudioName.HoverOverColors);
    }

 
}
