/*
 * Holds one network host's announcement (name, address, prestige flag, highest unlocked level,
 * receipt time), and ToString shows only the server name.
 */
using UnityEngine;
using System;

public struct HostInfo {
	public DateTime messageReceivedTime;
	public string serverIP;
	public string maxLevelUnlockedName;
	public string serverName;
	public bool notSet;
	public bool prestigeMode;
	public int multiplayerVersionNumber;

	/// <summary>
	/// Fields not passed in start empty: version at -1, receipt time at DateTime.MinValue, notSet
	/// false.
	/// </summary>
	public HostInfo(string aServerName, bool aPrestigeMode) {
		serverName = aServerName;
		prestigeMode = aPrestigeMode;
		serverIP = string.Empty;
		multiplayerVersionNumber = -1;
		messageReceivedTime = DateTime.MinValue;
		notSet = false;
		maxLevelUnlockedName = string.Empty;
	}	

	public override string ToString () {
		return serverName;
	}
}
