/// <summary>
/// The perks a player can pick after death; None is no perk and the rest are numbered from 1, in
/// the order of the perk lists (list item i is perk i + 1).
/// </summary>
public enum PerkType
{
	None,
	Perk1,
	Perk2,
	Perk3,
	Perk4,
	Perk5
}
