using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Prototype.NetworkLobby;

/// <summary>
/// Announces a hosted game on the local network, and collects the games that others announce for
/// the hosted games list, one entry per address.
/// </summary>
public class SanjaysNetworkDiscovery : NetworkDiscovery {

	public static SanjaysNetworkDiscovery instance;
	public LobbyHostedGamesList hostedGamesListObject;
	private Dictionary<string, HostedGameInfo> hostedGames = new Dictionary<string, HostedGameInfo>();

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The announcement carries the host's name as the game's name.
	/// </summary>
	public void StartBroadcastingMatch() {
		StopRunning();
		broadcastData = Saver.getName() + "'s game";
		Initialize();
		StartAsServer();
		LobbyManager.s_Singleton._isBroadcasting = true;
	}

	public void StartListeningForMatches() {
		StopRunning();
		Initialize();
		StartAsClient();
	}

	void StopRunning() {
		if (running) {
			StopBroadcast();
		}
	}

	public override void OnReceivedBroadcast(string fromAddress, string data) {
		if (!hostedGames.ContainsKey(fromAddress)) {
			HostedGameInfo hostedGame = new HostedGameInfo();
			hostedGame.setGameName(data);
			hostedGame.setIPAddress(fromAddress);
			hostedGames.Add(fromAddress, hostedGame);
			populateHostedGamesList();
		}
	}

	public void clearGamesList() {
		hostedGames.Clear();
	}

	public void populateHostedGamesList() {
		if (hostedGamesListObject != null) {
			hostedGamesListObject.OnGUIMatchList(true, string.Empty, new List<HostedGameInfo>(hostedGames.Values));
		}
	}
}
