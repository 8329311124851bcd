/*
 * Covers two network paths: LAN discovery between a searching and an announcing
 * LanBroadcastService in this process, and the peer message bridge carrying bytes to a second
 * process and back. Each test gets a free port by binding to port 0 and releasing it. It then runs
 * frames in real time through Until until the awaited value appears, so a lost message ends in a
 * failed assert after ten seconds rather than a hang.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class NetworkTests : World
	{
		class Recorder : MonoBehaviour
		{
			/// <summary>
			/// Stays null until a Pong arrives, which is what the bridge test polls for.
			/// </summary>
			internal byte[] received;

			void Pong(byte[] data)
			{
				received = data;
			}
		}

		// Waits for at most 10 seconds.
		static void Until(Func<bool> done)
		{
			// At 20 ms per frame this is at most 500 frames; the result is ignored because the
			// asserts that follow decide the test.
			Until(done, 10f);
		}

		[Fact]
		public void LanSearchFindsTheGameThatAnotherCopyAnnouncesOnThisMachine()
		{
			// Port 0 lets the system pick a free UDP port, and closing the probe releases it so
			// both services can bind it.
			UdpClient probe = new UdpClient(0);
			string port = ((IPEndPoint)probe.Client.LocalEndPoint).Port.ToString();
			probe.Close();
			LanBroadcastService searcher = Make<LanBroadcastService>("Searcher"), announcer = Make<LanBroadcastService>("Announcer");
			searcher.port = announcer.port = port;
			announcer.broadcastAddress = Scenes.LanBroadcast;
			announcer.strToSend = "Knight~3~8";
			string found = null;
			// The callback stores the result and the wait loop reads it, so both go through
			// Volatile.
			searcher.StartSearchBroadCasting((ip, message) => Volatile.Write(ref found, ip + " " + message));
			announcer.StartAnnounceBroadCasting();
			Until(() => Volatile.Read(ref found) != null);
			announcer.StopBroadCasting();
			searcher.StopBroadCasting();
			Assert.Equal("127.0.0.1 Knight~3~8", found);
			NoErrors();
		}

		[Fact]
		public void PeerBridgeCarriesBytesToTheGamePlayControllerOfTheOtherCopyAndBack()
		{
			// The same free-port trick as above, for TCP.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			TestGCWithRPC bridge = Make<TestGCWithRPC>("TestGCWithRPC");
			Recorder controller = Make<Recorder>("GamePlayController");
			Assert.Equal(NetworkConnectionError.NoError, Network.InitializeServer(1, port, false));
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "Peer.dll " + port);
			start.WorkingDirectory = AppContext.BaseDirectory;
			using (Process peer = Process.Start(start))
			{
				try
				{
					// The peer has joined once the server lists exactly one connection.
					Until(() => Network.connections.Length == 1);
					byte[] sent = { 1, 2, 250 };
					bridge.SendMessageToAllPeersWithBytes("Ping", sent);
					Until(() => controller.received != null);
					Assert.Equal(sent, controller.received);
				}
				finally
				{
					// Killing the peer in finally stops a failed assert from leaving the process
					// running.
					peer.Kill();
				}
			}
			NoErrors();
		}
	}
}
