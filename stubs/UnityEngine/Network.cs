// Stand-in for the Unity 4 engine (UnityEngine): legacy networking. Filled by the network issue.
namespace UnityEngine
{
	public sealed class NetworkView : Behaviour
	{
	}
}
