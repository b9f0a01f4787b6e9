/*
 * Rebuilds a list of hosted games from the results passed to OnGUIMatchList, one LobbyGameEntry
 * row per game in alternating colours. When nothing comes back on the first page, it shows a 'no
 * server found' notice instead. Enabling the list destroys old rows and hides the notice.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyGamesList : MonoBehaviour
    {
        static Color OddServerColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        static Color EvenServerColor = new Color(0.94f, 0.94f, 0.94f, 1.0f);

        public LobbyManager lobbyManager;
        public SanjaysNetworkDiscovery discovery;
        public RectTransform gamesListRect;
        public GameObject serverEntryPrefab;
        public GameObject noServerFound;

        protected int currentPage = 0;
        protected int previousPage = 0;

        void OnEnable()
        {
            currentPage = 0;
            previousPage = 0;

            //remove lobby hosted game entries
            foreach (RectTransform child in gamesListRect)
            {
                // Destroy takes effect at the end of the frame, so the loop can still walk every
                // child.
                GameObject.Destroy(child.gameObject);
            }

            noServerFound.SetActive(false);
        }

        public void OnGUIMatchList(bool success, string extendedInfo, List<HostedGameInfo> hostedGames)
        {
          

            // Empty results leave the current rows untouched and restore the previous page number.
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

                foreach (RectTransform child in gamesListRect)
                {
                    GameObject.Destroy(child.gameObject);
                }

                for (int i = 0; i < hostedGames.Count; i++)
                {
                    
                    var serverEntry = GameObject.Instantiate(serverEntryPrefab);
                    // Index 0 takes OddServerColor, so the rows run white, light grey (0.94),
                    // white.
                    serverEntry.GetComponent<LobbyGameEntry>().Populate(hostedGames[i], lobbyManager, i % 2 == 0 ? OddServerColor : EvenServerColor);
                    serverEntry.transform.SetParent(gamesListRect, false);
                }
            }
        }

        public void ChangePage(int dir)
        {
            // From page 0 with dir -1, Max keeps newPage at 0.
            int newPage = Mathf.Max(0, currentPage + dir);

            if (noServerFound.activeSelf)
            {
                newPage = 0;
            }
        }

    }
}
