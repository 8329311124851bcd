using UnityEngine;

/// <summary>
/// Menu button for a host in the server list; the getters below read hostInfo and need
/// HostInfoProperty set first.
/// </summary>
public class HostButton : Button
{
	private HostInfo hostInfo;
	public TextMesh buttonTextMesh;

	//accessors
	public HostInfo HostInfoProperty {
		set {
			this.hostInfo = value;
		}
	}
	public string ServerIP {
		get {
			return hostInfo.serverIP;
		}
	}
	public string HostName {
		get {
			return hostInfo.serverName;
		}
	}
	public int MultiplayerVersionNumber {
		get {
			return hostInfo.multiplayerVersionNumber;
		}
	}

	public override TextMesh buttonText {
		get {
			return buttonTextMesh;
		}
	}
}
