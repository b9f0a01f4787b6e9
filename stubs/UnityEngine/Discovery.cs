// Stand-in for UNET's NetworkDiscovery: the server sends its broadcastData every broadcastInterval
// milliseconds as a UDP datagram to address:broadcastPort, and a client listening on that port
// hands each one to OnReceivedBroadcast on the main thread. The address and port are settings
// (UNET_DISCOVERY_ADDRESS, UNET_DISCOVERY_PORT), loopback by default.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine.Networking
{
	public class NetworkDiscovery : MonoBehaviour
	{
		public static string address = Environment.GetEnvironmentVariable("UNET_DISCOVERY_ADDRESS") ?? "127.0.0.1";
		public int broadcastPort = int.Parse(Environment.GetEnvironmentVariable("UNET_DISCOVERY_PORT") ?? "47777");
		public int broadcastInterval = 1000;
		public string broadcastData = "HELLO";
		public bool isServer;
		public bool isClient;
		public bool running;

		UdpClient socket;
		float nextBroadcastTime;
		ConcurrentQueue<(string, string)> received = new ConcurrentQueue<(string, string)>();

		public bool Initialize()
		{
			return true;
		}

		public bool StartAsServer()
		{
			socket = new UdpClient();
			isServer = running = true;
			nextBroadcastTime = 0f;
			return true;
		}

		public bool StartAsClient()
		{
			try
			{
				socket = new UdpClient();
				socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				socket.Client.Bind(new IPEndPoint(IPAddress.Parse(address), broadcastPort));
			}
			catch (SocketException e)
			{
				Debug.LogError("NetworkDiscovery could not listen: " + e.Message);
				return false;
			}
			isClient = running = true;
			Receive(socket);
			return true;
		}

		/// <summary>
		/// Receives on a background thread until the socket is closed.
		/// </summary>
		void Receive(UdpClient listening)
		{
			ConcurrentQueue<(string, string)> queue = received;
			NetworkManager.Background(() =>
			{
				try
				{
					IPEndPoint from = null;
					while (true)
					{
						byte[] data = listening.Receive(ref from);
						queue.Enqueue((from.Address.ToString(), Encoding.UTF8.GetString(data)));
					}
				}
				catch (ObjectDisposedException)
				{
				}
				catch (SocketException)
				{
				}
			});
		}

		public void StopBroadcast()
		{
			if (socket != null)
				socket.Close();
			socket = null;
			// What the stopped listener had received but not handed on is dropped.
			received = new ConcurrentQueue<(string, string)>();
			isServer = isClient = running = false;
		}

		void Update()
		{
			if (isServer && Time.unscaledTime >= nextBroadcastTime)
			{
				nextBroadcastTime = Time.unscaledTime + broadcastInterval / 1000f;
				byte[] data = Encoding.UTF8.GetBytes(broadcastData);
				socket.Send(data, data.Length, new IPEndPoint(IPAddress.Parse(address), broadcastPort));
			}
			(string, string) message;
			while (received.TryDequeue(out message))
				OnReceivedBroadcast(message.Item1, message.Item2);
		}

		void OnDestroy()
		{
			StopBroadcast();
		}

		public virtual void OnReceivedBroadcast(string fromAddress, string data)
		{
		}
	}
}
