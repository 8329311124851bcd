// Stand-in for the PlayHaven Unity SDK (PlayHavenManager): the service is never reached, so badge
// and content requests are logged and answer nothing (no badge, no content shown).
using System;
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager : MonoBehaviour
	{
		static PlayHavenManager self;
		int requests;

		// The SDK's object, made on first use and kept across scenes.
		public static PlayHavenManager instance
		{
			get
			{
				if (self == null)
				{
					GameObject go = new GameObject("PlayHavenManager");
					DontDestroyOnLoad(go);
					self = go.AddComponent<PlayHavenManager>();
				}
				return self;
			}
		}

		public string Badge
		{
			get { return string.Empty; }
		}

		// No badge ever arrives, so no handler is kept.
		public event Action<int, string> OnBadgeUpdate
		{
			add { }
			remove { }
		}

		public int BadgeRequest(string placement)
		{
			Debug.Log("PlayHaven: badge request for " + placement);
			return ++requests;
		}

		public int ContentRequest(string placement)
		{
			return ContentRequest(placement, false);
		}

		public int ContentRequest(string placement, bool showsOverlayImmediately)
		{
			Debug.Log("PlayHaven: content request for " + placement);
			return ++requests;
		}

		public void ClearBadge()
		{
			Debug.Log("PlayHaven: clear badge");
		}
	}
}
