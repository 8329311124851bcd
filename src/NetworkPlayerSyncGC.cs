using UnityEngine;
using System.Globalization;

/// <summary>
/// NetworkPlayerSync online: the other copy's position comes through the peer message bridge
/// (MultiPlayerGC's SyncPlayers sends it), so this one sends nothing.
/// </summary>
public class NetworkPlayerSyncGC : NetworkPlayerSync
{
	protected override void Send()
	{
	}

	public void SyncPlayerGC(byte[] bytes)
	{
		string[] p = StringUtils.GetStringParamsFromBytes(bytes);
		SyncPlayerRPC(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), int.Parse(p[2]));
	}
}
