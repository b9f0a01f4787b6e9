/*
 * Each test starts a fresh game on free ports of its own and plays the other side of the network
 * by hand. When the game hosts, fakeHost is stopped to free its port and a raw socket joins as the
 * second player. When the game joins, it connects to fakeHost and the test writes the host's lines
 * back. Until lets frames run while the socket threads catch up, so a test never depends on one
 * frame being enough.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// LAN hosting, browsing, joining and the match, and the lobby's rules, through the menu as the
/// example builds it. The other side of the network is a plain socket speaking the stand-in's
/// lines, on ports of the test's own.
/// </summary>
public class LanTests : IDisposable
{
	/// <summary>
	/// A loopback UDP endpoint that announcements are sent to and, when the game hosts, received
	/// on.
	/// </summary>
	readonly IPEndPoint discovery;
	// Holds the port for the game's host, and is the host that the game joins as a client.
	readonly TcpListener fakeHost = new TcpListener(IPAddress.Loopback, 0);

	public LanTests()
	{
		Engine.Quit();
		fakeHost.Start();
		// The socket is bound only to learn a free port, and is closed at once so the port is free
		// for the next bind.
		using (UdpClient free = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			discovery = (IPEndPoint)free.Client.LocalEndPoint;
		// Both variables are set before TestGame.Start, since the manager reads UNET_PORT in a
		// field initializer when it is created.
		Environment.SetEnvironmentVariable("UNET_DISCOVERY_PORT", discovery.Port.ToString());
		Environment.SetEnvironmentVariable("UNET_PORT", ((IPEndPoint)fakeHost.LocalEndpoint).Port.ToString());
		// The count is static, so it is reset here; one test expects it to be exactly two after a
		// single match.
		NetworkPlayerCounter.numberOfPlayers = 0;
		TestGame.Start(null, "Ann");
		Host.Click("Local Network");
	}

	public void Dispose()
	{
		Engine.Quit();
		fakeHost.Stop();
	}

	static LobbyManager Lobby { get { return LobbyManager.s_Singleton; } }

	/// <summary>
	/// Returns the first active object of this name, or null when none is active.
	/// </summary>
	static GameObject Active(string name) { return Engine.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name); }

	/// <summary>
	/// Enemies are left out, so only the players who joined are counted.
	/// </summary>
	static Player[] Players() { return Engine.Objects.Select(go => go.GetComponent<Player>()).Where(player => player != null && !player.isEnemy).ToArray(); }

	static string[] Texts(string name) { return Engine.Objects.Where(go => go.activeInHierarchy && go.name == name).Select(go => go.GetComponent<Text>().text).ToArray(); }

	/// <summary>
	/// Runs frames in real time until the condition holds, for at most five seconds.
	/// </summary>
	static void Until(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition() && clock.ElapsedMilliseconds < 5000)
		{
			Host.Frame();
			// The short sleep gives the socket threads time to queue work for the next frame's
			// Update; the final Assert makes a timeout fail the test.
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(condition());
	}

	static (TcpClient, StreamReader, StreamWriter) Peer(TcpClient socket)
	{
		// With a timeout, ReadLine on a silent game throws instead of hanging the test.
		socket.ReceiveTimeout = 5000;
		return (socket, new StreamReader(socket.GetStream()), new StreamWriter(socket.GetStream()) { AutoFlush = true });
	}

	(TcpClient, StreamReader, StreamWriter) JoinHost()
	{
		// Stopping fakeHost frees the port that the game's host then listens on, and the raw
		// socket connects there as the second player.
		fakeHost.Stop();
		Host.Click("Host");
		return Peer(new TcpClient("127.0.0.1", Lobby.networkPort));
	}

	void Announce(string game)
	{
		// An announcement is just the game's name as UTF-8 in one datagram.
		byte[] data = Encoding.UTF8.GetBytes(game);
		using (UdpClient sender = new UdpClient())
			sender.Send(data, data.Length, discovery);
	}

	[Fact]
	public void HostOpensTheLobbyWithItsPlayerAndAnnouncesTheGame()
	{
		using UdpClient announcements = new UdpClient(discovery);
		announcements.Client.ReceiveTimeout = 5000;
		// The game's listener needs the port fakeHost holds.
		fakeHost.Stop();
		Host.Click("Host");
		Host.Frame();
		Assert.NotNull(Active("LobbyPanel"));
		Assert.Equal(new[] { "Player 1" }, Texts("PlayerName"));
		Assert.Equal("Hosting", Lobby.statusInfo.text);
		IPEndPoint from = null;
		// The game is announced by the saved name given in the constructor.
		Assert.Equal("Ann's game", Encoding.UTF8.GetString(announcements.Receive(ref from)));
	}

	[Fact]
	public void BrowsingWithNoHostSaysNoServerFound()
	{
		Host.Click("Browse");
		Host.Wait(1.5f);
		Assert.Equal(new[] { "no server found" }, Texts("NoServerFound"));
		Assert.Null(Active("Join"));
	}

	[Fact]
	public void JoinAnnouncedGameReadyAndLoadTheMapAsClient()
	{
		Host.Click("Browse");
		// Announced twice, the game still shows once in the list.
		Announce("Bob's game");
		Announce("Bob's game");
		Until(() => Texts("ServerInfo").Length == 1);
		Assert.Equal("Bob's game", Texts("ServerInfo")[0]);
		Assert.Null(Active("NoServerFound"));
		Host.Click("Join");
		Assert.Equal(new[] { "Connecting..." }, Texts("Info"));
		var (socket, reader, writer) = Peer(fakeHost.AcceptTcpClient());
		// The peer sends two player lines, and the lobby shows two rows once they arrive.
		writer.WriteLine("player 7 0 0 0");
		writer.WriteLine("player 8 1 0 1");
		Until(() => Texts("PlayerName").Length == 2);
		Assert.Null(Active("InfoPanel"));
		Assert.Equal("Client", Lobby.statusInfo.text);

		Host.Click("Ready");
		// Ready sends one line to the host; the host's reply marks the other row, so every row
		// ends in "(ready)".
		Assert.Equal("ready 1", reader.ReadLine());
		writer.WriteLine("ready 7 1");
		Until(() => Texts("PlayerName").All(name => name.EndsWith("(ready)")));
		// The host's scene line loads the map in the client.
		writer.WriteLine("scene " + Scenes.Maps[0]);
		Until(() => SceneManager.GetActiveScene().name == Scenes.Maps[0] && GameManager.everyoneReady);
		Assert.True(GameManager.localPlayer.isLocalPlayer);
		Assert.False(GameManager.localPlayer.isServer);
		Assert.True(GameManager.multiplayer);

		Host.Click("Pause");
		Host.Click("Quit");
		// Quitting closes the connection, so the peer reads the end of the stream, and the menu
		// scene comes back.
		Assert.Null(reader.ReadLine());
		Host.Wait(0.1f);
		Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
		Assert.NotNull(Active("MainMenuPanel"));
		socket.Close();
	}

	[Fact]
	public void BothReadyStartsTheCountdownThenTheMapInBoth()
	{
		var (socket, _, writer) = JoinHost();
		Until(() => Lobby.lobbySlots.Count == 2);
		Assert.Equal(new[] { "Player 1", "Player 2" }, Texts("PlayerName"));

		Host.Click("Ready");
		// One ready player alone does not start the countdown; the guest's ready line does.
		Assert.Equal(new[] { "Player 1 (ready)", "Player 2" }, Texts("PlayerName"));
		Host.Wait(0.5f);
		Assert.Null(Active("CountdownPanel"));
		writer.WriteLine("ready 1");
		Until(() => Active("CountdownPanel") != null);
		Assert.StartsWith("Match Starting in", Texts("Countdown")[0]);
		// After the countdown both players are in the map, and only the first one is local.
		Host.Wait(6f);
		Assert.Equal(Scenes.Maps[0], SceneManager.GetActiveScene().name);
		Assert.Equal(2, NetworkPlayerCounter.numberOfPlayers);
		Assert.Equal(new[] { true, false }, Players().Select(player => player.isLocalPlayer));
		socket.Close();
	}

	[Fact]
	public void AClientThatLeavesTheLobbyTakesItsRowAndTheReadyRestStart()
	{
		var (a, _, aWriter) = JoinHost();
		Until(() => Lobby.lobbySlots.Count == 2);
		Host.Click("Ready");
		// A third connection joins without ever sending ready.
		TcpClient b = new TcpClient("127.0.0.1", Lobby.networkPort);
		Until(() => Texts("PlayerName").Length == 3);

		// Closing that connection removes its row, and the countdown still waits for the remaining
		// player's ready line.
		b.Close();
		Until(() => Texts("PlayerName").Length == 2);
		Assert.Equal(new[] { "Player 1 (ready)", "Player 2" }, Texts("PlayerName"));
		Assert.Null(Active("CountdownPanel"));
		aWriter.WriteLine("ready 1");
		Until(() => Active("CountdownPanel") != null);
		a.Close();
	}

	[Fact]
	public void BackCallbacksReturnWhereTheySay()
	{
		Host.Click("Back");
		Assert.NotNull(Active("MainMenuPanel"));
		Host.Click("Local Network");
		Host.Click("Browse");
		Host.Click("Back");
		Assert.NotNull(Active("MainMenuPanel"));

		Host.Click("Local Network");
		fakeHost.Stop();
		Host.Click("Host");
		Host.Click("Back");
		Host.Frame();
		Assert.NotNull(Active("MainMenuPanel"));
		// Going back from hosting stops the broadcast, and the port refuses connections.
		Assert.False(Lobby._isBroadcasting);
		Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", Lobby.networkPort));

		Host.Click("Local Network");
		Host.Click("Browse");
		Announce("Bob's game");
		Until(() => Active("Join") != null);
		// With fakeHost stopped nothing accepts the connection, so the join fails and the menu
		// shows the client error.
		Host.Click("Join");
		Until(() => Active("MainMenuPanel") != null);
		Assert.Equal(new[] { "Client error : timeout" }, Texts("Info"));

		// fakeHost listens again so that this join can connect, leaving Cancel as what ends it.
		fakeHost.Start();
		Host.Click("Close");
		Host.Click("Local Network");
		Host.Click("Browse");
		Announce("Bob's game");
		Until(() => Active("Join") != null);
		Host.Click("Join");
		Host.Click("Cancel");
		Assert.NotNull(Active("MainMenuPanel"));
		Assert.Null(Lobby.client);
	}

	[Fact]
	public void TheListHasOneGameAnAddressAndForgetsItOnTheNextBrowse()
	{
		Host.Click("Browse");
		Announce("Bob's game");
		Announce("Cid's game");
		Until(() => Texts("ServerInfo").Length == 1);
		Host.Wait(0.5f);
		// Half a second after two announcements, only the first game is listed.
		Assert.Equal(new[] { "Bob's game" }, Texts("ServerInfo"));
		Host.Click("Back");
		Host.Click("Local Network");
		Host.Click("Browse");
		Host.Frame();
		// The next browse starts with an empty list.
		Assert.Empty(Texts("ServerInfo"));
		Assert.NotNull(Active("NoServerFound"));
	}

	[Fact]
	public void HostMatchTimesTheRoundAndScoresItsKillsUntilExit()
	{
		var (socket, reader, writer) = JoinHost();
		Until(() => Lobby.lobbySlots.Count == 2);
		// A six-second round shows 0:05 once just over a second has passed.
		Lobby.roundTimeInSeconds = 6;
		Host.Click("Ready");
		writer.WriteLine("ready 1");
		Until(() => SceneManager.GetActiveScene().name == Scenes.Maps[0] && GameManager.everyoneReady);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Host.Wait(1.1f);
		Assert.Equal("0:05", Texts("Enemies")[0]);

		Player host = GameManager.localPlayer;
		Player guest = Players().Single(player => !player.isLocalPlayer);
		guest.TakeDamage(500, host.name, GameManager.killType.NORMALKILL);
		// The guest dying brings up no respawn panel in the host's process, but the host dying
		// does, and Exit stays hidden meanwhile.
		Assert.Null(Active("RespawnPanel"));
		host.TakeDamage(500, guest.name, GameManager.killType.NORMALKILL);
		Assert.NotNull(Active("RespawnPanel"));
		Assert.Null(Active("Exit"));
		Assert.Equal(new[] { "1", "1" }, Texts("Kills"));
		Assert.Contains("Ann", Texts("Name"));
		Assert.Equal(GameManager.XPNormalKill, GameManager.xps[host.name]);

		// After the respawn time the host is alive at full health at a spawn point, and soon
		// afterwards the round timer reads 0:00.
		Host.Wait(host.respawnTime + 0.5f);
		Assert.False(host.dead);
		Assert.Equal(host.maxHealth, host.currentHealth);
		Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), point => point.transform.position == host.transform.position);
		Assert.Null(Active("RespawnPanel"));
		Host.Wait(2f);
		Assert.Equal("0:00", Texts("Enemies")[0]);
		Assert.Equal(new[] { "0", "0" }, Texts("Total"));

		// The guest's own process takes the pick-ups that the guest walks into; the host's takes
		// the host's.
		PickUp pickUp = Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<PickUp>()).First(item => item != null && item.type != PickupManager.pickupType.WEAPON);
		guest.transform.position = pickUp.transform.position;
		Host.Frame();
		Assert.True(pickUp.gameObject.activeSelf);
		host.transform.position = pickUp.transform.position;
		Host.Frame();
		// The host's process removes the pick-up when the host touches it.
		Assert.False(pickUp.gameObject.activeSelf);
		// Exit takes the host back to the menu scene.
		Host.Click("Exit");
		Host.Wait(0.1f);
		Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
		Assert.NotNull(Active("MainMenuPanel"));
		socket.Close();
	}
}
