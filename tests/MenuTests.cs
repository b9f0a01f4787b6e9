/*
 * Tests drive the menu scene through Host clicks and typing, then read the state back from objects
 * found in Engine.Objects. Each test gets its own temp prefs file: the constructor sets it and
 * Dispose deletes it. So Saver calls made before Start() are seen when the program starts, and a
 * second Start() rereads the same file, as a restart would. The helpers only look at objects
 * active in the hierarchy, so a hidden panel reads as null.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the menu does, through the scene as the example builds it: first run, the profile on the
/// main menu, the loadout, the stats panel, the showroom and the back button.
/// </summary>
public class MenuTests : IDisposable
{
	/// <summary>
	/// Path.GetTempFileName makes an empty file with a unique name. xUnit builds a new instance for
	/// each test, so no two tests share saved data.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	public MenuTests()
	{
		// This is set before any test body runs, so Saver calls made ahead of Start() write to the
		// same file that Start() later hands to TestGame.Start.
		PlayerPrefs.path = prefs;
	}

	public void Dispose()
	{
		File.Delete(prefs);
	}

	/// <summary>
	/// Starts the program afresh with the saved prefs, as a restart does.
	/// </summary>
	void Start()
	{
		// Passing prefs keeps the saved data. Without a path, TestGame.Start makes a fresh temp
		// file instead.
		TestGame.Start(prefs);
	}

	static GameObject Active(string name)
	{
		// FirstOrDefault gives null when no active object has the name, and the Assert.Null checks
		// rely on that to show a panel is hidden.
		return Engine.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
	}

	static string TextOf(string name) { return Active(name).GetComponent<Text>().text; }

	static Sprite Icon(string name) { return Active(name).GetComponent<Image>().sprite; }

	static string[] ListedGuns()
	{
		// The list items are clones of one prefab, so they are told apart by the text of their
		// "Text" child, taken in Engine.Objects order.
		return Engine.Objects.Where(go => go.activeInHierarchy && go.name == "GunsListItem(Clone)").Select(go => go.transform.Find("Text").GetComponent<Text>().text).ToArray();
	}

	[Fact]
	public void FirstRunSavesTheNameAndShowsTheProfile()
	{
		Start();
		Assert.NotNull(Active("FirstRunPanel"));
		Host.Type("Name", "Ann");
		Host.Click("Done");
		Host.Wait(0.1f);
		Assert.Null(Active("FirstRunPanel"));
		Assert.Equal("Ann", TextOf("PlayerName"));
		Assert.Equal("$ 0", TextOf("XP"));
		Assert.Equal("1", TextOf("Level"));
		Assert.Equal("Recruit", TextOf("RankName"));
		Assert.Equal(0f, Active("RankProgress").GetComponent<Image>().fillAmount);
		Assert.Equal("Beta 1.0", TextOf("Version"));
	}

	[Fact]
	public void DoneWithAnEmptyNameAsksForTheNameAgainOnTheNextStart()
	{
		Start();
		Host.Click("Done");
		Host.Wait(0.1f);
		Assert.NotNull(Active("MainMenuPanel"));
		// Start() rereads the prefs file. No name was saved by the empty Done, so the first-run
		// panel shows again in place of the main menu.
		Start();
		Assert.NotNull(Active("FirstRunPanel"));
		Assert.Null(Active("MainMenuPanel"));
	}

	[Fact]
	public void RankFollowsTheSavedXpUpToTheLastRank()
	{
		Saver.saveName("Ann");
		Saver.saveXP(10000);
		Start();
		Assert.Equal("4", TextOf("Level"));
		Assert.Equal("Sergeant", TextOf("RankName"));
		Assert.Equal(0f, Active("RankProgress").GetComponent<Image>().fillAmount);
		// At 40000 XP the rank is the last one, and there the progress bar is full rather than
		// empty, unlike the 10000 XP case.
		Saver.saveXP(40000);
		Start();
		Assert.Equal("6", TextOf("Level"));
		Assert.Equal("Captain", TextOf("RankName"));
		Assert.Equal(1f, Active("RankProgress").GetComponent<Image>().fillAmount);
	}

	[Fact]
	public void StatsSummaryShowsOnceAKillIsSavedAndTheStatsPanelListsEveryTotal()
	{
		Saver.saveName("Ann");
		Start();
		Assert.Null(Active("StatsSummary"));
		// Each row pairs a label on the stats panel with the score key Saver stores it under. Some
		// of them differ, for example NormalWins is read from MediumWins and KillsGrenade from
		// KillsFrag.
		string[,] totals =
		{
			{ "TerroristsKilled", "AIsKilled" }, { "LocalPlayersKilled", "PlayersKilled" }, { "SinglePlayerWins", "SinglePlayerWins" },
			{ "MaxKillStreak", "KillStreak" }, { "ExperiencePoints", "xp" }, { "EasyWins", "EasyWins" }, { "NormalWins", "MediumWins" },
			{ "HardWins", "HardWins" }, { "CloseKills", "CloseKills" }, { "FarKills", "FarKills" }, { "KillsPistol", "KillsPistol" },
			{ "KillsShotgun", "KillsShotgun" }, { "KillsMelee", "KillsMelee" }, { "KillsGrenade", "KillsFrag" },
		};
		for (int i = 0; i < totals.GetLength(0); i++)
			Saver.saveScore(totals[i, 1], i + 1);
		Host.Click("Stats");
		for (int i = 0; i < totals.GetLength(0); i++)
			Assert.Equal((i + 1).ToString(), TextOf(totals[i, 0]));
		Host.Click("Close");
		// After this restart the summary shows because AIsKilled is now 1, saved by the first row
		// of the table.
		Start();
		Assert.NotNull(Active("StatsSummary"));
		Assert.Equal("1", TextOf("TerroristsKilled"));
	}

	[Fact]
	public void StatsSummaryNeedsAKillOfAnyKindAndNotWinsAlone()
	{
		Saver.saveName("Ann");
		Saver.saveScore("SinglePlayerWins", 3);
		Start();
		Assert.Null(Active("StatsSummary"));
		// One player kill is enough to bring the summary up on the next start, where three wins
		// were not.
		Saver.saveScore("PlayersKilled", 1);
		Start();
		Assert.NotNull(Active("StatsSummary"));
	}

	[Fact]
	public void LoadoutFillsTheProfileIconsAndSurvivesARestart()
	{
		Saver.saveName("Ann");
		Saver.saveXP(0);
		Start();
		Host.Click("Primary");
		Host.Click("Rifles");
		Host.Frame();
		Host.Click("M4");
		Assert.NotNull(Active("WeaponSelectorWindow"));
		Assert.Equal("Level 2 required", TextOf("Requirement"));
		// 5000 XP meets the level 2 requirement, so reopening Rifles and clicking M4 now takes the
		// gun.
		Saver.saveXP(5000);
		Host.Click("Rifles");
		Host.Frame();
		Host.Click("M4");
		Host.Click("Secondary");
		Host.Click("Handguns");
		Host.Frame();
		Host.Click("Revolver");
		Assert.Null(Active("WeaponSelectorWindow"));
		Assert.Same(Prefabs.Gun("M4").gunIcon, Icon("PrimaryGunIcon"));
		Assert.Same(Prefabs.Gun("Revolver").gunIcon, Icon("SecondaryGunIcon"));
		Start();
		Assert.Same(Prefabs.Gun("M4").gunIcon, Icon("PrimaryGunIcon"));
		Assert.Same(Prefabs.Gun("Revolver").gunIcon, Icon("SecondaryGunIcon"));
		// No throwable was picked, so the throwable slot shows the grenade icon.
		Assert.Same(GunDatabase.instance.grenadeIcon, Icon("ThrowableIcon"));
	}

	[Fact]
	public void C4IsLockedBelowRankFourAndTheThrowablesShowOnlyForTheThrowableSlot()
	{
		Saver.saveName("Ann");
		Start();
		Host.Click("Throwable");
		// While C4 is locked, the click on it reports false and the requirement text names level
		// 4.
		Assert.False(Host.Click("C4"));
		Assert.Equal("Level 4 required", TextOf("Requirement"));
		Host.Click("Primary");
		Assert.Null(Active("ThrowablesPanel"));
		Saver.saveXP(10000);
		// 10000 XP reaches level 4, as RankFollowsTheSavedXpUpToTheLastRank shows, so on reopening
		// the slot the lock is gone.
		Host.Click("Throwable");
		Assert.Null(Active("Lock"));
		Assert.True(Host.Click("C4"));
		Assert.Same(GunDatabase.instance.c4Icon, Icon("ThrowableIcon"));
	}

	[Fact]
	public void ShowroomStandsOneGunAtATimeOnTheDisplay()
	{
		Saver.saveName("Ann");
		Start();
		Host.Click("Showroom");
		Host.Click("Rifles");
		Host.Frame();
		Host.Click("Handguns");
		Host.Frame();
		// After switching from Rifles to Handguns, only the two handguns are listed.
		Assert.Equal(new[] { "Pistol Display", "Revolver Display" }, ListedGuns());
		Host.Click("Pistol Display");
		Host.Click("Revolver Display");
		// The predicate form of Assert.Single requires exactly one active PickUp, so showing the
		// revolver must remove the pistol from the stand.
		PickUp shown = Assert.Single(Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<PickUp>()), pickUp => pickUp != null);
		Assert.Equal("Revolver Display(Clone)", shown.name);
		Assert.Equal(Active("WeaponStand").transform.position, shown.transform.position);
	}

	[Fact]
	public void ShowroomHandsTheViewToTheWeaponCameraWhileOpen()
	{
		Saver.saveName("Ann");
		Start();
		Host.Click("Showroom");
		// While the showroom is open, no active camera is tagged as main.
		Assert.Null(Camera.main);
		Assert.NotNull(Active("WeaponCamera"));
		Host.Click("Close");
		Assert.NotNull(Camera.main);
		Assert.Null(Active("WeaponCamera"));
	}

	[Fact]
	public void BackOrCloseLeavesEachPanelForTheMainMenu()
	{
		Saver.saveName("Ann");
		Start();
		// Each row gives the button that opens a panel, the panel's name, and the button that
		// leaves it.
		foreach (string[] panel in new[] { new[] { "Stats", "StatsPanel", "Close" }, new[] { "Single Player", "SinglePlayerPanel", "Back" }, new[] { "Showroom", "ShowroomPanel", "Close" }, new[] { "Customize", "CustomizationPanel", "Close" } })
		{
			Host.Click(panel[0]);
			Assert.NotNull(Active(panel[1]));
			Host.Click(panel[2]);
			Assert.Null(Active(panel[1]));
			Assert.NotNull(Active("MainMenuPanel"));
			// The main menu itself shows no Back button.
			Assert.Null(Active("Back"));
		}
	}
}
