/// <summary>
/// How capable the device is, from the weakest up.
/// </summary>
public enum DevicePerformance
{
	Low,
	Mid,
	High
}
