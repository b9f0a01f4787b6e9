using UnityEngine;
using Prototype.NetworkLobby;

/// <summary>
/// Hands the characters picked before a single-player match on to the lobby, which spawns them.
/// </summary>
public class SinglePlayerStarter : MonoBehaviour {

	public LobbyManager lobbyManager;
	public GameObject player2Prefab;

	public void setPlayer1Prefab(GameObject prefab) {
		lobbyManager.gamePlayerPrefab = prefab;
	}

	public void setPlayer2Prefab(GameObject prefab) {
		player2Prefab = prefab;
	}
}
