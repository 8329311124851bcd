// The other copy of the game for the network tests: it joins the test's server on this machine at
// the port given, with the peer message bridge and an object named GamePlayController that answers
// each Ping with a Pong through the bridge, and ends when the server goes (or after 30 seconds).
using System.IO;
using System.Threading;
using UnityEngine;

public class Answer : MonoBehaviour
{
	void Ping(byte[] data)
	{
		TestGCWithRPC.Instance.SendMessageToAllPeersWithBytes("Pong", data);
	}

	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		Application.Quit();
	}
}

public static class Peer
{
	public static void Main(string[] args)
	{
		Engine.Reset();
		Engine.Out = TextWriter.Null;
		new GameObject("TestGCWithRPC").AddComponent<TestGCWithRPC>();
		new GameObject("GamePlayController").AddComponent<Answer>();
		Network.Connect("127.0.0.1", int.Parse(args[0]));
		for (int i = 0; i < 1500 && !Engine.QuitRequested; i++)
		{
			Engine.RunFrame();
			Thread.Sleep(20);
		}
	}
}
