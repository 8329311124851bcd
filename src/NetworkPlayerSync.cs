using UnityEngine;

/// <summary>
/// Keeps a player's character the same on both copies: the copy that plays it sends where it is
/// (and whether it has jumped yet) ten times a second, once the other copy has loaded; on the other
/// copy the character goes there while SyncPosition is on (off while a revived player falls back to
/// the ground).
/// </summary>
public class NetworkPlayerSync : MonoBehaviour
{
	const float SEND_TIME = 0.1f;
	const float FOLLOW_SPEED = 10f;

	public bool SyncPosition = true;

	protected PlayerController player;
	Vector3 target;
	float sendTimer;

	void Awake()
	{
		player = GetComponent<PlayerController>();
		target = transform.position;
	}

	void Update()
	{
		if (player.IsLocal)
		{
			sendTimer -= Time.deltaTime;
			if (sendTimer <= 0f && GeneralPurposeVariables.OtherPlayerFinishedLoading && (Network.isServer || Network.isClient))
			{
				sendTimer = SEND_TIME;
				Send();
			}
		}
		else if (SyncPosition)
			player.SetPosition(Vector3.Lerp(transform.position, target, Time.deltaTime * FOLLOW_SPEED));
	}

	protected virtual void Send()
	{
		networkView.RPC("SyncPlayerRPC", RPCMode.Others, transform.position.x, transform.position.y, player.HadFirstJumped ? 1 : 0);
	}

	[RPC]
	protected void SyncPlayerRPC(float x, float y, int jumped)
	{
		target = new Vector3(x, y, transform.position.z);
		player.HadFirstJumped = jumped == 1;
	}

	public void ResetPosition(Vector3 position)
	{
		target = position;
		player.SetPosition(position);
	}
}
