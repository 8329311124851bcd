/*
 * Keeps a copy of an enemy in step with its owner through Unity's network view state sync. The
 * owning side writes the enemy's position and facing sign into the stream. The other side reads
 * them and, in Update, eases its position toward them and applies a new facing at once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NetworkView))]
public class NetworkEnemySync : MonoBehaviour
{
	Vector2 positionToSend;
	int directionToSend;

	Vector2 positionReceived;
	int directionReceived = -1;

	EnemyModel enemyModel;
	
	bool lerp;
	// Set by the first state that comes in; until then the enemy stays as it is.
	bool received;
	
	bool flying;
	
	/// <summary>
	/// After each enable, position smoothing waits 0.1 seconds, while facing changes still apply.
	/// </summary>
	IEnumerator LerpTimer()
	{
		lerp = false;
		yield return new WaitForSeconds(0.1f);
		lerp = true;
	}
	
	void OnEnable()
	{
		received = false;
		StopCoroutine("LerpTimer");
		StartCoroutine("LerpTimer");
	}
	
	void Awake()
	{
		enemyModel = GetComponent<EnemyModel>();
		
		positionToSend = positionReceived = Vector2.zero;
		GamePlayController.Handler.OnNetworkSyncScriptAwake(this);
		flying = enemyModel is EnemyFlying;
	}

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		// Both branches serialize x, y and direction in the same order; changing one side alone
		// breaks the stream.
		if(stream.isWriting)
		{
			positionToSend = enemyModel.Position;
			directionToSend = enemyModel.MovementDirectionSign;
            
			stream.Serialize(ref positionToSend.x);
			stream.Serialize(ref positionToSend.y);
			stream.Serialize(ref directionToSend);
		}
		else
		{
			stream.Serialize(ref positionReceived.x);
			stream.Serialize(ref positionReceived.y);
			stream.Serialize(ref directionReceived);
			received = true;
		}
	}

	void Update()
	{
		if(!received)
			return;
		if(lerp)
		{
			// Moves a fraction deltaTime*5 of the gap each frame: at 60 fps about 8% of the
			// remaining distance.
			enemyModel.Position = Vector2.Lerp(enemyModel.Position, positionReceived, Time.deltaTime*5);
		}
		
		if(directionReceived != enemyModel.MovementDirectionSign)
		{
			enemyModel.ChangeDirectionLocal(directionReceived);
			enemyModel.MovementDirectionSign = directionReceived;
			enemyModel.UpdateLocalScale();
		}
	}
}
