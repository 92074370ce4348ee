/*
 * Replaces "_xHHHH_" escapes in text with the characters they encode, and upcasts sequences
 * lazily.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class EscapeDecoder
{
	private static Regex HexEscapePattern = new Regex("_x([\\da-fA-F]{4})_");

	public static IEnumerable<T> UpcastEnumerable<T, U>(IEnumerable<U> items) where U : T
	{
		foreach (U item in items)
		{
			yield return item;
		}
	}

	public static string UnescapeHexSequences(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		// Each four-digit hex group is parsed as one UTF-16 code unit; null or empty text comes
		// back unchanged.
		return HexEscapePattern.Replace(text, (Match match) => new string((char)int.Parse(match.Groups[1].Value, System.Globalization.NumberStyles.HexNumber), 1));
	}

}
