/*
 * Runs the match countdown from the host: StartCountdown sets the time, broadcasts it and ticks
 * once per second. Each tick goes to all clients, which update the UI. At zero they end the round,
 * and the server also logs an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
public class MultiplayerTimer : NetworkBehaviour {
	
	public int remainingTimeInSeconds = 300; //default value

	public void StartCountdown(int seconds) {

		// Only a player object that is both server and local player runs the clock, so only the
		// host's own player drives it.
		if (!isServer || !isLocalPlayer) return;
		remainingTimeInSeconds = seconds;
		RpcUpdateTime(remainingTimeInSeconds);
		InvokeRepeating("DecreaseOneSecond", 1, 1);

	}

	void DecreaseOneSecond() {

		remainingTimeInSeconds -= 1;
		RpcUpdateTime(remainingTimeInSeconds);
	}

	[ClientRpc]
	void RpcUpdateTime(int seconds) {

		UIManager.Instance.SetRemainingTime(seconds);
		
		if(seconds == 0) {

			//the server sends the analytics data
			if(isServer) {
				string eventName = "lanMatchFinishedSuccessfully";
				Dictionary<string, object> eventParams = new Dictionary<string, object>() {
					{"numberOfPlayers", NetworkPlayerCounter.numberOfPlayers},
					{"sceneName", SceneManager.GetActiveScene().name},
					{"playerName", GetComponent<Player>().username}
				};

				Analytics.CustomEvent(eventName, eventParams);

			}

			//stop spawning enemies, end game
			GameManager.started = false;
			GameManager.everyoneReady = false;
			if (IsInvoking("DecreaseOneSecond")) CancelInvoke("DecreaseOneSecond");
			UIManager.Instance.showRoundEnding(GameManager.goname, GameManager.kills, GameManager.deaths);
		}
	}

}
