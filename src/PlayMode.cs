/// <summary>
/// How the game is being played. The number is sent to the other player, so the order is fixed.
/// </summary>
public enum PlayMode
{
	NotSet,
	SinglePlayer,
	MultiplayerVSLocal,
	MultiplayerVSOnline,
	MultiplayerCOOPLocal,
	MultiplayerCOOPOnline
}
