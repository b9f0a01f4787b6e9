// Stand-in for UNET's transport between processes: the host listens on networkAddress:networkPort
// (settings UNET_ADDRESS and UNET_PORT, 127.0.0.1:7777 by default) and each remote client is one
// TCP connection carrying text lines. Sockets are read and written on background threads; what
// arrives is handled on the main thread in the manager's Update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
	public partial class NetworkConnection
	{
		internal TcpClient socket;
		BlockingCollection<string> outbox = new BlockingCollection<string>();

		internal void Send(string message)
		{
			if (!outbox.IsAddingCompleted)
				outbox.Add(message);
		}

		/// <summary>
		/// Lets the writer send what is queued, then close the socket; a client still connecting
		/// stops at once.
		/// </summary>
		internal void Close()
		{
			outbox.CompleteAdding();
			if (socket != null && !socket.Connected)
				socket.Close();
		}

		/// <summary>
		/// Reads lines on one background thread, handing each one and then null for the end to
		/// received; writes the queued lines on this thread until Close.
		/// </summary>
		internal void Run(Action<string> received)
		{
			StreamReader reader = new StreamReader(socket.GetStream());
			NetworkManager.Background(() =>
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null)
						received(line);
				}
				catch (IOException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
				received(null);
			});
			try
			{
				StreamWriter writer = new StreamWriter(socket.GetStream()) { AutoFlush = true };
				foreach (string message in outbox.GetConsumingEnumerable())
					writer.WriteLine(message);
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			socket.Close();
		}
	}

	public partial class NetworkManager
	{
		public string networkAddress = Environment.GetEnvironmentVariable("UNET_ADDRESS") ?? "127.0.0.1";
		public int networkPort = int.Parse(Environment.GetEnvironmentVariable("UNET_PORT") ?? "7777");

		TcpListener listener;
		int nextConnectionId = 1;
		internal List<NetworkConnection> connections = new List<NetworkConnection>();
		ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();

		internal static void Background(ThreadStart work)
		{
			new Thread(work) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Accepts remote clients until StopListening; one that cannot listen logs it and hosts
		/// for itself alone.
		/// </summary>
		void Listen()
		{
			TcpListener listening = new TcpListener(IPAddress.Parse(networkAddress), networkPort);
			try
			{
				listening.Start();
			}
			catch (SocketException e)
			{
				Debug.LogError("NetworkManager could not listen on port " + networkPort + ": " + e.Message);
				return;
			}
			listener = listening;
			Background(() =>
			{
				try
				{
					while (true)
					{
						TcpClient socket = listening.AcceptTcpClient();
						inbox.Enqueue(() => Accepted(listening, socket));
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			});
		}

		void Accepted(TcpListener listening, TcpClient socket)
		{
			if (listening != listener)
			{
				socket.Close();
				return;
			}
			NetworkConnection conn = new NetworkConnection { connectionId = nextConnectionId++, address = ((IPEndPoint)socket.Client.RemoteEndPoint).Address.ToString(), socket = socket };
			connections.Add(conn);
			Background(() => conn.Run(line => inbox.Enqueue(() => ServerReceived(conn, line))));
			OnServerConnect(conn);
		}

		void StopListening()
		{
			if (listener != null)
				listener.Stop();
			listener = null;
			foreach (NetworkConnection conn in connections)
				conn.Close();
			connections.Clear();
		}

		void ServerReceived(NetworkConnection conn, string message)
		{
			if (!connections.Contains(conn))
				return;
			if (message != null)
			{
				OnServerMessage(conn, message);
				return;
			}
			connections.Remove(conn);
			conn.Close();
			OnServerDisconnect(conn);
		}

		/// <summary>
		/// Connects on a background thread; the result comes back as OnClientConnect or as
		/// OnClientError.
		/// </summary>
		void Connect(NetworkConnection conn)
		{
			string address = networkAddress;
			int port = networkPort;
			conn.socket = new TcpClient();
			Background(() =>
			{
				try
				{
					conn.socket.Connect(address, port);
				}
				catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
				{
					inbox.Enqueue(() => ClientReceived(conn, null));
					return;
				}
				inbox.Enqueue(() => Connected(conn));
				conn.Run(line => inbox.Enqueue(() => ClientReceived(conn, line)));
			});
		}

		void Connected(NetworkConnection conn)
		{
			if (client == null || client.connection != conn)
				return;
			client.isConnected = true;
			OnClientConnect(conn);
		}

		void ClientReceived(NetworkConnection conn, string message)
		{
			if (client == null || client.connection != conn)
				return;
			if (message != null)
			{
				OnClientMessage(message);
				return;
			}
			conn.Close();
			bool wasConnected = client.isConnected;
			client.isConnected = false;
			OnClientLost();
			if (wasConnected)
				OnClientDisconnect(conn);
			else
				OnClientError(conn, 6);
		}

		void Update()
		{
			Action received;
			while (inbox.TryDequeue(out received))
				received();
		}

		/// <summary>
		/// Lets go of the sockets when the manager goes, as at the end of the program.
		/// </summary>
		void OnDestroy()
		{
			StopListening();
			if (client != null)
				client.connection.Close();
			NetworkServer.active = false;
		}
	}
}
