// Stand-in for Unity's UNET high-level API: NetworkBehaviour, NetworkManager and
// NetworkLobbyManager in host mode inside one process. Commands and RPCs are plain calls, and a
// changed [SyncVar] field gets its hook called once a frame. Objects are not replicated.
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

	public class NetworkConnection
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

		internal static void Spawn(GameObject go, NetworkConnection owner, bool localPlayer)
		{
			uint id = nextId++;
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

	public partial class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public NetworkClient client;
		public bool isNetworkActive;

		public virtual NetworkClient StartHost()
		{
			singleton = this;
			NetworkServer.active = true;
			isNetworkActive = true;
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
			OnClientError(client.connection, 6);
			return client;
		}

		public virtual void StopHost()
		{
			OnStopHost();
			NetworkServer.active = false;
			StopClient();
		}

		public virtual void StopClient()
		{
			OnStopClient();
			isNetworkActive = false;
			client = null;
		}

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
			if (lobby != null && NetworkServer.active)
				lobby.CheckReadyToBegin();
		}
	}

	/// <summary>
	/// Gives each connection a lobby player; once every one is ready and there are at least
	/// minPlayers, OnLobbyServerPlayersReady changes to playScene, where each connection gets its
	/// game player.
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
		public override void OnServerConnect(NetworkConnection conn) { AddLobbyPlayer(conn, conn.connectionId == 0); }

		internal NetworkLobbyPlayer AddLobbyPlayer(NetworkConnection conn, bool local)
		{
			GameObject go = NetworkServer.active ? OnLobbyServerCreateLobbyPlayer(conn, 0) : null;
			if (go == null)
				go = Instantiate(lobbyPlayerPrefab.gameObject);
			NetworkLobbyPlayer player = go.GetComponent<NetworkLobbyPlayer>();
			player.slot = (byte)lobbySlots.Count;
			lobbySlots.Add(player);
			DontDestroyOnLoad(go);
			NetworkServer.Spawn(go, conn, local);
			player.OnClientEnterLobby();
			return player;
		}

		internal void RemoveLobbyPlayer(NetworkLobbyPlayer player)
		{
			lobbySlots.Remove(player);
			player.OnClientExitLobby();
			Destroy(player.gameObject);
		}

		public void CheckReadyToBegin()
		{
			if (lobbySlots.Count >= minPlayers && lobbySlots.All(player => player.readyToBegin))
				OnLobbyServerPlayersReady();
		}

		public virtual void ServerChangeScene(string newSceneName)
		{
			loadingScene = newSceneName;
			SceneManager.SceneLoaded -= SceneChanged;
			SceneManager.SceneLoaded += SceneChanged;
			SceneManager.LoadScene(newSceneName);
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
					GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, 0);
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
