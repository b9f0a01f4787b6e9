// Stand-in for Unity's UNET high-level API: NetworkBehaviour, NetworkManager and
// NetworkLobbyManager. The host runs its own client in the same process; clients in other
// processes join its lobby over Transport.cs, which carries only join, leave, the lobby's ready
// flags and the scene change. Commands and RPCs are plain calls, and a changed [SyncVar] field gets
// its hook called once a frame. Objects are not replicated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute
	{
		public string hook;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute
	{
	}

	public struct NetworkInstanceId
	{
		public uint Value;

		public override string ToString() { return Value.ToString(); }
	}

	/// <summary>
	/// Marks where game players start; they take the start positions in turn.
	/// </summary>
	public class NetworkStartPosition : Behaviour
	{
	}

	public partial class NetworkConnection
	{
		public int connectionId;
		public string address;
	}

	public class NetworkClient
	{
		public NetworkConnection connection;
		public bool isConnected;
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		internal bool serverFlag, clientFlag, localPlayerFlag;
		internal uint id;

		public bool isServer { get { return serverFlag; } }
		public bool isClient { get { return clientFlag; } }
		public bool isLocalPlayer { get { return localPlayerFlag; } }
		public bool hasAuthority { get { return localPlayerFlag || serverFlag; } }
		public NetworkInstanceId netId { get { return new NetworkInstanceId { Value = id }; } }
		public NetworkConnection connectionToClient { get; internal set; }

		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }
		public virtual void OnStartLocalPlayer() { }
	}

	/// <summary>
	/// Spawning gives every NetworkBehaviour of an object one id and the host's flags, then calls
	/// OnStartServer, OnStartClient and, for the local player, OnStartLocalPlayer.
	/// </summary>
	public static class NetworkServer
	{
		static uint nextId = 1;
		static Dictionary<(NetworkBehaviour, FieldInfo), object> syncVars = new Dictionary<(NetworkBehaviour, FieldInfo), object>();
		public static bool active { get; internal set; }

		static NetworkServer()
		{
			Engine.AfterUpdate += CallSyncVarHooks;
		}

		public static void Spawn(GameObject go) { Spawn(go, null, false); }

		/// <summary>
		/// A client gives the lobby players that the host tells it about the host's ids.
		/// </summary>
		internal static void Spawn(GameObject go, NetworkConnection owner, bool localPlayer, uint id = 0)
		{
			if (id == 0)
				id = nextId++;
			NetworkBehaviour[] behaviours = go.GetComponents<NetworkBehaviour>();
			foreach (NetworkBehaviour behaviour in behaviours)
			{
				behaviour.id = id;
				behaviour.serverFlag = active;
				behaviour.clientFlag = true;
				behaviour.localPlayerFlag = localPlayer;
				behaviour.connectionToClient = owner;
			}
			foreach (NetworkBehaviour behaviour in behaviours)
			{
				if (active)
					behaviour.OnStartServer();
				behaviour.OnStartClient();
				if (localPlayer)
					behaviour.OnStartLocalPlayer();
			}
		}

		/// <summary>
		/// Spawns the scene's networked objects that are not spawned yet.
		/// </summary>
		internal static void SpawnSceneObjects()
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				NetworkBehaviour behaviour = go.GetComponent<NetworkBehaviour>();
				if (behaviour != null && behaviour.id == 0)
					Spawn(go);
			}
		}

		static void CallSyncVarHooks()
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (NetworkBehaviour behaviour in go.GetComponents<NetworkBehaviour>())
				{
					for (Type t = behaviour.GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
					{
						foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							SyncVarAttribute syncVar = field.GetCustomAttribute<SyncVarAttribute>();
							if (syncVar == null || syncVar.hook == null)
								continue;
							object value = field.GetValue(behaviour);
							object last;
							bool seen = syncVars.TryGetValue((behaviour, field), out last);
							syncVars[(behaviour, field)] = value;
							if (seen && !Equals(last, value))
								Engine.Call(behaviour, syncVar.hook, value);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The host serves its own local connection and listens for remote clients; a client connects
	/// to networkAddress:networkPort.
	/// </summary>
	public partial class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public NetworkClient client;
		public bool isNetworkActive;

		public virtual NetworkClient StartHost()
		{
			singleton = this;
			NetworkServer.active = true;
			isNetworkActive = true;
			Listen();
			client = new NetworkClient { connection = new NetworkConnection { connectionId = 0, address = "localhost" }, isConnected = true };
			OnStartHost();
			OnStartClient(client);
			OnClientConnect(client.connection);
			OnServerConnect(client.connection);
			return client;
		}

		public virtual NetworkClient StartClient()
		{
			singleton = this;
			isNetworkActive = true;
			client = new NetworkClient { connection = new NetworkConnection { connectionId = 1, address = networkAddress } };
			OnStartClient(client);
			Connect(client.connection);
			return client;
		}

		public virtual void StopHost()
		{
			OnStopHost();
			StopListening();
			NetworkServer.active = false;
			StopClient();
		}

		public virtual void StopClient()
		{
			OnStopClient();
			if (client != null)
				client.connection.Close();
			isNetworkActive = false;
			client = null;
		}

		/// <summary>
		/// A remote client has gone, and its objects go with it.
		/// </summary>
		internal virtual void OnServerDisconnect(NetworkConnection conn)
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				NetworkBehaviour behaviour = go.GetComponent<NetworkBehaviour>();
				if (behaviour != null && behaviour.connectionToClient == conn)
					Destroy(go);
			}
		}

		internal virtual void OnServerMessage(NetworkConnection conn, string message) { }
		internal virtual void OnClientMessage(string message) { }

		/// <summary>
		/// The connection to the host is closed or could not be made; the objects it brought go.
		/// </summary>
		internal virtual void OnClientLost() { }

		public virtual void OnStartHost() { }
		public virtual void OnStopHost() { }
		public virtual void OnStartClient(NetworkClient lobbyClient) { }
		public virtual void OnStopClient() { }
		public virtual void OnClientConnect(NetworkConnection conn) { }
		public virtual void OnClientDisconnect(NetworkConnection conn) { }
		public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
		public virtual void OnServerConnect(NetworkConnection conn) { }
	}

	public class NetworkLobbyPlayer : NetworkBehaviour
	{
		public bool readyToBegin;
		public byte slot;

		public virtual void OnClientEnterLobby() { }
		public virtual void OnClientExitLobby() { }
		public virtual void OnClientReady(bool readyState) { }

		public void SendReadyToBeginMessage() { SetReady(true); }
		public void SendNotReadyToBeginMessage() { SetReady(false); }

		internal void SetReady(bool ready)
		{
			readyToBegin = ready;
			OnClientReady(ready);
			NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
			if (lobby != null)
				lobby.ReadyChanged(this);
		}
	}

	/// <summary>
	/// Gives each connection a lobby player, and tells each remote client about every one; once
	/// every one is ready and there are at least minPlayers, OnLobbyServerPlayersReady changes to
	/// playScene in the host and its clients, where each process makes a game player for every
	/// lobby player (the local one is its own; the others stand still, as nothing is replicated). The host sends "player ID SLOT READY YOURS", "ready ID READY",
	/// "leave ID" and "scene NAME"; a client sends "ready READY".
	/// </summary>
	public partial class NetworkLobbyManager : NetworkManager
	{
		public string lobbyScene;
		public string playScene;
		public int minPlayers = 1;
		public int maxPlayers = 4;
		public NetworkLobbyPlayer lobbyPlayerPrefab;
		public GameObject gamePlayerPrefab;
		public List<NetworkLobbyPlayer> lobbySlots = new List<NetworkLobbyPlayer>();
		string loadingScene;

		public override void OnStartHost() { OnLobbyStartHost(); }
		public override void OnStopHost() { OnLobbyStopHost(); }
		public override void OnStartClient(NetworkClient lobbyClient) { OnLobbyStartClient(lobbyClient); }

		public override void OnStopClient()
		{
			OnLobbyStopClient();
			OnClientLost();
		}

		internal override void OnClientLost()
		{
			foreach (NetworkLobbyPlayer player in lobbySlots.ToArray())
			{
				if (player)
				{
					player.OnClientExitLobby();
					Destroy(player.gameObject);
				}
			}
			lobbySlots.Clear();
		}

		public override void OnClientConnect(NetworkConnection conn) { OnLobbyClientConnect(conn); }

		/// <summary>
		/// A remote client is turned away from a full lobby or a match under way.
		/// </summary>
		public override void OnServerConnect(NetworkConnection conn)
		{
			bool remote = connections.Contains(conn);
			if (remote && (lobbySlots.Count >= maxPlayers || SceneManager.GetActiveScene().name != lobbyScene))
			{
				connections.Remove(conn);
				conn.Close();
				return;
			}
			if (remote)
			{
				foreach (NetworkLobbyPlayer player in lobbySlots)
					conn.Send(Describe(player, conn));
			}
			NetworkLobbyPlayer added = AddLobbyPlayer(conn, !remote, lobbySlots.Count, false, 0);
			foreach (NetworkConnection other in connections)
				other.Send(Describe(added, other));
		}

		static string Describe(NetworkLobbyPlayer player, NetworkConnection to)
		{
			return "player " + player.netId + " " + player.slot + " " + (player.readyToBegin ? 1 : 0) + " " + (player.connectionToClient == to ? 1 : 0);
		}

		NetworkLobbyPlayer AddLobbyPlayer(NetworkConnection conn, bool local, int slot, bool ready, uint id)
		{
			GameObject go = NetworkServer.active ? OnLobbyServerCreateLobbyPlayer(conn, 0) : null;
			if (go == null)
				go = Instantiate(lobbyPlayerPrefab.gameObject);
			NetworkLobbyPlayer player = go.GetComponent<NetworkLobbyPlayer>();
			player.slot = (byte)slot;
			player.readyToBegin = ready;
			lobbySlots.Add(player);
			DontDestroyOnLoad(go);
			NetworkServer.Spawn(go, conn, local, id);
			player.OnClientEnterLobby();
			return player;
		}

		void RemoveLobbyPlayer(NetworkLobbyPlayer player)
		{
			lobbySlots.Remove(player);
			player.OnClientExitLobby();
			Destroy(player.gameObject);
		}

		internal override void OnServerDisconnect(NetworkConnection conn)
		{
			foreach (NetworkLobbyPlayer player in lobbySlots.Where(p => p.connectionToClient == conn).ToArray())
			{
				RemoveLobbyPlayer(player);
				foreach (NetworkConnection other in connections)
					other.Send("leave " + player.netId);
			}
			base.OnServerDisconnect(conn);
		}

		internal override void OnServerMessage(NetworkConnection conn, string message)
		{
			NetworkLobbyPlayer player = lobbySlots.FirstOrDefault(p => p.connectionToClient == conn);
			if (player != null && message.StartsWith("ready "))
				player.SetReady(message == "ready 1");
		}

		internal override void OnClientMessage(string message)
		{
			string[] words = message.Split(' ');
			NetworkLobbyPlayer player = lobbySlots.FirstOrDefault(p => p.netId.ToString() == words[1]);
			switch (words[0])
			{
				case "player":
					AddLobbyPlayer(client.connection, words[4] == "1", int.Parse(words[2]), words[3] == "1", uint.Parse(words[1]));
					break;
				case "ready":
					player.readyToBegin = words[2] == "1";
					player.OnClientReady(player.readyToBegin);
					break;
				case "leave":
					RemoveLobbyPlayer(player);
					break;
				case "scene":
					ChangeScene(words[1]);
					break;
			}
		}

		/// <summary>
		/// The host tells its clients of each change; a client tells the host of its own player's.
		/// </summary>
		internal void ReadyChanged(NetworkLobbyPlayer player)
		{
			if (NetworkServer.active)
			{
				foreach (NetworkConnection conn in connections)
					conn.Send("ready " + player.netId + " " + (player.readyToBegin ? 1 : 0));
				CheckReadyToBegin();
			}
			else if (player.isLocalPlayer && client != null)
			{
				client.connection.Send("ready " + (player.readyToBegin ? 1 : 0));
			}
		}

		public void CheckReadyToBegin()
		{
			if (lobbySlots.Count >= minPlayers && lobbySlots.All(player => player.readyToBegin))
				OnLobbyServerPlayersReady();
		}

		public virtual void ServerChangeScene(string newSceneName)
		{
			foreach (NetworkConnection conn in connections)
				conn.Send("scene " + newSceneName);
			ChangeScene(newSceneName);
		}

		void ChangeScene(string sceneName)
		{
			loadingScene = sceneName;
			SceneManager.SceneLoaded -= SceneChanged;
			SceneManager.SceneLoaded += SceneChanged;
			SceneManager.LoadScene(sceneName);
		}

		void SceneChanged(string sceneName)
		{
			if (sceneName != loadingScene)
				return;
			loadingScene = null;
			if (sceneName == playScene && isNetworkActive)
			{
				NetworkStartPosition[] starts = Engine.Objects.Select(go => go.GetComponent<NetworkStartPosition>()).Where(start => start != null).ToArray();
				foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots.ToArray())
				{
					NetworkConnection conn = lobbyPlayer.connectionToClient;
					bool local = lobbyPlayer.isLocalPlayer;
					GameObject gamePlayer = NetworkServer.active ? OnLobbyServerCreateGamePlayer(conn, 0) : null;
					if (gamePlayer == null)
					{
						gamePlayer = Instantiate(gamePlayerPrefab);
						if (starts.Length > 0)
						{
							Transform start = starts[lobbyPlayer.slot % starts.Length].transform;
							gamePlayer.transform.position = start.position;
							gamePlayer.transform.rotation = start.rotation;
						}
					}
					if (NetworkServer.active)
						OnLobbyServerSceneLoadedForPlayer(lobbyPlayer.gameObject, gamePlayer);
					NetworkServer.Spawn(gamePlayer, conn, local);
				}
				NetworkServer.SpawnSceneObjects();
			}
			OnLobbyClientSceneChanged(client != null ? client.connection : null);
		}

		public virtual void OnLobbyStartHost() { }
		public virtual void OnLobbyStopHost() { }
		public virtual void OnLobbyStartClient(NetworkClient lobbyClient) { }
		public virtual void OnLobbyStopClient() { }
		public virtual void OnLobbyClientConnect(NetworkConnection conn) { }
		public virtual void OnLobbyClientSceneChanged(NetworkConnection conn) { }
		public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) { return null; }
		public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) { return null; }
		public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) { return true; }
		public virtual void OnLobbyServerPlayersReady() { ServerChangeScene(playScene); }
	}
}
