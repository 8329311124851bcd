using UnityEngine;

/// <summary>
/// The Bull charges instead of shooting (PlayerController.BullCharging); it remembers the
/// character the player was before turning into the Bull.
/// </summary>
public class Bull : PlayerType
{
	public PlayerType.CharacterType PreviousPlayerCharacterType;
}
