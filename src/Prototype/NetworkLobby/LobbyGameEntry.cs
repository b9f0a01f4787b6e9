/*
 * One row in a list of hosted games. It shows the game's name and tints its background. On click
 * it switches to the lobby panel and starts the lobby manager as a client against that game's IP
 * address.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyGameEntry : MonoBehaviour
    {
        public Text gameInfoText;
        public Text slotInfo;
        public Button joinButton;


        public void Populate(HostedGameInfo match, LobbyManager lobbyManager, Color c)
        {
            

            gameInfoText.text = match.getGameName();    

            // If Populate runs again on the same row, this stops a click from also joining the
            // earlier game.
            joinButton.onClick.RemoveAllListeners();
            joinButton.onClick.AddListener(() => JoinGame(match.getIPAddress(), lobbyManager));
            GetComponent<Image>().color = c;
        }

        void JoinGame(string ipAddress, LobbyManager lobbyManager)
        {
           

            lobbyManager.ChangeTo(lobbyManager.lobbyPanel);

                lobbyManager.networkAddress = ipAddress;
                lobbyManager.StartClient();
                lobbyManager.backDelegate = lobbyManager.StopClientClbk;
                lobbyManager.DisplayIsConnecting();

                lobbyManager.SetServerInfo("Connecting...",lobbyManager.networkAddress);

            
        }
    }
}
