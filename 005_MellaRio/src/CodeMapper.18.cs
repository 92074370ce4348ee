internal partial class CodeMapper
{
	/// <summary>
	/// Maps a FontStyle3 pattern style to the string used for it in formula output, with one case
	/// per supported member. Any value not listed here, such as a numeric cast outside the named
	/// members, falls to the default branch and raises a FormulaException instead of returning a
	/// string.
	/// </summary>
	internal static string ToFunctionName(FontStyle3 A_0)
	{
		switch (A_0)
		{
		case FontStyle3.SolidDiamond:
			return string.Empty;
		case FontStyle3.DiagonalCross:
			return string.Empty;
		case FontStyle3.DottedDiamond:
			return string.Empty;
		case FontStyle3.DashedHorizontal:
			return string.Empty;
		case FontStyle3.DashedVertical:
			return string.Empty;
		case FontStyle3.SmallSquare:
			return string.Empty;
		case FontStyle3.DashedUpwardDiagnol:
			return string.Empty;
		case FontStyle3.DashedDownwardDiagnol:
			return string.Empty;
		case FontStyle3.WideDownwardDiagnol:
			return string.Empty;
		case FontStyle3.WideUpwardDiagnol:
			return string.Empty;
		case FontStyle3.DiagonalBrick:
			return string.Empty;
		case FontStyle3.HorizontalBrick:
			return string.Empty;
		case FontStyle3.WeaveHorizontal:
			return string.Empty;
		case FontStyle3.WeaveDiagonalDark:
			return string.Empty;
		case FontStyle3.WeaveDiagonalLight:
			return string.Empty;
		case FontStyle3.Zigzag:
			return string.Empty;
		case FontStyle3.WavyHorizontal:
			return string.Empty;
		case FontStyle3.WavyVertical:
			return string.Empty;
		case FontStyle3.DiagonalCrossDark:
			return string.Empty;
		case FontStyle3.LargeConfetti:
			return string.Empty;
		case FontStyle3.SolidHorizontalBrick:
			return string.Empty;
		case FontStyle3.DiagonalBrickDark:
			return string.Empty;
		case FontStyle3.HorizontalBrickDark:
			return string.Empty;
		case FontStyle3.Plaid:
			return string.Empty;
		case FontStyle3.Sphere:
			return string.Empty;
		case FontStyle3.Divot:
			return string.Empty;
		case FontStyle3.Shingle:
			return string.Empty;
		case FontStyle3.Trellis:
			return string.Empty;
		// Unlisted styles are rejected with ErrorCode3.InvalidValue so callers never receive a
		// guessed name for a pattern this mapper does not handle.
		default:
			throw new FormulaException(ErrorCode3.InvalidValue, string.Empty);
		}
	}

	/// <summary>
	/// Removes a leading marker from a reference string, keeping the remainder after a
	/// one-character or three-character prefix. The input must be non-null and non-empty, because
	/// the first character is read before any length check.
	/// </summary>
	internal static string StripSheetPrefix(string A_0)
	{
		// A leading slash marks the short form: "/Data" becomes "Data" by dropping just the first
		// character.
		if (A_0[0] == '/')
		{
			return A_0.Substring(1);
		}
		// Any other input is treated as having a three-character prefix, so "abcData" yields the
		// constant prefix followed by "Data". An input shorter than three characters without a
		// leading slash makes Substring throw ArgumentOutOfRangeException.
		return string.Empty + A_0.Substring(3);
	}

	/// <summary>
	/// Resolves a function name to its FunctionIndex by first turning the name into a table slot
	/// from 0 to 61, then mapping that slot through the switch. A null name, a name not in the
	/// table, or an unexpected slot all resolve to FunctionIndex.Function46.
	/// </summary>
	internal static FunctionIndex ParseFunctionId(string A_0)
	{
		// The lookup table is created on first use and stored in a static field, so later calls
		// reuse the same dictionary instead of rebuilding it. The capacity of 62 matches the 62
		// entries added.
		while (LookupTables.bbhp == null)
		{
			LookupTables.bbhp = new global::System.Collections.Generic.Dictionary<string, int>(62)
			{
				{ string.Empty, 0 },
				{ string.Empty, 1 },
				{ string.Empty, 2 },
				{ string.Empty, 3 },
				{ string.Empty, 4 },
				{ string.Empty, 5 },
				{ string.Empty, 6 },
				{ string.Empty, 7 },
				{ string.Empty, 8 },
				{ string.Empty, 9 },
				{ string.Empty, 10 },
				{ string.Empty, 11 },
				{ string.Empty, 12 },
				{ string.Empty, 13 },
				{ string.Empty, 14 },
				{ string.Empty, 15 },
				{ string.Empty, 16 },
				{ string.Empty, 17 },
				{ string.Empty, 18 },
				{ string.Empty, 19 },
				{ string.Empty, 20 },
				{ string.Empty, 21 },
				{ string.Empty, 22 },
				{ string.Empty, 23 },
				{ string.Empty, 24 },
				{ string.Empty, 25 },
				{ string.Empty, 26 },
				{ string.Empty, 27 },
				{ string.Empty, 28 },
				{ string.Empty, 29 },
				{ string.Empty, 30 },
				{ string.Empty, 31 },
				{ string.Empty, 32 },
				{ string.Empty, 33 },
				{ string.Empty, 34 },
				{ string.Empty, 35 },
				{ string.Empty, 36 },
				{ string.Empty, 37 },
				{ string.Empty, 38 },
				{ string.Empty, 39 },
				{ string.Empty, 40 },
				{ string.Empty, 41 },
				{ string.Empty, 42 },
				{ string.Empty, 43 },
				{ string.Empty, 44 },
				{ string.Empty, 45 },
				{ string.Empty, 46 },
				{ string.Empty, 47 },
				{ string.Empty, 48 },
				{ string.Empty, 49 },
				{ string.Empty, 50 },
				{ string.Empty, 51 },
				{ string.Empty, 52 },
				{ string.Empty, 53 },
				{ string.Empty, 54 },
				{ string.Empty, 55 },
				{ string.Empty, 56 },
				{ string.Empty, 57 },
				{ string.Empty, 58 },
				{ string.Empty, 59 },
				{ string.Empty, 60 },
				{ string.Empty, 61 }
			};
		}
		// The null check comes before TryGetValue because Dictionary lookups throw on a null key.
		// Checking for null first lets a missing name take the same fallback path as an unknown
		// one.
		if (A_0 != null && LookupTables.bbhp.TryGetValue(A_0, out int value))
		{
			// Slot numbers are not in FunctionIndex order. For example, slot 0 gives Function27
			// and slot 21 gives Function1, so the table order and the enum order must be edited
			// together when a name is added or moved.
			switch (value)
			{
			case 0:
				return FunctionIndex.Function27;
			case 1:
				return FunctionIndex.Function26;
			case 2:
				return FunctionIndex.Function28;
			case 3:
				return FunctionIndex.Function24;
			case 4:
				return FunctionIndex.Function23;
			case 5:
				return FunctionIndex.Function25;
			case 6:
				return FunctionIndex.Function21;
			case 7:
				return FunctionIndex.Function20;
			case 8:
				return FunctionIndex.Function22;
			case 9:
				return FunctionIndex.Function36;
			case 10:
				return FunctionIndex.Function35;
			case 11:
				return FunctionIndex.Function37;
			case 12:
				return FunctionIndex.Function33;
			case 13:
				return FunctionIndex.Function32;
			case 14:
				return FunctionIndex.Function34;
			case 15:
				return FunctionIndex.Function30;
			case 16:
				return FunctionIndex.Function29;
			case 17:
				return FunctionIndex.Function31;
			// Slot 18 maps to Function46, the same value used as the fallback. A caller therefore
			// cannot tell this name apart from an unrecognised one by the return value alone.
			case 18:
				return FunctionIndex.Function46;
			case 19:
				return FunctionIndex.Function19;
			case 20:
				return FunctionIndex.Function18;
			case 21:
				return FunctionIndex.Function1;
			case 22:
				return FunctionIndex.Function0;
			case 23:
				return FunctionIndex.Function3;
			case 24:
				return FunctionIndex.Function2;
			case 25:
				return FunctionIndex.Function17;
			case 26:
				return FunctionIndex.Function16;
			case 27:
				return FunctionIndex.Function4;
			case 28:
				return FunctionIndex.Function5;
			case 29:
				return FunctionIndex.Function6;
			case 30:
				return FunctionIndex.Function7;
			case 31:
				return FunctionIndex.Function8;
			case 32:
				return FunctionIndex.Function9;
			case 33:
				return FunctionIndex.Function11;
			case 34:
				return FunctionIndex.Function12;
			case 35:
				return FunctionIndex.Function10;
			case 36:
				return FunctionIndex.Function14;
			case 37:
				return FunctionIndex.Function15;
			case 38:
				return FunctionIndex.Function13;
			case 39:
				return FunctionIndex.Function44;
			case 40:
				return FunctionIndex.Function43;
			case 41:
				return FunctionIndex.Function45;
			case 42:
				return FunctionIndex.Function41;
			case 43:
				return FunctionIndex.Function42;
			case 44:
				return FunctionIndex.Function39;
			case 45:
				return FunctionIndex.Function38;
			case 46:
				return FunctionIndex.Function40;
			case 47:
				return FunctionIndex.Function53;
			case 48:
				return FunctionIndex.Function58;
			case 49:
				return FunctionIndex.Function61;
			case 50:
				return FunctionIndex.Function47;
			case 51:
				return FunctionIndex.Function50;
			case 52:
				return FunctionIndex.Function48;
			case 53:
				return FunctionIndex.Function49;
			case 54:
				return FunctionIndex.Function51;
			case 55:
				return FunctionIndex.Function52;
			case 56:
				return FunctionIndex.Function56;
			case 57:
				return FunctionIndex.Function57;
			case 58:
				return FunctionIndex.Function54;
			case 59:
				return FunctionIndex.Function55;
			case 60:
				return FunctionIndex.Function59;
			case 61:
				return FunctionIndex.Function60;
			}
			// This return is reached only when the dictionary holds a slot that has no case above.
			// With the 0 to 61 table as built, every slot has a matching case.
			return FunctionIndex.Function46;
		}
		// A null name or a name missing from the table ends here with the same default as an
		// unmatched slot.
		return FunctionIndex.Function46;
	}
}
