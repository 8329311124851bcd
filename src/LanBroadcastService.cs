/*
 * Finds and announces game hosts on the local network over UDP broadcast. A host calls
 * StartAnnounceBroadCasting, after which a coroutine sends strToSend to the broadcast address and
 * port every 0.2 seconds. A searching peer calls StartSearchBroadCasting, whose chain of
 * asynchronous receives hands each sender's address and text to the supplied delegate. Both paths
 * first open a fresh UdpClient in StartBroadcastingSession. StopBroadCasting closes that client
 * and resets currentState, which the send loop and the receive callback both read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
 
public class LanBroadcastService : MonoBehaviour {

	private enum enuState { NotActive, Searching, Announcing }

	/// <summary>
	/// Checked by the send loop on the main thread and by the receive callback on a pool thread.
	/// </summary>
	private enuState currentState = enuState.NotActive;

	private UdpClient objUDPClient;
	private delJoinServer delWhenServerFound;

	string strMessage = string.Empty;
	public string port = "6767";
	public string broadcastAddress = IPAddress.Broadcast.ToString();
	public string strToSend = "nomessagehere";

	private float intervalMessageSending = 0.2f;
	private string thisMachineIP = "0.0.0.0";
    public delegate void delJoinServer(string strIP, string strMessage);
    public delegate void delStartServer();

	public string Message
	{
		get { return strMessage; }
	}

	void Awake()
	{
		thisMachineIP = Network.player.ipAddress;
	}
	
	/// <summary>
	/// Runs until stopped by name; it sends only while Announcing, and a failed send is logged and
	/// tried again on the next pass.
	/// </summary>
	IEnumerator SendMessagesCoroutine()
	{
		while(true)
		{
			if (currentState == enuState.Announcing)
			{
		        try
		        {
		            // Encoding.Unicode is UTF-16, so receivers must decode with the same encoding,
		            // as EndAsyncReceive does.
		            byte[] objByteMessageToSend = Encoding.Unicode.GetBytes(strToSend);
		            objUDPClient.Send(objByteMessageToSend, objByteMessageToSend.Length, new IPEndPoint(IPAddress.Parse(broadcastAddress), Convert.ToInt32(port)));
		        }
		        catch (Exception e)
		        {
		            DebugMuffin.LogWarning("Send exception : " + e.Message);
		        }
			}
			
			yield return new WaitForSeconds(intervalMessageSending);
		}
	}
	
	/// <summary>
	/// Passes the client as the async state so the callback can tell whether it still belongs to
	/// the current session.
	/// </summary>
	void BeginAsyncReceive()
	{
        objUDPClient.BeginReceive(new AsyncCallback(EndAsyncReceive), objUDPClient);
	}

	void EndAsyncReceive(IAsyncResult objResult)
	{
		// Runs on a pool thread: stopping the search closes the client under it, and an exception
		// escaping here would end the program. A client that a stop or a new session replaced ends
		// its own loop here.
		UdpClient objClient = (UdpClient)objResult.AsyncState;
		try
		{
        if (objClient == objUDPClient)
        {
            IPEndPoint objIPEndPoint = new IPEndPoint(IPAddress.Any, 0);
            byte[] byteResult = objClient.EndReceive(objResult, ref objIPEndPoint);
            // Empty datagrams and this machine's own broadcasts, matched by address string against
            // thisMachineIP, are dropped.
            if (byteResult.Length > 0 && !objIPEndPoint.Address.ToString().Equals(thisMachineIP))
            {
                string strResult = Encoding.Unicode.GetString(byteResult);
                DebugMuffin.Log("found server with message = " + strResult);
                // Runs on the pool thread, so the delegate is not called on Unity's main thread.
                delWhenServerFound(objIPEndPoint.Address.ToString(), strResult);
            }
        }

		// Re-arms the receive, keeping one pending receive at a time while searching.
		if (currentState == enuState.Searching && objClient == objUDPClient)
			BeginAsyncReceive();
		}
		catch (Exception e)
		{
			DebugMuffin.LogWarning("Receive exception : " + e.Message);
		}
	}

	void StartAnnouncing()
	{
		currentState = enuState.Announcing;
		// Started by name so StopAnnouncing can stop it with StopCoroutine by the same name.
		StartCoroutine("SendMessagesCoroutine");
		strMessage = "Announcing we are a server, on port: " + port;
	}

	void StopAnnouncing()
	{
		StopCoroutine("SendMessagesCoroutine");
		currentState = enuState.NotActive;
		strMessage = "Announcements stopped.";
	}

	void StartSearching()
	{
		BeginAsyncReceive();
		currentState = enuState.Searching;
		strMessage = "Searching for other players, on port: " + port;
	}

	void StopSearching()
	{
		currentState = enuState.NotActive;
		strMessage = "Search stopped.";
	}
	
	public void StartSearchBroadCasting(delJoinServer connectToServer)
	{
	    // The delegate is stored before the first receive is issued, so any callback finds it set.
	    delWhenServerFound = connectToServer;
        StartBroadcastingSession();
	    StartSearching();
	}
	
	public void StartAnnounceBroadCasting()
	{
		StartBroadcastingSession();
		StartAnnouncing();
	}
	
	private void StartBroadcastingSession()
	{
		if (currentState != enuState.NotActive)
			StopBroadCasting();
		
		//create udp client
		try
		{
			// If binding the port fails, the catch binds the next one, so 6767 becomes 6768; a
			// failure there propagates to the caller.
			objUDPClient = new UdpClient(Convert.ToInt32(port));
			objUDPClient.EnableBroadcast = true;
		}
		catch (Exception e)
		{
		    // try to open another port instead of failing
		    objUDPClient = new UdpClient(Convert.ToInt32(port) + 1);
		    objUDPClient.EnableBroadcast = true;
			DebugMuffin.LogWarning("creating UDPClient exception : " + e.Message);
		}
	}
	
	public void StopBroadCasting()
	{
		try
		{
			if (objUDPClient != null)
			{
				objUDPClient.Close();
				objUDPClient = null;
			}
		}
		catch (Exception e)
		{
			DebugMuffin.LogWarning("Closing UDPClient exception : " + e.Message);
		}

		if (currentState == enuState.Searching)
		{
			StopSearching();
		}
		else if (currentState == enuState.Announcing)
		{
			StopAnnouncing();
		}
	}
}
