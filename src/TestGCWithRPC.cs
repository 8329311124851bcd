using UnityEngine;
using System.Linq;

[RequireComponent(typeof(NetworkView))]
public class TestGCWithRPC : MonoBehaviour
{
    static TestGCWithRPC singleInstance;

    /// <summary>
    /// Falls back to a scene search when no Awake has registered an instance yet.
    /// </summary>
    public static TestGCWithRPC Instance
    {
        get
        {
            if(singleInstance == null)
            {
                DebugMuffin.LogWarning("this call should be made only from editor mode");
			    singleInstance = (TestGCWithRPC) GameObject.FindObjectOfType(typeof(TestGCWithRPC));
            }
            
            return singleInstance;
        }
    }

    void Awake()
    {
		// A later copy destroys itself, so one instance persists across scenes.
		if(singleInstance != null && singleInstance != this)
		{
            DebugMuffin.Log("Found existing TestGCWithRPC.  Commiting suicide to avoid multiple instances.");
            Destroy(gameObject);
            return;
        }
		
		singleInstance = this;
		DontDestroyOnLoad(gameObject);
    }

    [RPC]
    /// <summary>
    /// Receives function called through RPC and sends it to the local object.
    /// Method should take only one argument that is string.
    /// </summary>
    /// <param name="targetGameObjectName">Target game object name.</param>
    /// <param name="parameters">Parameters.</param>
    public void GCSendStringRPC(string targetGameObjectName, string methodToCall, string parameters)
    {
        // GameObject.Find matches only active objects and takes the first with that name. A
        // missing target or receiver is ignored silently.
        GameObject target = GameObject.Find(targetGameObjectName);
        
        
        if(target)
        {
            target.SendMessage(methodToCall, parameters, SendMessageOptions.DontRequireReceiver);
        }
    }

    [RPC]
    /// <summary>
    /// Receives function called through RPC and sends it to the local object.
    /// Method should take only one argument that is byte[].
    /// </summary>
    /// <param name="targetGameObjectName">Target game object name.</param>
    /// <param name="parameters">Parameters.</param>
    public void GCSendByteRPC(string targetGameObjectName, string methodToCall, byte[] parameters)
    {
        GameObject target = GameObject.Find(targetGameObjectName);
        
        if(target)
        {
			target.SendMessage(methodToCall, parameters, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SendMessageToAllPeersWithString(string targetGameObjectName, string methodToCall, string parameters, bool reliability)
    {
        // The server sends to every other peer; a client sends only to the server. The RPC name
        // string must match the [RPC] method name.
        networkView.RPC("GCSendStringRPC", Network.isServer? RPCMode.Others : RPCMode.Server, targetGameObjectName, methodToCall, parameters);
    }

    public void SendMessageToAllPeersWithBytes(string targetGameObjectName, string methodToCall, byte[] parameters, bool reliability)
    {
        networkView.RPC("GCSendByteRPC", Network.isServer ? RPCMode.Others : RPCMode.Server, targetGameObjectName, methodToCall, (parameters));
    }
    
    /// <summary>
    /// These overloads always target the object named GamePlayController.
    /// </summary>
    public void SendMessageToAllPeersWithString(string methodToCall, string parameters, bool reliability)
    {
        networkView.RPC("GCSendStringRPC", Network.isServer ? RPCMode.Others : RPCMode.Server, "GamePlayController", methodToCall, parameters);
    }

    public void SendMessageToAllPeersWithBytes(string methodToCall, byte[] parameters, bool reliability = true)
    {
        networkView.RPC("GCSendByteRPC", Network.isServer ? RPCMode.Others : RPCMode.Server, "GamePlayController", methodToCall, (parameters));
    }
}
