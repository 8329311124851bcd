using UnityEngine;
using System.Globalization;
using System.Text;

/// <summary>
/// Parameters sent between players as one comma-separated string (or its UTF-8 bytes). Numbers
/// are written, and parsed by the receivers, in the invariant culture, so that peers with different
/// locales read each other.
/// </summary>
public static class StringUtils
{
	public static string GetCommaSeparatedParams(params object[] parameters)
	{
		return string.Join(",", System.Array.ConvertAll(parameters, p => System.Convert.ToString(p, CultureInfo.InvariantCulture)));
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
