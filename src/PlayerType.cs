using UnityEngine;

/// <summary>
/// A playable character. The enum's numbers index per-character tables (GConst.CHARACTER_NAMES,
/// WeaponTable.PUSHBACK) and are cast back from ints, so new entries go at the end.
/// </summary>
public class PlayerType : MonoBehaviour
{
	public CharacterType PlayerCharacterType;
	/// <summary>
	/// Enemies this character killed in the current run.
	/// </summary>
	public int STATS_KILL_COUNT;
	public AudioClip soundAppear;

	public enum CharacterType
	{
		Knight,
		Mage,
		Gnome,
		Archer,
		Cyclops,
		NinjaKitty,
		Dragon,
		Monkey,
		Unicorn,
		Zombie,
		Grizzly,
		Bird,
		Frog,
		RainbowMan,
		Bull,
		PumpKing,
		Panda,
		Yeti,
		Health,
		PerkSlots,
		Unknown
	}
}
