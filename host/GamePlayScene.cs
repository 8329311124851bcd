using UnityEngine;

namespace Host
{
	/// <summary>The gameplay scene and the level scenes it loads.</summary>
	public static class GamePlayScene
	{
		public static void Build()
		{
			Debug.Log("The gameplay scene is empty: its builder comes with the gameplay.");
		}

		public static void BuildLevel(int level)
		{
		}
	}
}
