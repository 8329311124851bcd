/*
 * Holds an enemy's model and packs its state into a comma-separated string of pool index, enemy
 * type, x, y and facing sign. Start fetches the model, registers this component with
 * GamePlayController.Handler and records the enemy's name with (Remote) appended.
 */
using UnityEngine;
using System.Collections;

public class NetworkEnemySyncGC : MonoBehaviour
{
    Vector2 positionToSend;

    EnemyModel enemyModel;
    private bool sendUpdates;
    private string targetGameObjectName;

	public bool SendUpdates { set { sendUpdates = value; } }
	public EnemyModel EnemyModel { get { return enemyModel; } }

    IEnumerator LerpTimer()
    {
        yield return new WaitForSeconds(0.1f);
    }

    void OnEnable()
    {
        StopCoroutine("LerpTimer");
        StartCoroutine("LerpTimer");
    }
	
	/// <summary>
	/// Starts the update loop only when SendUpdates was set to true beforehand.
	/// </summary>
	void StartSendingUpdates()
	{
		if(sendUpdates)
		{
			StartCoroutine(SendUpdatesCR());
		}
	}

    void Awake()
    {
    }

    void Start()
    {
        positionToSend = Vector2.zero;
        
		enemyModel = GetComponent<EnemyModel>();
		GamePlayController.Handler.OnNetworkSyncScriptAwake(this);
        targetGameObjectName = enemyModel.gameObject.name + "(Remote)";
    }
	
	/// <summary>
	/// Loops forever, waiting 0.05 seconds per pass while sendUpdates is true and one frame
	/// otherwise.
	/// </summary>
	IEnumerator SendUpdatesCR()
	{
		while(true)
		{
			if(sendUpdates) 
			{
				yield return new WaitForSeconds(0.05f);
			}
			else
			{
				yield return null;
			}
		}
	}
	
	string GetCommaSeparatedParams()
	{
		positionToSend = enemyModel.Position;
		return StringUtils.GetCommaSeparatedParams(enemyModel.PoolIndex, enemyModel.EnemyType(), positionToSend.x, positionToSend.y, enemyModel.MovementDirectionSign);
	}
}
