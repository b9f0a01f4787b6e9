using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Collections;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// Runs the menu and the lobby: panel changes and the back button's callback, single-player and
    /// LAN hosting, the ready countdown and the match settings that GameManager reads.
    /// </summary>
    public class LobbyManager : NetworkLobbyManager
    {
        public static LobbyManager s_Singleton;
        public static bool IsConnectedToGooglePlayGames = false;

        [Header("Unity UI Lobby")]
        public float prematchCountdown = 5.0f;

        public RectTransform mainMenuPanel;
        public RectTransform lobbyPanel;
        public RectTransform firstRunPanel;

        public LobbyInfoPanel infoPanel;
        public LobbyCountdownPanel countdownPanel;

        public Button backButton;

        public Text statusInfo;
        public Text hostInfo;

        [Header("Match Settings")]
        public GameUtils.DifficultyType difficulty = GameUtils.DifficultyType.MEDIUM;
        public GameUtils.Map maptype = GameUtils.Map.CARNAGE;
        public bool singlePlayer = false;
        public int roundTimeInSeconds = 300;

        /// <summary>
        /// Set while this host announces its game on the local network.
        /// </summary>
        public bool _isBroadcasting = false;

        protected RectTransform currentPanel;

        public delegate void BackButtonDelegate();
        public BackButtonDelegate backDelegate;

        /// <summary>
        /// The lobby and its whole menu survive scene loads; a menu scene loaded again brings a
        /// second one, which removes itself.
        /// </summary>
        void Start()
        {
            if (s_Singleton != null && s_Singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            s_Singleton = this;
            DontDestroyOnLoad(gameObject);

            Social.localUser.Authenticate((bool success) => {
                IsConnectedToGooglePlayGames = success;
            });

            backButton.onClick.AddListener(GoBackButton);
            // Until a name is saved the first-run panel stands in for the main menu.
            if (Saver.isNameSaved())
            {
                ChangeTo(mainMenuPanel);
            }
            else
            {
                ChangeTo(firstRunPanel);
            }
        }

        public void SetSinglePlayerMapType(GameUtils.Map map)
        {
            maptype = map;
        }

        public void ShowLeaderboards(string leaderboardID)
        {
            if (IsConnectedToGooglePlayGames)
            {
                Social.ShowLeaderboardUI(leaderboardID);
            }
        }

        /// <summary>
        /// Shows the new panel in place of the current one. Back is offered everywhere but on the
        /// main menu.
        /// </summary>
        public void ChangeTo(RectTransform newPanel)
        {
            if (currentPanel != null)
            {
                currentPanel.gameObject.SetActive(false);
            }

            if (newPanel != null)
            {
                newPanel.gameObject.SetActive(true);
            }

            currentPanel = newPanel;

            if (currentPanel != mainMenuPanel && currentPanel != firstRunPanel)
            {
                backButton.gameObject.SetActive(true);
            }
            else
            {
                backButton.gameObject.SetActive(false);
                SetServerInfo("Offline", "None");
            }
        }

        public void DisplayIsConnecting()
        {
            infoPanel.Display("Connecting...", "Cancel", () => { backDelegate(); });
        }

        public void SetServerInfo(string status, string host)
        {
            statusInfo.text = status;
            hostInfo.text = host;
        }

        public void GoBackButton()
        {
            backDelegate();
        }

        // ----------------- Back callbacks ------------------

        public void BackFromSinglePlayerClbk()
        {
            ChangeTo(mainMenuPanel);
        }

        public void BackFromLocalNetworkClbk()
        {
            ChangeTo(mainMenuPanel);
        }

        public void StopHostClbk()
        {
            StopHost();
            ReturnToMenu();
        }

        public void StopClientClbk()
        {
            StopClient();
            ReturnToMenu();
        }

        /// <summary>
        /// Leaves a match scene for the menu scene, and shows the main menu.
        /// </summary>
        void ReturnToMenu()
        {
            Time.timeScale = 1f;
            if (SceneManager.GetActiveScene().name != lobbyScene)
            {
                SceneManager.LoadScene(lobbyScene);
            }
            ChangeTo(mainMenuPanel);
        }

        // ----------------- Server and client callbacks ------------------

        public override void OnLobbyStartHost()
        {
            if (!singlePlayer)
            {
                ChangeTo(lobbyPanel);
                SetServerInfo("Hosting", networkAddress);
            }
            backDelegate = StopHostClbk;
        }

        public override void OnLobbyStopHost()
        {
            if (_isBroadcasting && SanjaysNetworkDiscovery.instance != null)
            {
                SanjaysNetworkDiscovery.instance.StopBroadcast();
                _isBroadcasting = false;
            }
        }

        public override void OnLobbyClientConnect(NetworkConnection conn)
        {
            infoPanel.gameObject.SetActive(false);
            if (!NetworkServer.active)
            {
                ChangeTo(lobbyPanel);
                backDelegate = StopClientClbk;
                SetServerInfo("Client", networkAddress);
            }
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            ReturnToMenu();
        }

        public override void OnClientError(NetworkConnection conn, int errorCode)
        {
            ChangeTo(mainMenuPanel);
            infoPanel.Display("Client error : " + (errorCode == 6 ? "timeout" : errorCode.ToString()), "Close", null);
        }

        /// <summary>
        /// A single-player host is ready as soon as its lobby player exists.
        /// </summary>
        public override GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId)
        {
            GameObject lobbyPlayer = Instantiate(lobbyPlayerPrefab.gameObject);
            if (singlePlayer)
            {
                StartCoroutine(ReadyAtOnce(lobbyPlayer.GetComponent<LobbyPlayer>()));
            }
            return lobbyPlayer;
        }

        IEnumerator ReadyAtOnce(LobbyPlayer lobbyPlayer)
        {
            yield return null;
            lobbyPlayer.SendReadyToBeginMessage();
        }

        /// <summary>
        /// Everyone is ready: after the countdown (none in single player) the map loads.
        /// </summary>
        public override void OnLobbyServerPlayersReady()
        {
            if (singlePlayer)
            {
                ServerChangeScene(playScene);
            }
            else
            {
                StartCoroutine(ServerCountdownCoroutine());
            }
        }

        public IEnumerator ServerCountdownCoroutine()
        {
            float remainingTime = prematchCountdown;
            int floorTime = Mathf.RoundToInt(remainingTime);

            while (remainingTime > 0)
            {
                yield return null;

                remainingTime -= Time.deltaTime;
                int newFloorTime = (int)remainingTime;

                if (newFloorTime != floorTime)
                {
                    floorTime = newFloorTime;
                    UpdateCountdown(floorTime);
                }
            }

            UpdateCountdown(0);
            ServerChangeScene(playScene);
        }

        void UpdateCountdown(int countdown)
        {
            countdownPanel.UIText.text = "Match Starting in " + countdown;
            countdownPanel.gameObject.SetActive(countdown != 0);
        }

        /// <summary>
        /// In the match the menu is hidden, back leaves the match, and the player count is fixed.
        /// </summary>
        public override void OnLobbyClientSceneChanged(NetworkConnection conn)
        {
            if (SceneManager.GetActiveScene().name == lobbyScene)
            {
                return;
            }
            NetworkPlayerCounter.numberOfPlayers = lobbySlots.Count;
            ChangeTo(null);
            backButton.gameObject.SetActive(false);
            backDelegate = NetworkServer.active ? (BackButtonDelegate)StopHostClbk : StopClientClbk;
        }
    }
}
