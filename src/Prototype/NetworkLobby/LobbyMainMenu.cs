/*
 * Drives the main menu. On enable it resets the lobby manager to multiplayer with a minimum of two
 * players. It then fills the profile area from Saver's name and XP through the rank manager, and
 * shows the stats panel only when kills are recorded. The button handlers switch panels through
 * the lobby manager and set its back action, start hosting and advertise the match, or start
 * listening for hosted games.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyMainMenu : MonoBehaviour
    {
        public LobbyManager lobbyManager;
        public LobbyHostedGamesList hostedGamesList;

        public RectTransform singlePlayerPanel;
        public RectTransform localNetworkPanel;
        public RectTransform aboutpanel;
        public RectTransform lobbyHostedGamesList;
        public RectTransform lobbyPanel;

        [Header("Player Info Display")]
        public Image rankProgress;
        public Text playerName;
        public Text xp;
        public Text level;
        public Text rankName;
        public RankManager rankManager;

        [Header("Stats Panel")]
        public GameObject statsPanel;
        public Text terroristsKilled;
        public Text localPlayersKilled;
        public Text singlePlayerWins;
        public Text maxKillStreak;
        public Text experiencePoints;

        [Header("Beta Text")]
        public Text betaText;

        public void OnEnable()
        {
            lobbyManager.backButton.gameObject.SetActive(false);

            lobbyManager.singlePlayer = false;
            lobbyManager.minPlayers = 2;

            betaText.text = "Beta " + Application.version;

            playerName.text = Saver.getName();
            xp.text = "$ " + Saver.getXP();

            // The level derived from XP feeds both the level text and the progress bar toward the
            // next rank.
            int lvl = rankManager.getRankNumber(Saver.getXP());
            level.text = "" + lvl;

            rankName.text = "" + rankManager.getRank(Saver.getXP()).name;

            rankProgress.fillAmount = rankManager.nextRankProgress(lvl);

            // Stats show only if at least one AI or player kill is recorded. With both at zero the
            // panel stays hidden, even if wins or a streak are saved.
            if (Saver.getScore("AIsKilled") > 0 || Saver.getScore("PlayersKilled") > 0)
            {
                statsPanel.SetActive(true);
                terroristsKilled.text = "" + Saver.getScore("AIsKilled");
                localPlayersKilled.text = "" + Saver.getScore("PlayersKilled");
                singlePlayerWins.text = "" + Saver.getScore("SinglePlayerWins");
                maxKillStreak.text = "" + Saver.getScore("KillStreak");
                experiencePoints.text = "" + Saver.getScore("xp");

            }
            else
            {
                statsPanel.SetActive(false);
            }

        }

        public void OnClickHost()
        {
            print("HOST button clicked");

            lobbyManager.singlePlayer = false;
            lobbyManager.minPlayers = 2;
           

            // The host starts first and the match is advertised after it. Broadcasting is skipped
            // when no discovery instance exists.
            lobbyManager.StartHost();


            if (SanjaysNetworkDiscovery.instance != null)
            {
               
                SanjaysNetworkDiscovery.instance.StartBroadcastingMatch();
            }
        }

        public void OnClickAboutMe()
        {
            aboutpanel.gameObject.SetActive(true);

        }

        public void OnClickSinglePlayer()
        {
            
            lobbyManager.ChangeTo(singlePlayerPanel);
            // The back delegate is set after each panel change, so back returns from that specific
            // panel.
            lobbyManager.backDelegate = lobbyManager.BackFromSinglePlayerClbk;
        }

        public void OnClickLocalNetwork()
        {
            lobbyManager.ChangeTo(localNetworkPanel);
            lobbyManager.backDelegate = lobbyManager.BackFromLocalNetworkClbk;
        }

        public void OnClickOpenHostedGamesList()
        {
            if (SanjaysNetworkDiscovery.instance != null)
            {
                SanjaysNetworkDiscovery.instance.StartListeningForMatches();
                // This registers the menu's list as the target for discovery results before the
                // list panel opens. The list's OnEnable assigns itself only when no target is set.
                SanjaysNetworkDiscovery.instance.hostedGamesListObject = hostedGamesList;
            }

            lobbyManager.backDelegate = lobbyManager.StopClientClbk; 

            lobbyManager.ChangeTo(lobbyHostedGamesList);
        }
       
    }
}
