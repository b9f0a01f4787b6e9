/*
 * Tests go from the main menu into the single-player lobby, choose a map, difficulty or character
 * there, and then press Start. They check that LobbyManager's choices reach the loaded scene,
 * GameManager and the spawned local player.
 */
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SinglePlayerLobbyTests
{
	[Fact]
	public void NextWrapsThroughTheMapsAndStartLoadsTheChosenOne()
	{
		TestGame.Start(null, "Ann");
		Host.Click("Single Player");
		Host.Wait(0.1f);
		// Four Next clicks from the first map end on Maps[1], so Next wraps past the last map back
		// to the start.
		Host.Click("Next");
		Host.Click("Next");
		Host.Click("Next");
		Host.Click("Next");
		Assert.Equal(Scenes.Maps[1], LobbyManager.s_Singleton.playScene);
		Assert.Equal(GameUtils.Map.THEATER, LobbyManager.s_Singleton.maptype);
		// The difficulty is set directly on the lobby singleton, and after Start the GameManager
		// is expected to hold it.
		LobbyManager.s_Singleton.difficulty = GameUtils.DifficultyType.HARD;

		Host.Click("Start");
		Host.Wait(1f);
		Assert.Equal(Scenes.Maps[1], SceneManager.GetActiveScene().name);
		Assert.Equal(GameUtils.Map.THEATER, GameManager.maptype);
		Assert.Equal(GameUtils.DifficultyType.HARD, GameManager.difficulty);
		Assert.False(GameManager.multiplayer);
		Assert.Equal(1, NetworkPlayerCounter.numberOfPlayers);
		Assert.True(GameManager.started);
	}

	[Fact]
	public void ThePickedCharacterIsShownAndSpawned()
	{
		TestGame.Start(null, "Ann");
		Host.Click("Single Player");
		Host.Wait(0.1f);
		Host.Click("Commando");
		CharSelector charSelector = Object.FindObjectOfType<CharSelector>();
		Assert.Equal(charSelector.profilePics[1], charSelector.thumbnail.sprite);

		Host.Click("Start");
		Host.Wait(1f);
		// The spawned player's moveSpeed matches prefab 1 and differs from prefab 0, which shows
		// the picked prefab was the one spawned.
		Assert.Equal(charSelector.prefabs[1].GetComponent<Player>().moveSpeed, GameManager.localPlayer.moveSpeed);
		Assert.NotEqual(charSelector.prefabs[0].GetComponent<Player>().moveSpeed, GameManager.localPlayer.moveSpeed);
	}
}
