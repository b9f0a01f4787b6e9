/*
 * Builds the menu scene in code: a rank manager, gun database, main camera and network discovery
 * object at the top level, then one canvas carrying the LobbyManager with every menu panel under
 * it. Create fills the lobby's and the main menu's fields as it goes and wires buttons to their
 * handlers. It then hands the shared lobby, main menu and canvas to the Build helpers for the
 * remaining panels. Prefab getters are cached by name, so the player prefab given to the lobby is
 * the same object the character selector offers first.
 */
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The menu scene: the lobby manager with every menu panel under it, and the rank manager, gun
/// database, network discovery, character customizer and cameras beside it.
/// </summary>
public static partial class MenuScene
{
	public static void Create()
	{
		// Kept in a local so that the main menu can be handed this same instance below.
		RankManager rankManager = Build.Add<RankManager>("RankManager", null);
		// Ranks are listed by rising XP threshold, from Recruit at 0 to Captain at 40000.
		rankManager.ranks = new[]
		{
			new RankManager.Rank { name = "Recruit", xp = 0 },
			new RankManager.Rank { name = "Private", xp = 1000 },
			new RankManager.Rank { name = "Corporal", xp = 5000 },
			new RankManager.Rank { name = "Sergeant", xp = 10000 },
			new RankManager.Rank { name = "Lieutenant", xp = 20000 },
			new RankManager.Rank { name = "Captain", xp = 40000 },
		};
		// Adds a GunDatabase object to this scene; the gun prefabs it lists are built once and
		// reused on later calls.
		Prefabs.GunDatabase();
		Camera mainCamera = Build.Add<Camera>("MainCamera", null);
		// Camera.main finds cameras by this tag, so without it this camera would not be returned
		// there.
		mainCamera.tag = "MainCamera";
		Build.Add<SanjaysNetworkDiscovery>("NetworkDiscovery", null);

		// RectTransform and Canvas on the root make every panel built under it part of one UI
		// canvas.
		GameObject root = Build.Object("LobbyManager", null, typeof(RectTransform), typeof(Canvas));
		LobbyManager lobby = root.AddComponent<LobbyManager>();
		Transform canvas = root.transform;
		lobby.lobbyScene = Scenes.Menu;
		// Matches start on the first map, "Carnage", unless playScene is changed later.
		lobby.playScene = Scenes.Maps[0];
		lobby.lobbyPlayerPrefab = Prefabs.LobbyPlayer();
		// Player(0) is the Soldier prefab, the same cached object the character selector lists
		// first.
		lobby.gamePlayerPrefab = Prefabs.Player(0);

		lobby.statusInfo = Build.Text("Status", canvas);
		lobby.hostInfo = Build.Text("Host", canvas);
		lobby.backButton = Build.Button("Back", canvas, "Back");

		lobby.infoPanel = Build.Panel("InfoPanel", canvas, false).gameObject.AddComponent<LobbyInfoPanel>();
		lobby.infoPanel.infoText = Build.Text("Info", lobby.infoPanel.transform);
		lobby.infoPanel.singleButton = Build.Button("InfoButton", lobby.infoPanel.transform, "OK");
		// Relies on Build.Button giving its label a child named "Text"; otherwise Find returns
		// null and the GetComponent call throws.
		lobby.infoPanel.buttonText = lobby.infoPanel.singleButton.transform.Find("Text").GetComponent<Text>();

		lobby.countdownPanel = Build.Panel("CountdownPanel", canvas, false).gameObject.AddComponent<LobbyCountdownPanel>();
		lobby.countdownPanel.UIText = Build.Text("Countdown", lobby.countdownPanel.transform);

		// First run: the name, stored by Done, and then the main menu.
		lobby.firstRunPanel = Build.Panel("FirstRunPanel", canvas, false);
		FirstRunPanel firstRun = lobby.firstRunPanel.gameObject.AddComponent<FirstRunPanel>();
		firstRun.nameInputField = Build.InputField("Name", lobby.firstRunPanel);
		// The lambda reads lobby.mainMenuPanel when clicked, not now, so assigning that panel only
		// below still works. Done's first handler, firstRun.done, comes before the switch.
		Build.Button("Done", lobby.firstRunPanel, "Done", firstRun.done, () => lobby.ChangeTo(lobby.mainMenuPanel));

		// Main menu: the profile and the way to every other panel.
		lobby.mainMenuPanel = Build.Panel("MainMenuPanel", canvas, false);
		LobbyMainMenu mainMenu = lobby.mainMenuPanel.gameObject.AddComponent<LobbyMainMenu>();
		Transform menu = lobby.mainMenuPanel;
		mainMenu.lobbyManager = lobby;
		mainMenu.rankManager = rankManager;
		mainMenu.playerName = Build.Text("PlayerName", menu);
		mainMenu.xp = Build.Text("XP", menu);
		mainMenu.level = Build.Text("Level", menu);
		mainMenu.rankName = Build.Text("RankName", menu);
		mainMenu.rankProgress = Build.Image("RankProgress", menu);
		mainMenu.betaText = Build.Text("Version", menu);
		mainMenu.statsPanel = Build.Panel("StatsSummary", menu, false).gameObject;
		Transform summary = mainMenu.statsPanel.transform;
		mainMenu.terroristsKilled = Build.Text("TerroristsKilled", summary);
		mainMenu.localPlayersKilled = Build.Text("LocalPlayersKilled", summary);
		mainMenu.singlePlayerWins = Build.Text("SinglePlayerWins", summary);
		mainMenu.maxKillStreak = Build.Text("MaxKillStreak", summary);
		mainMenu.experiencePoints = Build.Text("ExperiencePoints", summary);
		// The About panel hangs off the canvas rather than the main menu panel, so its active
		// state does not follow the main menu's.
		mainMenu.aboutpanel = Build.Panel("AboutPanel", canvas, false);
		Build.Text("About", mainMenu.aboutpanel, "A top-down shooter: single player against AI enemies, or LAN matches.");
		Build.Button("CloseAbout", mainMenu.aboutpanel, "Close", () => mainMenu.aboutpanel.gameObject.SetActive(false));
		Build.Button("SinglePlayer", menu, "Single Player", mainMenu.OnClickSinglePlayer);
		Build.Button("LocalNetwork", menu, "Local Network", mainMenu.OnClickLocalNetwork);
		Build.Button("AboutButton", menu, "About", mainMenu.OnClickAboutMe);

		// Each builder adds its panels to the same canvas and fills further fields of lobby and
		// mainMenu, all sharing the objects built above.
		BuildSinglePlayer(lobby, mainMenu, canvas);
		BuildLocalNetwork(lobby, mainMenu, canvas);
		BuildProfile(lobby, mainMenu, canvas);
		BuildCustomization(lobby, mainMenu, canvas);
	}

	/// <summary>
	/// Single player: the character pick and the level selector.
	/// </summary>
	static void BuildSinglePlayer(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas)
	{
		mainMenu.singlePlayerPanel = Build.Panel("SinglePlayerPanel", canvas, false);
		Transform panel = mainMenu.singlePlayerPanel;

		LevelSelector levelSelector = panel.gameObject.AddComponent<LevelSelector>();
		levelSelector.lobbyManager = lobby;
		// sceneNames, mapType, displayImages and descriptions are parallel arrays of three: index
		// 1, for instance, is the "Theater" scene, the THEATER map, the Theater sprite and the
		// Theater description. A change to one needs the same change, in the same order, to the
		// other three.
		levelSelector.sceneNames = Scenes.Maps;
		levelSelector.mapType = new[] { GameUtils.Map.CARNAGE, GameUtils.Map.THEATER, GameUtils.Map.VILLA };
		levelSelector.displayImages = new[] { Build.Sprite("Carnage"), Build.Sprite("Theater"), Build.Sprite("Villa") };
		levelSelector.descriptions = new[] { "Carnage: a walled yard.", "Theater: rows of seats.", "Villa: a house with a garden." };
		levelSelector.descriptionText = Build.Text("Description", panel);
		levelSelector.sceneThumbnail = Build.Image("Thumbnail", panel);
		Build.Button("Next", panel, "Next", levelSelector.NextScene);
		Build.Button("Start", panel, "Start", levelSelector.StartGame);

		GameObject characters = Build.Object("Characters", panel, typeof(RectTransform));
		// SinglePlayerStarter and CharSelector sit on the same Characters object, and the selector
		// is given the starter directly.
		SinglePlayerStarter starter = characters.AddComponent<SinglePlayerStarter>();
		starter.lobbyManager = lobby;
		CharSelector charSelector = characters.AddComponent<CharSelector>();
		charSelector.singlePlayerStarter = starter;
		charSelector.thumbnail = Build.Image("CharacterThumbnail", characters.transform);
		// Index 0 is Soldier and 1 is Commando, in the same order as profilePics below.
		charSelector.prefabs = new[] { Prefabs.Player(0), Prefabs.Player(1) };
		charSelector.profilePics = new[] { Build.Sprite("Soldier"), Build.Sprite("Commando") };
		// Both fields refer to one array, so changing an element through either shows in the
		// other.
		charSelector.smallPics = charSelector.profilePics;
		// One button per character prefab, named by its index ("0", "1") and labelled with the
		// name of its profile sprite.
		for (int i = 0; i < charSelector.prefabs.Length; i++)
		{
			GameObject button = Build.Object(i.ToString(), characters.transform, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CharSelectButton));
			Build.Text("Text", button.transform, charSelector.profilePics[i].name);
		}
	}

	static partial void BuildLocalNetwork(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas);

	static partial void BuildProfile(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas);

	static partial void BuildCustomization(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas);
}
