/// <summary>
/// The monsters, numbered in the order the levels bring them in (see
/// AchievementManager.EnemyLoadingTipsUpdate). The names are part of the stats pref keys and the
/// loading-tip texture names.
/// </summary>
public enum MonsterType
{
	Monster0,
	Monster1,
	Monster2,
	Monster3,
	Monster4,
	Monster5,
	Monster6,
	Monster7,
	Monster8,
	Monster9,
	Monster10,
	Monster11,
	Monster12
}
