/*
 * Row for one discovered hosted game. It shows the game's name and tints its background. On click
 * it stops broadcasting, switches to the lobby panel and starts a client against the game's IP.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyHostedGameEntry : MonoBehaviour
    {
        public Text serverInfoText;
        public Text slotInfo;
        public Button joinButton;


        public void Populate(HostedGameInfo hostedGame, LobbyManager lobbyManager, Color c)
        {

            serverInfoText.text = hostedGame.getGameName();

            joinButton.onClick.RemoveAllListeners();
            // The IP is read at click time, not at populate time, so a later setIPAddress on the
            // same object changes the target.
            joinButton.onClick.AddListener(() => JoinMatch(hostedGame.getIPAddress(), lobbyManager));
            GetComponent<Image>().color = c;
        }

        void JoinMatch(string ipAddress , LobbyManager lobbyManager)
        {
            print("joining match at " + ipAddress);

            lobbyManager._isBroadcasting = false;

            lobbyManager.ChangeTo(lobbyManager.lobbyPanel);

            lobbyManager.networkAddress = ipAddress;
            lobbyManager.StartClient();
            lobbyManager.backDelegate = lobbyManager.StopClientClbk;
            lobbyManager.DisplayIsConnecting();

            lobbyManager.SetServerInfo("Connecting...", lobbyManager.networkAddress);

        }
    }
}
