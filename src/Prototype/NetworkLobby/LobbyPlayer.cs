using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// One row of the lobby's player list: the player's name, and for the local player the button
    /// that says it is ready.
    /// </summary>
    public class LobbyPlayer : NetworkLobbyPlayer
    {
        public Text nameText;
        public Button readyButton;

        public override void OnClientEnterLobby()
        {
            transform.SetParent(LobbyManager.s_Singleton.lobbyPanel, false);
            nameText.text = "Player " + (slot + 1);
            readyButton.gameObject.SetActive(isLocalPlayer);
            readyButton.onClick.RemoveAllListeners();
            readyButton.onClick.AddListener(SendReadyToBeginMessage);
            OnClientReady(readyToBegin);
        }

        public override void OnClientReady(bool readyState)
        {
            readyButton.interactable = !readyState;
            nameText.text = "Player " + (slot + 1) + (readyState ? " (ready)" : string.Empty);
        }
    }
}
