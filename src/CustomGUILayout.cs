using UnityEngine;

/// <summary>
/// The player's own layout of the gameplay controls: the template's values, replaced by those the
/// button layout editor (GUILayoutCreator) saved under the Prefs GUI_* keys and the control's name.
/// </summary>
public class CustomGUILayout : MainGUILayout
{
	protected override void InitializeGUITransforms()
	{
		base.InitializeGUITransforms();
		ReadPostionFromPrefs();
	}

	public void ReadPostionFromPrefs()
	{
		Read(nameof(arrowLeft), ref arrowLeftLocalPosition, ref arrowLeftLocalScale, ref arrowLeftColliderCenter, ref arrowLeftColliderSize);
		Read(nameof(arrowRight), ref arrowRightLocalPosition, ref arrowRightLocalScale, ref arrowRightColliderCenter, ref arrowRightColliderSize);
		Read(nameof(attackButton), ref attackButtonLocalPosition, ref attackButtonLocalScale, ref attackButtonColliderCenter, ref attackButtonColliderSize);
		Read(nameof(jumpButton), ref jumpButtonLocalPosition, ref jumpButtonLocalScale, ref jumpButtonColliderCenter, ref jumpButtonColliderSize);
		Read(nameof(perkButton), ref perkButtonLocalPosition, ref perkButtonLocalScale, ref perkButtonColliderCenter, ref perkButtonColliderSize);
		Read(nameof(pauseButton), ref pauseButtonLocalPosition, ref pauseButtonLocalScale, ref pauseButtonColliderCenter, ref pauseButtonColliderSize);
		Vector3 noCollider = Vector3.zero;
		Read(nameof(rageMeter), ref rageMeterLocalPosition, ref rageMeterLocalScale, ref noCollider, ref noCollider);
		topLeftUILocalScale = ReadVector(Prefs.GUI_LOCALSCALE + nameof(topLeftUI), topLeftUILocalScale);
	}

	static void Read(string control, ref Vector3 position, ref Vector3 scale, ref Vector3 center, ref Vector3 size)
	{
		position = ReadVector(Prefs.GUI_LOCALPOSITION + control, position);
		scale = ReadVector(Prefs.GUI_LOCALSCALE + control, scale);
		center = ReadVector(Prefs.GUI_COL_CENTER + control, center);
		size = ReadVector(Prefs.GUI_COL_SIZE + control, size);
	}

	// A vector is kept as three floats, the key with x, y and z after it.
	public static Vector3 ReadVector(string key, Vector3 fallback)
	{
		return new Vector3(PlayerPrefs.GetFloat(key + "x", fallback.x), PlayerPrefs.GetFloat(key + "y", fallback.y), PlayerPrefs.GetFloat(key + "z", fallback.z));
	}

	public static void SaveVector(string key, Vector3 value)
	{
		PlayerPrefs.SetFloat(key + "x", value.x);
		PlayerPrefs.SetFloat(key + "y", value.y);
		PlayerPrefs.SetFloat(key + "z", value.z);
	}
}
