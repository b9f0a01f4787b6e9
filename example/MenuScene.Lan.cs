/*
 * Wires the local-network menus onto the lobby manager and main menu. The Host and Browse buttons
 * call the main menu, and the hosted games list gets a server entry prefab to copy. The lobby
 * panel holds a character selector with one button per profile picture plus a Select button.
 */
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.UI;

public static partial class MenuScene
{
	/// <summary>
	/// Local network: host or browse; the list of the games announced on the network, each with
	/// its Join button; and the lobby, where the players' rows come and the character is picked.
	/// </summary>
	static partial void BuildLocalNetwork(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas)
	{
		mainMenu.localNetworkPanel = Build.Panel("LocalNetworkPanel", canvas, false);
		Build.Button("Host", mainMenu.localNetworkPanel, "Host", mainMenu.OnClickHost);
		Build.Button("Browse", mainMenu.localNetworkPanel, "Browse", mainMenu.OnClickOpenHostedGamesList);

		mainMenu.lobbyHostedGamesList = Build.Panel("HostedGamesPanel", canvas, false);
		LobbyHostedGamesList list = mainMenu.lobbyHostedGamesList.gameObject.AddComponent<LobbyHostedGamesList>();
		list.lobbyManager = lobby;
		list.serverListRect = Build.Panel("ServerList", mainMenu.lobbyHostedGamesList);
		list.noServerFound = Build.Text("NoServerFound", mainMenu.lobbyHostedGamesList, "no server found").gameObject;
		// Built at the scene root and filled with its two texts and a Join button, then handed to
		// Engine.MakePrefab; the list keeps the returned object.
		GameObject entry = Build.Object("ServerEntry", null, typeof(RectTransform), typeof(Image));
		LobbyHostedGameEntry hostedGame = entry.AddComponent<LobbyHostedGameEntry>();
		hostedGame.serverInfoText = Build.Text("ServerInfo", entry.transform);
		hostedGame.slotInfo = Build.Text("SlotInfo", entry.transform);
		// No action is passed, so Join starts with no listener.
		hostedGame.joinButton = Build.Button("Join", entry.transform, "Join");
		list.serverEntryPrefab = Engine.MakePrefab(entry);
		mainMenu.hostedGamesList = list;

		lobby.lobbyPanel = Build.Panel("LobbyPanel", canvas, false);
		mainMenu.lobbyPanel = lobby.lobbyPanel;
		GameObject characters = Build.Object("LANCharacters", lobby.lobbyPanel, typeof(RectTransform));
		LANPlayerSelector selector = characters.AddComponent<LANPlayerSelector>();
		selector.thumbnail = Build.Image("LANCharacterThumbnail", characters.transform);
		selector.profilePics = new[] { Build.Sprite("Soldier"), Build.Sprite("Commando") };
		// Reads lobby.backButton, so that button must already be set when this runs.
		selector.backButton = lobby.backButton.gameObject;
		for (int i = 0; i < selector.profilePics.Length; i++)
		{
			// The buttons are named by index, "0" and "1", and labelled with the sprite names
			// Soldier and Commando.
			GameObject button = Build.Object(i.ToString(), characters.transform, typeof(RectTransform), typeof(Image), typeof(Button), typeof(LANCharSelectButton));
			Build.Text("Text", button.transform, selector.profilePics[i].name);
		}
		Build.Button("Select", characters.transform, "Select", selector.selectButtonClicked);
	}
}
