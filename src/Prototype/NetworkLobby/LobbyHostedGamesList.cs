/*
 * Shows hosted LAN games. When enabled it clears old rows and finds the discovery component if
 * none is set. It then registers itself as that component's list target and asks it to clear and
 * repopulate its games. Results passed to OnGUIMatchList either show a 'no server found' notice or
 * rebuild one LobbyHostedGameEntry row per game in alternating colours.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyHostedGamesList : MonoBehaviour
    {
        List<HostedGameInfo> hostedGamesList = new List<HostedGameInfo>();

        public Color OddServerColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        public Color EvenServerColor = new Color(0.94f, 0.94f, 0.94f, 1.0f);

        public LobbyManager lobbyManager;
        public SanjaysNetworkDiscovery sanjaysNetworkDiscovery;
        public RectTransform serverListRect;
        public GameObject serverEntryPrefab;
        public GameObject noServerFound;

        protected int currentPage = 0;
        protected int previousPage = 0;

        void OnEnable()
        {
            currentPage = 0;
            previousPage = 0;

            //remove lobby hosted game entries
            foreach (RectTransform child in serverListRect)
            {
                GameObject.Destroy(child.gameObject);
            }

            noServerFound.SetActive(false);

            //start listening game (first find networkDiscovery object)
            if (sanjaysNetworkDiscovery == null)
            {
                // This lookup is by name and throws if no GameObject called NetworkDiscovery
                // exists or if it lacks the component.
                sanjaysNetworkDiscovery = GameObject.Find("NetworkDiscovery").GetComponent<SanjaysNetworkDiscovery>();
            }

            if (sanjaysNetworkDiscovery.hostedGamesListObject == null)
            {
                // The list claims the target only when none is set, so an existing assignment,
                // such as the main menu's, is kept.
                sanjaysNetworkDiscovery.hostedGamesListObject = this;
            }

            sanjaysNetworkDiscovery.clearGamesList();
            sanjaysNetworkDiscovery.populateHostedGamesList();
        }

        void OnActive()
        {
        }

        public void OnGUIMatchList(bool success, string extendedInfo, List<HostedGameInfo> hostedGames)
        {
            if (hostedGames.Count == 0)
            {
                if (currentPage == 0)
                {
                    noServerFound.SetActive(true);
                }

                currentPage = previousPage;
            }
            else
            {
                noServerFound.SetActive(false);

                foreach (RectTransform child in serverListRect)
                {
                    GameObject.Destroy(child.gameObject);
                }

                for (int i = 0; i < hostedGames.Count; i++)
                {
                    var serverEntry = GameObject.Instantiate(serverEntryPrefab);
                    // Even indices get OddServerColor because counting starts at 0. Both colours
                    // are public, so the Inspector can override them.
                    serverEntry.GetComponent<LobbyHostedGameEntry>().Populate(hostedGames[i], lobbyManager, i % 2 == 0 ? OddServerColor : EvenServerColor);
                    serverEntry.transform.SetParent(serverListRect, false);
                }
            }
        }

    }
}
