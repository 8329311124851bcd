// Stand-in for the Unity 4 engine (UnityEngine): legacy networking (Network, NetworkView, [RPC],
// BitStream, NetworkPlayer), a small transport over TCP on this machine so that running copies of
// the game play together as devices on a LAN do. Sockets are read on background threads; what
// arrives is delivered on the main thread at the start of each frame. Views in two copies match by
// their GameObject's hierarchy path and their order among views of that path. Scene views are
// owned by the server, which streams their OnSerializeNetworkView state and relays the clients' calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's, this transport has no NetworkViewID, NAT punch-through or encryption, and
	/// OnSerializeNetworkView goes to every script on a view's object rather than only to the
	/// component the view observes.
	/// </summary>
	public enum RPCMode
	{
		Server = 0,
		Others = 1,
		All = 2,
		OthersBuffered = 5,
		AllBuffered = 6
	}

	public enum NetworkPeerType
	{
		Disconnected = 0,
		Server = 1,
		Client = 2,
		Connecting = 3
	}

	public enum NetworkDisconnection
	{
		Disconnected = 19,
		LostConnection = 20
	}

	public enum NetworkConnectionError
	{
		CreateSocketOrThreadFailure = -2,
		NoError = 0,
		ConnectionFailed = 15,
		AlreadyConnectedToServer = 16,
		TooManyConnectedPlayers = 18
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}

	/// <summary>
	/// Has no ToString of its own, so printing one gives the type name, where Unity's gives the
	/// player's index.
	/// </summary>
	public struct NetworkPlayer
	{
		internal int index;
		internal string address;

		internal NetworkPlayer(int index, string address)
		{
			this.index = index;
			this.address = address;
		}

		public string ipAddress
		{
			get { return address; }
		}
	}

	public struct NetworkMessageInfo
	{
		internal NetworkMessageInfo(NetworkPlayer sender, NetworkView view)
		{
			this.sender = sender;
			networkView = view;
		}

		/// <summary>
		/// Carries no timestamp, which Unity's NetworkMessageInfo also gives.
		/// </summary>
		public NetworkPlayer sender { get; private set; }
		public NetworkView networkView { get; private set; }
	}

	/// <summary>
	/// Reads and writes only int and float, where Unity's BitStream also serializes bool, char,
	/// short, Vector3, Quaternion and view ids.
	/// </summary>
	public sealed class BitStream
	{
		internal readonly MemoryStream data;
		readonly BinaryWriter writer;
		readonly BinaryReader reader;

		internal BitStream(byte[] received)
		{
			data = received == null ? new MemoryStream() : new MemoryStream(received);
			if (received == null)
				writer = new BinaryWriter(data);
			else
				reader = new BinaryReader(data);
		}

		public bool isWriting
		{
			get { return writer != null; }
		}

		public void Serialize(ref int value)
		{
			if (writer != null)
				writer.Write(value);
			else
				value = reader.ReadInt32();
		}

		public void Serialize(ref float value)
		{
			if (writer != null)
				writer.Write(value);
			else
				value = reader.ReadSingle();
		}
	}

	public sealed class NetworkView : Behaviour
	{
		public int group;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.Send(this, name, (int)mode, -1, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Network.Send(this, name, -1, target.index, args);
		}
	}

	public sealed class Network
	{
		// Frames: a length, then one of these kinds and its fields.
		const byte Welcome = 0, Full = 1, Bye = 2, Call = 3, State = 4;
		// The state of views is streamed every this many frames (10 times a second).
		const int StreamEvery = 5;

		static ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static readonly List<Link> links = new List<Link>();
		static readonly List<KeyValuePair<int, byte[]>> buffered = new List<KeyValuePair<int, byte[]>>();
		static readonly HashSet<int> mutedGroups = new HashSet<int>();
		static readonly HashSet<string> deafTo = new HashSet<string>();
		static TcpListener listener;
		static NetworkPeerType type;
		static int me = -1, nextId, maxConnections, frames;
		static bool leaving;
		static string ownAddress;

		static Network()
		{
			Engine.ResetHooks += Clear;
			Engine.FrameHooks += Pump;
		}

		public static bool isServer
		{
			get { return type == NetworkPeerType.Server; }
		}

		public static bool isClient
		{
			get { return type == NetworkPeerType.Client; }
		}

		public static NetworkPeerType peerType
		{
			get { return type; }
		}

		// This machine as the other copies see it: its LAN address (the loopback without one).
		public static NetworkPlayer player
		{
			get { return new NetworkPlayer(me, ownAddress ?? (ownAddress = OwnAddress())); }
		}

		static string OwnAddress()
		{
			foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
				foreach (UnicastIPAddressInformation a in n.GetIPProperties().UnicastAddresses)
					if (n.OperationalStatus == OperationalStatus.Up && a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))
						return a.Address.ToString();
			return "127.0.0.1";
		}

		public static NetworkPlayer[] connections
		{
			get { return type == NetworkPeerType.Connecting ? new NetworkPlayer[0] : links.ConvertAll(l => l.player).ToArray(); }
		}

		public static void InitializeSecurity()
		{
			// Unity would encrypt the connections from here on; the stand-in's messages travel plain.
		}

		/// <summary>
		/// useNat is ignored, where Unity turns on NAT punch-through with it.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (type != NetworkPeerType.Disconnected)
				return NetworkConnectionError.AlreadyConnectedToServer;
			try
			{
				listener = new TcpListener(IPAddress.Any, listenPort);
				listener.Start();
			}
			catch (SocketException)
			{
				Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
				Clear();
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			type = NetworkPeerType.Server;
			me = 0;
			nextId = 1;
			maxConnections = connections;
			TcpListener l = listener;
			ConcurrentQueue<Action> q = inbox;
			Background(() =>
			{
				while (true)
				{
					TcpClient c = l.AcceptTcpClient();
					q.Enqueue(() => Accepted(c));
				}
			}, null);
			q.Enqueue(() => Engine.Broadcast("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		// Connects in the background: OnConnectedToServer, or OnFailedToConnect when the server
		// refuses, does not answer within 5 seconds or is full.
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			if (type != NetworkPeerType.Disconnected)
				return NetworkConnectionError.AlreadyConnectedToServer;
			type = NetworkPeerType.Connecting;
			TcpClient tcp = new TcpClient();
			ConcurrentQueue<Action> q = inbox;
			Background(() =>
			{
				bool ok = false;
				try
				{
					ok = tcp.ConnectAsync(IP, remotePort).Wait(5000);
				}
				catch (Exception)
				{
				}
				q.Enqueue(() =>
				{
					if (!ok)
					{
						tcp.Close();
						Fail(NetworkConnectionError.ConnectionFailed);
						return;
					}
					Link server = new Link(tcp, 0);
					links.Add(server);
					server.Listen(q);
				});
			}, null);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			if (type == NetworkPeerType.Disconnected || leaving)
				return;
			foreach (Link l in links)
				l.Send(new byte[] { Bye });
			Leave(NetworkDisconnection.Disconnected);
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Link link = links.Find(l => l.player.index == target.index);
			if (link == null)
				return;
			if (sendDisconnectionNotification)
				link.Send(new byte[] { Bye });
			Lost(link, NetworkDisconnection.Disconnected);
		}

		// Forgets the buffered calls that this player sent.
		public static void RemoveRPCs(NetworkPlayer playerID)
		{
			buffered.RemoveAll(b => b.Key == playerID.index);
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			// Only objects made by Network.Instantiate belong to a player, and the game makes none:
			// every view here is a scene view, owned by the server.
		}

		public static void SetSendingEnabled(int group, bool enabled)
		{
			if (enabled)
				mutedGroups.Remove(group);
			else
				mutedGroups.Add(group);
		}

		public static void SetReceivingEnabled(NetworkPlayer player, int group, bool enabled)
		{
			if (enabled)
				deafTo.Remove(player.index + "/" + group);
			else
				deafTo.Add(player.index + "/" + group);
		}

		static void Background(Action work, Action after)
		{
			Thread t = new Thread(() =>
			{
				try
				{
					work();
				}
				catch (Exception)
				{
				}
				if (after != null)
					after();
			});
			t.IsBackground = true;
			t.Start();
		}

		static void Pump()
		{
			ConcurrentQueue<Action> q = inbox;
			Action a;
			while (q == inbox && q.TryDequeue(out a))
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Engine.ReportException(e);
				}
			}
			// State goes out every fifth pump, so its rate follows the frame rate rather than a
			// send rate such as Unity's Network.sendRate.
			if (type == NetworkPeerType.Server && links.Count > 0 && ++frames % StreamEvery == 0)
				Stream();
		}

		// A fresh start: every socket closed, nothing pending.
		static void Clear()
		{
			foreach (Link l in links)
				l.tcp.Close();
			links.Clear();
			if (listener != null)
				listener.Stop();
			listener = null;
			inbox = new ConcurrentQueue<Action>();
			buffered.Clear();
			mutedGroups.Clear();
			deafTo.Clear();
			type = NetworkPeerType.Disconnected;
			me = -1;
			frames = 0;
		}

		static void Fail(NetworkConnectionError error)
		{
			Clear();
			Engine.Broadcast("OnFailedToConnect", error);
		}

		static void Leave(NetworkDisconnection how)
		{
			leaving = true;
			foreach (Link l in links)
				l.tcp.Close();
			links.Clear();
			try
			{
				if (type != NetworkPeerType.Connecting)
					Engine.Broadcast("OnDisconnectedFromServer", how);
			}
			finally
			{
				leaving = false;
				Clear();
			}
		}

		static void Accepted(TcpClient c)
		{
			if (links.Count >= maxConnections)
			{
				new Link(c, -1).Send(new byte[] { Full });
				c.Close();
				return;
			}
			Link link = new Link(c, nextId++);
			links.Add(link);
			link.Send(Frame(w =>
			{
				w.Write(Welcome);
				w.Write(link.player.index);
			}));
			foreach (KeyValuePair<int, byte[]> b in buffered)
				link.Send(b.Value);
			link.Listen(inbox);
			Engine.Broadcast("OnPlayerConnected", link.player);
		}

		static void Lost(Link link, NetworkDisconnection how)
		{
			if (!links.Contains(link))
				return;
			if (type == NetworkPeerType.Connecting)
				Fail(NetworkConnectionError.ConnectionFailed);
			else if (type == NetworkPeerType.Client)
				Leave(how);
			else
			{
				// As in Unity, the leaving player is still among the connections while its message runs.
				link.tcp.Close();
				Engine.Broadcast("OnPlayerDisconnected", link.player);
				links.Remove(link);
			}
		}

		static void Receive(Link from, byte[] frame)
		{
			if (!links.Contains(from))
				return;
			BinaryReader r = new BinaryReader(new MemoryStream(frame));
			switch (r.ReadByte())
			{
				case Welcome:
					me = r.ReadInt32();
					type = NetworkPeerType.Client;
					Engine.Broadcast("OnConnectedToServer", null);
					break;
				case Full:
					Fail(NetworkConnectionError.TooManyConnectedPlayers);
					break;
				case Bye:
					Lost(from, NetworkDisconnection.Disconnected);
					break;
				case Call:
					int sender = r.ReadInt32(), mode = r.ReadInt32(), target = r.ReadInt32(), group = r.ReadInt32();
					string key = r.ReadString(), name = r.ReadString();
					object[] args = new object[r.ReadInt32()];
					for (int i = 0; i < args.Length; i++)
						args[i] = ReadArg(r);
					if (deafTo.Contains(sender + "/" + group))
						return;
					Relay(sender, mode, target, frame, from);
					if (target < 0 || target == me)
						Invoke(FindView(key), key, name, args, PlayerOf(sender));
					break;
				case State:
					int owner = r.ReadInt32(), stateGroup = r.ReadInt32();
					NetworkView view = FindView(r.ReadString());
					if (view != null && !deafTo.Contains(owner + "/" + stateGroup))
						Serialize(view, new BitStream(r.ReadBytes(frame.Length)), PlayerOf(owner));
					break;
			}
		}

		internal static void Send(NetworkView view, string name, int mode, int target, object[] args)
		{
			if (type != NetworkPeerType.Server && type != NetworkPeerType.Client)
			{
				Debug.LogError("Can't send RPC function since no connection was started.");
				return;
			}
			string key = Key(view);
			byte[] frame;
			try
			{
				frame = Frame(w =>
				{
					w.Write(Call);
					w.Write(me);
					w.Write(mode);
					w.Write(target);
					w.Write(view.group);
					w.Write(key);
					w.Write(name);
					w.Write(args.Length);
					foreach (object a in args)
						WriteArg(w, a);
				});
			}
			catch (ArgumentException e)
			{
				Debug.LogError(e.Message);
				return;
			}
			if (target != me && !mutedGroups.Contains(view.group))
				Relay(me, mode, target, frame, null);
			if (target < 0 ? mode == (int)RPCMode.All || mode == (int)RPCMode.AllBuffered || (mode == (int)RPCMode.Server && isServer) : target == me)
				Invoke(view, key, name, args, player);
		}

		// A client sends its own calls to the server; the server keeps the buffered ones for
		// copies that join later and passes each call on to the clients it is meant for.
		static void Relay(int sender, int mode, int target, byte[] frame, Link from)
		{
			if (type == NetworkPeerType.Client)
			{
				if (from == null)
					links[0].Send(frame);
				return;
			}
			if (mode == (int)RPCMode.OthersBuffered || mode == (int)RPCMode.AllBuffered)
				buffered.Add(new KeyValuePair<int, byte[]>(sender, frame));
			foreach (Link l in links.ToArray())
				if (l != from && (target < 0 ? mode != (int)RPCMode.Server : l.player.index == target))
					l.Send(frame);
		}

		// Calls the [RPC] method of that name on the scripts of the view's GameObject; a trailing
		// NetworkMessageInfo parameter gets the sender and the view.
		static void Invoke(NetworkView view, string key, string name, object[] args, NetworkPlayer sender)
		{
			if (view == null)
			{
				Debug.LogWarning("Can't invoke RPC function '" + name + "' because the networkView '" + key + "' doesn't exist");
				return;
			}
			object[] withInfo = new object[args.Length + 1];
			args.CopyTo(withInfo, 0);
			withInfo[args.Length] = new NetworkMessageInfo(sender, view);
			bool found = false;
			foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
				if (Engine.Messages.Find(mb.GetType(), name).Exists(m => m.IsDefined(typeof(RPC), true)))
				{
					found = true;
					if (!Engine.Messages.Send(mb, name, withInfo) && !Engine.Messages.Send(mb, name, args))
						Debug.LogError("Sending RPC '" + name + "' failed because the number or type of parameters doesn't match the RPC declaration");
				}
			if (!found)
				Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + view.name + "'");
		}

		// The server sends the state of its views that have OnSerializeNetworkView to every client.
		static void Stream()
		{
			foreach (NetworkView view in Views())
			{
				// Every enabled view on an active object streams whatever its synchronization
				// setting, where Unity streams only views whose state synchronization is on.
				if (!view.enabled || !view.gameObject.activeInHierarchy || mutedGroups.Contains(view.group))
					continue;
				BitStream stream = new BitStream(null);
				Serialize(view, stream, player);
				if (stream.data.Length == 0)
					continue;
				byte[] frame = Frame(w =>
				{
					w.Write(State);
					w.Write(me);
					w.Write(view.group);
					w.Write(Key(view));
					w.Write(stream.data.ToArray());
				});
				foreach (Link l in links)
					l.Send(frame);
			}
		}

		static void Serialize(NetworkView view, BitStream stream, NetworkPlayer sender)
		{
			foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
				Engine.Messages.Send(mb, "OnSerializeNetworkView", stream, new NetworkMessageInfo(sender, view));
		}

		static NetworkPlayer PlayerOf(int index)
		{
			Link link = links.Find(l => l.player.index == index);
			return link != null ? link.player : new NetworkPlayer(index, string.Empty);
		}

		static IEnumerable<NetworkView> Views()
		{
			foreach (GameObject go in Engine.LiveObjects())
				foreach (NetworkView v in go.GetComponents<NetworkView>())
					yield return v;
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		// The same in every copy: the hierarchy path, and the order among views of that path.
		static string Key(NetworkView view)
		{
			string path = PathOf(view.transform);
			int index = 0;
			foreach (NetworkView v in Views())
			{
				if (v == view)
					break;
				if (PathOf(v.transform) == path)
					index++;
			}
			return path + "#" + index;
		}

		static NetworkView FindView(string key)
		{
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (NetworkView v in Views())
			{
				string path = PathOf(v.transform);
				int index;
				seen.TryGetValue(path, out index);
				seen[path] = index + 1;
				if (path + "#" + index == key)
					return v;
			}
			return null;
		}

		static byte[] Frame(Action<BinaryWriter> write)
		{
			MemoryStream m = new MemoryStream();
			write(new BinaryWriter(m));
			return m.ToArray();
		}

		/// <summary>
		/// Quaternion, NetworkPlayer and NetworkViewID arguments, which Unity's RPCs carry, throw
		/// here, and Send then logs the message and sends nothing.
		/// </summary>
		static void WriteArg(BinaryWriter w, object a)
		{
			if (a is int)
			{
				w.Write('i');
				w.Write((int)a);
			}
			else if (a is float)
			{
				w.Write('f');
				w.Write((float)a);
			}
			else if (a is bool)
			{
				w.Write('b');
				w.Write((bool)a);
			}
			else if (a is string)
			{
				w.Write('s');
				w.Write((string)a);
			}
			else if (a is byte[])
			{
				w.Write('y');
				w.Write(((byte[])a).Length);
				w.Write((byte[])a);
			}
			else if (a is Vector3)
			{
				Vector3 v = (Vector3)a;
				w.Write('v');
				w.Write(v.x);
				w.Write(v.y);
				w.Write(v.z);
			}
			else
				throw new ArgumentException("RPC argument of type " + (a == null ? "null" : a.GetType().Name) + " is not supported");
		}

		static object ReadArg(BinaryReader r)
		{
			switch (r.ReadChar())
			{
				case 'i':
					return r.ReadInt32();
				case 'f':
					return r.ReadSingle();
				case 'b':
					return r.ReadBoolean();
				case 's':
					return r.ReadString();
				case 'y':
					return r.ReadBytes(r.ReadInt32());
				default:
					return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			}
		}

		// One TCP connection to another copy. Frames go out from the main thread; a background
		// thread reads them and hands each to the main thread.
		sealed class Link
		{
			internal readonly TcpClient tcp;
			internal readonly NetworkPlayer player;

			internal Link(TcpClient tcp, int index)
			{
				this.tcp = tcp;
				tcp.NoDelay = true;
				player = new NetworkPlayer(index, ((IPEndPoint)tcp.Client.RemoteEndPoint).Address.MapToIPv4().ToString());
			}

			internal void Send(byte[] frame)
			{
				try
				{
					NetworkStream s = tcp.GetStream();
					s.Write(BitConverter.GetBytes(frame.Length), 0, 4);
					s.Write(frame, 0, frame.Length);
				}
				catch (Exception)
				{
					// A broken connection is noticed by its reader.
				}
			}

			internal void Listen(ConcurrentQueue<Action> q)
			{
				Background(() =>
				{
					BinaryReader r = new BinaryReader(tcp.GetStream());
					while (true)
					{
						int length = r.ReadInt32();
						byte[] frame = r.ReadBytes(length);
						if (frame.Length < length)
							return;
						q.Enqueue(() => Receive(this, frame));
					}
				}, () => q.Enqueue(() => Lost(this, NetworkDisconnection.LostConnection)));
			}
		}
	}
}
