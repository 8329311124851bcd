/*
 * Wraps a menu Button around one HostInfo record, so a host list can read a host's IP, name and
 * multiplayer version from the button that shows it. The record is assigned through
 * HostInfoProperty, reset by Clear, or edited field by field through the setters. The button's
 * text comes from the TextMesh assigned in the inspector.
 */
using UnityEngine;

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

	// The older host list's calls (MainMenuView.PollHostList).
	public string serverIP { set { hostInfo.serverIP = value; } }
	/// <summary>
	/// Writes through the buttonText override below, so the text lands on buttonTextMesh.
	/// </summary>
	public void SetMessage(string message) { buttonText.SetText(message); }
	public void Clear() { hostInfo = new HostInfo(); }
	public void SetMaxLevelUnlockedName(string name) { hostInfo.maxLevelUnlockedName = name; }
	public void SetActive(bool active) { gameObject.SetActive(active); }

	public override TextMesh buttonText {
		get {
			return buttonTextMesh;
		}
	}
}
