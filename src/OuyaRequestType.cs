/// <summary>
/// What a store product request was made for.
/// </summary>
public enum OuyaRequestType
{
	MORE_LEVELS,
	BUY_POINTS,
	MORE_CHARACTERS
}
