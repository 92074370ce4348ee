/*
 * Holds static tests on node objects, coordinate pairs and text, with no instance state.
 * MatchesNode decides from a node's first bytes and from the kind and name of what its ᜅ()
 * returns, and IsNamedReference follows that ᜅ() chain to its end. ClipRange fits a pair into an
 * inclusive rectangle. TextMatches picks regex or case-insensitive equality.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using MellaRio.Core;

internal class CellWalker
{
	public CellWalker()
	{
	}

	internal static bool MatchesNode(wn A_0, bool A_1)
	{
		// A missing node or missing ᜅ() counts as a match.
		if (A_0 == null || A_0.ᜅ() == null)
		{
			return true;
		}
		// A caller passing true skips these byte and name checks and goes straight to the kind
		// switch.
		if (!A_1)
		{
			byte c = A_0.ᜁ()[0];
			if (c == 24)
			{
				if (A_0.ᜁ()[1] == 7)
				{
					A_1 = true;
				}
			}
			else if (c == 69 || c == 77 || c == 89 || c == 91)
			{
				A_1 = true;
			}
			else
			{
				spr᫁ parentKind = A_0.ᜅ().ᜄ();
				if (parentKind == spr᫁.ᜃ || parentKind == spr᫁.ᜄ || parentKind == spr᫁.ᜅ)
				{
					string name = A_0.ᜅ().ᜀ();
					if (name != null)
					{
						if (name == RecordTableEnumerator.b("", 14))
						{
							if (A_0.ᜅ().ᜃ()[0] != A_0)
							{
								return MatchesNode(A_0.ᜅ(), true);
							}
						}
						else if (name == RecordTableEnumerator.b("", 14))
						{
							if (A_0.ᜅ().ᜃ()[2] == A_0)
							{
								return true;
							}
						}
					}
				}
			}
		}
		if (!A_1)
		{
			return false;
		}
		switch (A_0.ᜅ().ᜄ())
		{
		case spr᫁.ᜂ:
		case spr᫁.ᜆ:
			return true;
		case spr᫁.ᜃ:
		case spr᫁.ᜄ:
		case spr᫁.ᜅ:
			break;
		default:
			return false;
		}
		string item = A_0.ᜅ().ᜀ();
		if (item == null)
		{
			return false;
		}
		// Built once on first use and reused after that; each name maps to a case below.
		if (spr៝.ᢔ == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(RecordTableEnumerator.b("", 14), 0);
			dictionary.Add(RecordTableEnumerator.b("", 14), 1);
			dictionary.Add(RecordTableEnumerator.b("", 14), 2);
			dictionary.Add(RecordTableEnumerator.b("", 14), 3);
			dictionary.Add(RecordTableEnumerator.b("", 14), 4);
			dictionary.Add(RecordTableEnumerator.b("", 14), 5);
			dictionary.Add(RecordTableEnumerator.b("", 14), 6);
			spr៝.ᢔ = dictionary;
		}
		int i;
		if (!spr៝.ᢔ.TryGetValue(item, out i))
		{
			return false;
		}
		switch (i)
		{
		case 0:
		case 1:
			return true;
		case 2:
			return A_0.ᜅ().ᜃ()[0] == A_0 && A_0.ᜅ().ᜁ()[0] == 34;
		case 3:
		case 4:
			return A_0.ᜅ().ᜃ()[0] == A_0;
		case 5:
		case 6:
			// True only when A_0 sits at an odd index of the ᜃ() list, e.g. index 1 or 3 but not 0
			// or 2.
			for (int num2 = 0; num2 < A_0.ᜅ().ᜃ().Count; num2++)
			{
				if (A_0.ᜅ().ᜃ()[num2] == A_0 && num2 % 2 == 1)
				{
					return true;
				}
			}
			return false;
		default:
			return false;
		}
	}

	internal static int[] ClipRange(abl A_0, int A_1, int A_2, int A_3, int A_4)
	{
		int[] array = new int[2];
		if (A_0 != null)
		{
			array[0] = A_0.kcp();
			array[1] = A_0.ᜧ();
		}
		// Points already inside the rectangle A_1..A_3 by A_2..A_4 return unchanged; a null A_0
		// starts from (0,0).
		if (array[0] >= A_1 && array[0] <= A_3 && array[1] >= A_2 && array[1] <= A_4)
		{
			return array;
		}
		if (A_1 == A_3)
		{
			if (A_2 == A_4)
			{
				array[0] = A_1;
				array[1] = A_2;
				return array;
			}
			// Example: bounds (3,5)-(3,9) and point (7,6) give (3,6).
			if (array[1] >= A_2 && array[1] <= A_4)
			{
				array[0] = A_1;
				return array;
			}
			return null;
		}
		if (A_2 == A_4 && array[0] >= A_1 && array[0] <= A_3)
		{
			array[1] = A_2;
			return array;
		}
		return null;
	}

	internal static bool IsNamedReference(wn A_0)
	{
		// Checks every object along ᜅ() but not A_0 itself.
		while (A_0.ᜅ() != null)
		{
			A_0 = A_0.ᜅ();
			if (A_0.ᜄ() == spr᫁.ᜃ)
			{
				string item = A_0.ᜀ();
				if (item != null && item == RecordTableEnumerator.b("", 19))
				{
					return true;
				}
			}
		}
		return false;
	}

	internal static bool TextMatches(string A_0, string A_1)
	{
		bool flag = false;
		if (A_1.IndexOf(RecordTableEnumerator.b("", 3)) != -1)
		{
			A_1 = A_1.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			flag = true;
		}
		if (A_1.IndexOf(RecordTableEnumerator.b("", 3)) != -1)
		{
			A_1 = A_1.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			flag = true;
		}
		// Either substitution switches to a case-insensitive regex, which can match a substring
		// unless the pattern is anchored.
		if (flag)
		{
			return Regex.IsMatch(A_0, A_1, RegexOptions.IgnoreCase);
		}
		return A_0.ToUpper() == A_1.ToUpper();
	}
}
