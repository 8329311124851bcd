using UnityEngine;
using System.Text;

/// <summary>
/// Parameters sent between players as one comma-separated string (or its UTF-8 bytes). Numbers
/// are written and parsed in the current culture on both sides.
/// </summary>
public static class StringUtils
{
	public static string GetCommaSeparatedParams(params object[] parameters)
	{
		return string.Join(",", parameters);
	}

	public static string[] GetStringParamsFromString(string s)
	{
		return s.Split(',');
	}

	public static byte[] GetBytesFromString(string s)
	{
		return Encoding.UTF8.GetBytes(s);
	}

	public static byte[] GetBytesFromParams(params object[] parameters)
	{
		return GetBytesFromString(GetCommaSeparatedParams(parameters));
	}

	public static string[] GetStringParamsFromBytes(byte[] bytes)
	{
		return GetStringParamsFromString(Encoding.UTF8.GetString(bytes));
	}
}
