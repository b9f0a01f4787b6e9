using System.IO;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.SceneManagement;

// The tests share the engine stand-in's static state, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does, with its own saved data file.
/// </summary>
public static class TestGame
{
	/// <summary>
	/// With a name, the player is not new: the name is saved and the controls known.
	/// </summary>
	public static void Start(string prefsPath = null, string name = null)
	{
		Engine.Reset();
		Input.ResetAxes();
		Random.InitState(1);
		PlayerPrefs.path = prefsPath ?? Path.GetTempFileName();
		if (name != null)
		{
			Saver.saveName(name);
			Saver.setKnowsControls();
		}
		LobbyManager.s_Singleton = null;
		Scenes.Register();
		SceneManager.LoadScene(Scenes.Menu);
		Host.Wait(0.1f);
	}

	/// <summary>
	/// A saved name, then Single Player and Start: the first map with its enemies.
	/// </summary>
	public static Player StartSinglePlayer()
	{
		Start(null, "Ann");
		Host.Click("Single Player");
		Host.Click("Start");
		Host.Wait(2f);
		return GameManager.localPlayer;
	}
}
