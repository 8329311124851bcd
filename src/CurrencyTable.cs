using UnityEngine;
using System.Collections.Generic;

public class CurrencyTable
{
	// Character code to currency code table
	private static Dictionary<float, string> asciiToSymbolStringTable;
	static CurrencyTable()
	{
		// the price field from the store server returns the currency symbol's character code
		asciiToSymbolStringTable = new Dictionary<float, string> ();
		// Keys are floats, so the char in the lookup widens to its numeric code, e.g. 163 finds
		// "GBP".
		asciiToSymbolStringTable.Add (8364, "EUR");
		asciiToSymbolStringTable.Add (163, "GBP");
		asciiToSymbolStringTable.Add (165, "JPY");
	}

	// convert a single currency symbol returned from the 
	// store server to its currency code, for example 165 is converted to JPY.
	// if it's not in this table, just return the string from the server
	public static string GetSymbolStringforCurrency(string s)
	{
		// Only one-character strings are looked up; longer ones, or unknown codes, come back
		// unchanged.
		if (s.Length == 1)
			foreach (char c in s)
				if (CurrencyTable.asciiToSymbolStringTable.ContainsKey (c))
					return CurrencyTable.asciiToSymbolStringTable [c];

		return s;
	}
}
