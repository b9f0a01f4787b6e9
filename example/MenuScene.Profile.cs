using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's profile in the menu: the loadout on the main menu and the window that picks it,
/// the stats panel, and the weapons showroom.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildProfile(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas)
	{
		Transform menu = lobby.mainMenuPanel;
		ProfilePanel profile = Build.Panel("ProfilePanel", menu).gameObject.AddComponent<ProfilePanel>();
		profile.primaryGunIcon = Build.Image("PrimaryGunIcon", profile.transform);
		profile.secondaryGunIcon = Build.Image("SecondaryGunIcon", profile.transform);
		profile.throwableIcon = Build.Image("ThrowableIcon", profile.transform);

		GameObject listItem = GunsListItem();
		BuildWeaponSelector(menu, profile, listItem);
		BuildStats(lobby, canvas);
		BuildShowroom(lobby, canvas, listItem);
	}

	/// <summary>
	/// The row that both gun lists copy: a button with the gun's icon and name, and a lock over it
	/// while the gun is above the player's rank.
	/// </summary>
	static GameObject GunsListItem()
	{
		GameObject row = Build.Object("GunsListItem", null, typeof(RectTransform), typeof(Image), typeof(Button));
		Build.Image("Icon", row.transform);
		Build.Text("Text", row.transform);
		Build.Text("Requirement", Build.Panel("Lock", row.transform, false));
		return Engine.MakePrefab(row);
	}

	/// <summary>
	/// The loadout window, kept on the main menu so that it goes when the menu is left.
	/// </summary>
	static void BuildWeaponSelector(Transform menu, ProfilePanel profile, GameObject listItem)
	{
		RectTransform panel = Build.Panel("WeaponSelectorWindow", menu, false);
		WeaponSelectorWindow selector = panel.gameObject.AddComponent<WeaponSelectorWindow>();
		selector.GunsListItem = listItem;
		selector.GunsListContainer = Build.Panel("GunsListContainer", panel).gameObject;
		selector.AssaultRifles = Prefabs.Guns(Prefabs.Rifles);
		selector.Handguns = Prefabs.Guns(Prefabs.Handguns);
		selector.Shotguns = Prefabs.Guns(Prefabs.Shotguns);
		selector.profilePanel = profile;
		Build.Button("Rifles", panel, "Rifles", selector.ShowAssaultRifles);
		Build.Button("Handguns", panel, "Handguns", selector.ShowHandguns);
		Build.Button("Shotguns", panel, "Shotguns", selector.ShowShotguns);

		selector.throwablesPanel = Build.Panel("ThrowablesPanel", panel).gameObject;
		Transform throwables = selector.throwablesPanel.transform;
		Build.Button("Grenade", throwables, "Grenade", () => selector.SelectThrowable("Grenade"));
		Button c4 = Build.Button("C4", throwables, "C4", () => selector.SelectThrowable("C4"));
		Build.Text("Requirement", Build.Panel("Lock", c4.transform, false));
		selector.selectC4Button = c4.gameObject;

		Build.Button("Primary", menu, "Primary", selector.SelectPrimaryWeapon);
		Build.Button("Secondary", menu, "Secondary", selector.SelectSecondaryWeapon);
		Build.Button("Throwable", menu, "Throwable", selector.SelectThrowableWeapon);
	}

	static void BuildStats(LobbyManager lobby, Transform canvas)
	{
		RectTransform panel = Build.Panel("StatsPanel", canvas, false);
		StatsPanel stats = panel.gameObject.AddComponent<StatsPanel>();
		stats.statsPanel = panel.gameObject;
		stats.terroristsKilled = Build.Text("TerroristsKilled", panel);
		stats.localPlayersKilled = Build.Text("LocalPlayersKilled", panel);
		stats.singlePlayerWins = Build.Text("SinglePlayerWins", panel);
		stats.maxKillStreak = Build.Text("MaxKillStreak", panel);
		stats.experiencePoints = Build.Text("ExperiencePoints", panel);
		stats.easyWins = Build.Text("EasyWins", panel);
		stats.normalWins = Build.Text("NormalWins", panel);
		stats.hardWins = Build.Text("HardWins", panel);
		stats.closeKills = Build.Text("CloseKills", panel);
		stats.farKills = Build.Text("FarKills", panel);
		stats.killsPistol = Build.Text("KillsPistol", panel);
		stats.killsShotgun = Build.Text("KillsShotgun", panel);
		stats.killsMelee = Build.Text("KillsMelee", panel);
		stats.killsGrenade = Build.Text("KillsGrenade", panel);
		Build.Button("CloseStats", panel, "Close", () => panel.gameObject.SetActive(false));
		Build.Button("Stats", lobby.mainMenuPanel, "Stats", () => panel.gameObject.SetActive(true));
	}

	/// <summary>
	/// The showroom: while it is open the weapon camera, not the main one, looks at the gun on the
	/// stand. The stand and camera sit under the lobby root so that they outlive a match as it does.
	/// </summary>
	static void BuildShowroom(LobbyManager lobby, Transform canvas, GameObject listItem)
	{
		RectTransform panel = Build.Panel("ShowroomPanel", canvas, false);
		WeaponsScreen showroom = panel.gameObject.AddComponent<WeaponsScreen>();
		showroom.GunsListItem = listItem;
		showroom.GunsListContainer = Build.Panel("GunsListContainer", panel).gameObject;
		showroom.WeaponDisplayPosition = Build.Object("WeaponStand", canvas);
		showroom.WeaponDisplayPosition.transform.position = new Vector3(0f, 1f, 2f);
		showroom.AssaultRifles = DisplayPickUps(Prefabs.Rifles);
		showroom.Handguns = DisplayPickUps(Prefabs.Handguns);
		showroom.WeaponCamera = Build.Add<Camera>("WeaponCamera", canvas).gameObject;
		showroom.WeaponCamera.transform.position = new Vector3(0f, 1f, 0f);
		showroom.WeaponCamera.SetActive(false);
		showroom.MainCamera = GameObject.Find("MainCamera");
		Build.Button("ShowRifles", panel, "Rifles", showroom.ShowAssaultRifles);
		Build.Button("ShowHandguns", panel, "Handguns", showroom.ShowHandguns);
		Build.Button("CloseShowroom", panel, "Close", () => panel.gameObject.SetActive(false));
		Build.Button("Showroom", lobby.mainMenuPanel, "Showroom", () => panel.gameObject.SetActive(true));
	}

	/// <summary>
	/// The showroom's pick-ups. Prefabs are kept by name, so theirs differ from their guns'.
	/// </summary>
	static PickUp[] DisplayPickUps(string[] gunNames)
	{
		return System.Array.ConvertAll(gunNames, gunName => Prefabs.PickUp(gunName + " Display", PickupManager.pickupType.WEAPON, Prefabs.Gun(gunName).gameObject));
	}
}
