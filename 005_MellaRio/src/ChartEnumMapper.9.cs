/*
 * Converts pivot table style names between their text form and the PivotBuiltInStyles enum, in
 * both directions. ParsePivotStyle turns a name into an enum member, and FormatPivotStyle turns a
 * possibly null enum member back into that same name. The two switch tables list the same 84
 * names: Medium, Light and Dark, each numbered 1 to 28. They must be kept in step when a style is
 * added, or a value written by one will not be read back by the other. Both methods fall back to
 * PivotStyleMedium9 when nothing matches, so neither throws for unrecognised input and neither
 * returns null. They share no state and can be called in any order.
 */
using MellaRio;

internal partial class ChartEnumMapper
{
	/// <summary>
	/// Finds the enum member whose name equals the given string exactly. The comparison is ordinal
	/// and case-sensitive, and the input is not trimmed first. For example, "PivotStyleLight16"
	/// returns PivotStyleLight16, but "pivotstylelight16" or "PivotStyleLight16 " matches no case
	/// and returns PivotStyleMedium9. A null name also matches no case, because a C# string switch
	/// treats null as unequal to every constant label, so null returns PivotStyleMedium9 without
	/// throwing.
	/// </summary>
	internal static PivotBuiltInStyles ParsePivotStyle(string name)
	{
		// The fallback is set before the switch because the switch has no default branch. Any name
		// that reaches the return without matching, including an empty string, keeps this value.
		PivotBuiltInStyles result = PivotBuiltInStyles.PivotStyleMedium9;
		// Each case only assigns and breaks, so at most one assignment runs. The order of the
		// labels does not change the outcome, because string case labels must be distinct.
		switch (name)
		{
		// Medium group, numbered 1 through 28. These must match the strings FormatPivotStyle emits
		// for the same members.
		case "PivotStyleMedium1":
			result = PivotBuiltInStyles.PivotStyleMedium1;
			break;
		case "PivotStyleMedium2":
			result = PivotBuiltInStyles.PivotStyleMedium2;
			break;
		case "PivotStyleMedium3":
			result = PivotBuiltInStyles.PivotStyleMedium3;
			break;
		case "PivotStyleMedium4":
			result = PivotBuiltInStyles.PivotStyleMedium4;
			break;
		case "PivotStyleMedium5":
			result = PivotBuiltInStyles.PivotStyleMedium5;
			break;
		case "PivotStyleMedium6":
			result = PivotBuiltInStyles.PivotStyleMedium6;
			break;
		case "PivotStyleMedium7":
			result = PivotBuiltInStyles.PivotStyleMedium7;
			break;
		case "PivotStyleMedium8":
			result = PivotBuiltInStyles.PivotStyleMedium8;
			break;
		// This explicit case gives the same result as the fallback. A caller therefore cannot tell
		// "PivotStyleMedium9" apart from an unrecognised or null name by looking at the return
		// value.
		case "PivotStyleMedium9":
			result = PivotBuiltInStyles.PivotStyleMedium9;
			break;
		case "PivotStyleMedium10":
			result = PivotBuiltInStyles.PivotStyleMedium10;
			break;
		case "PivotStyleMedium11":
			result = PivotBuiltInStyles.PivotStyleMedium11;
			break;
		case "PivotStyleMedium12":
			result = PivotBuiltInStyles.PivotStyleMedium12;
			break;
		case "PivotStyleMedium13":
			result = PivotBuiltInStyles.PivotStyleMedium13;
			break;
		case "PivotStyleMedium14":
			result = PivotBuiltInStyles.PivotStyleMedium14;
			break;
		case "PivotStyleMedium15":
			result = PivotBuiltInStyles.PivotStyleMedium15;
			break;
		case "PivotStyleMedium16":
			result = PivotBuiltInStyles.PivotStyleMedium16;
			break;
		case "PivotStyleMedium17":
			result = PivotBuiltInStyles.PivotStyleMedium17;
			break;
		case "PivotStyleMedium18":
			result = PivotBuiltInStyles.PivotStyleMedium18;
			break;
		case "PivotStyleMedium19":
			result = PivotBuiltInStyles.PivotStyleMedium19;
			break;
		case "PivotStyleMedium20":
			result = PivotBuiltInStyles.PivotStyleMedium20;
			break;
		case "PivotStyleMedium21":
			result = PivotBuiltInStyles.PivotStyleMedium21;
			break;
		case "PivotStyleMedium22":
			result = PivotBuiltInStyles.PivotStyleMedium22;
			break;
		case "PivotStyleMedium23":
			result = PivotBuiltInStyles.PivotStyleMedium23;
			break;
		case "PivotStyleMedium24":
			result = PivotBuiltInStyles.PivotStyleMedium24;
			break;
		case "PivotStyleMedium25":
			result = PivotBuiltInStyles.PivotStyleMedium25;
			break;
		case "PivotStyleMedium26":
			result = PivotBuiltInStyles.PivotStyleMedium26;
			break;
		case "PivotStyleMedium27":
			result = PivotBuiltInStyles.PivotStyleMedium27;
			break;
		case "PivotStyleMedium28":
			result = PivotBuiltInStyles.PivotStyleMedium28;
			break;
		// Light group, numbered 1 through 28, with the same exact-spelling rule as the Medium
		// group.
		case "PivotStyleLight1":
			result = PivotBuiltInStyles.PivotStyleLight1;
			break;
		case "PivotStyleLight2":
			result = PivotBuiltInStyles.PivotStyleLight2;
			break;
		case "PivotStyleLight3":
			result = PivotBuiltInStyles.PivotStyleLight3;
			break;
		case "PivotStyleLight4":
			result = PivotBuiltInStyles.PivotStyleLight4;
			break;
		case "PivotStyleLight5":
			result = PivotBuiltInStyles.PivotStyleLight5;
			break;
		case "PivotStyleLight6":
			result = PivotBuiltInStyles.PivotStyleLight6;
			break;
		case "PivotStyleLight7":
			result = PivotBuiltInStyles.PivotStyleLight7;
			break;
		case "PivotStyleLight8":
			result = PivotBuiltInStyles.PivotStyleLight8;
			break;
		case "PivotStyleLight9":
			result = PivotBuiltInStyles.PivotStyleLight9;
			break;
		case "PivotStyleLight10":
			result = PivotBuiltInStyles.PivotStyleLight10;
			break;
		case "PivotStyleLight11":
			result = PivotBuiltInStyles.PivotStyleLight11;
			break;
		case "PivotStyleLight12":
			result = PivotBuiltInStyles.PivotStyleLight12;
			break;
		case "PivotStyleLight13":
			result = PivotBuiltInStyles.PivotStyleLight13;
			break;
		case "PivotStyleLight14":
			result = PivotBuiltInStyles.PivotStyleLight14;
			break;
		case "PivotStyleLight15":
			result = PivotBuiltInStyles.PivotStyleLight15;
			break;
		case "PivotStyleLight16":
			result = PivotBuiltInStyles.PivotStyleLight16;
			break;
		case "PivotStyleLight17":
			result = PivotBuiltInStyles.PivotStyleLight17;
			break;
		case "PivotStyleLight18":
			result = PivotBuiltInStyles.PivotStyleLight18;
			break;
		case "PivotStyleLight19":
			result = PivotBuiltInStyles.PivotStyleLight19;
			break;
		case "PivotStyleLight20":
			result = PivotBuiltInStyles.PivotStyleLight20;
			break;
		case "PivotStyleLight21":
			result = PivotBuiltInStyles.PivotStyleLight21;
			break;
		case "PivotStyleLight22":
			result = PivotBuiltInStyles.PivotStyleLight22;
			break;
		case "PivotStyleLight23":
			result = PivotBuiltInStyles.PivotStyleLight23;
			break;
		case "PivotStyleLight24":
			result = PivotBuiltInStyles.PivotStyleLight24;
			break;
		case "PivotStyleLight25":
			result = PivotBuiltInStyles.PivotStyleLight25;
			break;
		case "PivotStyleLight26":
			result = PivotBuiltInStyles.PivotStyleLight26;
			break;
		case "PivotStyleLight27":
			result = PivotBuiltInStyles.PivotStyleLight27;
			break;
		case "PivotStyleLight28":
			result = PivotBuiltInStyles.PivotStyleLight28;
			break;
		// Dark group, numbered 1 through 28. Together with the two groups above, this completes
		// the 84 accepted names.
		case "PivotStyleDark1":
			result = PivotBuiltInStyles.PivotStyleDark1;
			break;
		case "PivotStyleDark2":
			result = PivotBuiltInStyles.PivotStyleDark2;
			break;
		case "PivotStyleDark3":
			result = PivotBuiltInStyles.PivotStyleDark3;
			break;
		case "PivotStyleDark4":
			result = PivotBuiltInStyles.PivotStyleDark4;
			break;
		case "PivotStyleDark5":
			result = PivotBuiltInStyles.PivotStyleDark5;
			break;
		case "PivotStyleDark6":
			result = PivotBuiltInStyles.PivotStyleDark6;
			break;
		case "PivotStyleDark7":
			result = PivotBuiltInStyles.PivotStyleDark7;
			break;
		case "PivotStyleDark8":
			result = PivotBuiltInStyles.PivotStyleDark8;
			break;
		case "PivotStyleDark9":
			result = PivotBuiltInStyles.PivotStyleDark9;
			break;
		case "PivotStyleDark10":
			result = PivotBuiltInStyles.PivotStyleDark10;
			break;
		case "PivotStyleDark11":
			result = PivotBuiltInStyles.PivotStyleDark11;
			break;
		case "PivotStyleDark12":
			result = PivotBuiltInStyles.PivotStyleDark12;
			break;
		case "PivotStyleDark13":
			result = PivotBuiltInStyles.PivotStyleDark13;
			break;
		case "PivotStyleDark14":
			result = PivotBuiltInStyles.PivotStyleDark14;
			break;
		case "PivotStyleDark15":
			result = PivotBuiltInStyles.PivotStyleDark15;
			break;
		case "PivotStyleDark16":
			result = PivotBuiltInStyles.PivotStyleDark16;
			break;
		case "PivotStyleDark17":
			result = PivotBuiltInStyles.PivotStyleDark17;
			break;
		case "PivotStyleDark18":
			result = PivotBuiltInStyles.PivotStyleDark18;
			break;
		case "PivotStyleDark19":
			result = PivotBuiltInStyles.PivotStyleDark19;
			break;
		case "PivotStyleDark20":
			result = PivotBuiltInStyles.PivotStyleDark20;
			break;
		case "PivotStyleDark21":
			result = PivotBuiltInStyles.PivotStyleDark21;
			break;
		case "PivotStyleDark22":
			result = PivotBuiltInStyles.PivotStyleDark22;
			break;
		case "PivotStyleDark23":
			result = PivotBuiltInStyles.PivotStyleDark23;
			break;
		case "PivotStyleDark24":
			result = PivotBuiltInStyles.PivotStyleDark24;
			break;
		case "PivotStyleDark25":
			result = PivotBuiltInStyles.PivotStyleDark25;
			break;
		case "PivotStyleDark26":
			result = PivotBuiltInStyles.PivotStyleDark26;
			break;
		case "PivotStyleDark27":
			result = PivotBuiltInStyles.PivotStyleDark27;
			break;
		case "PivotStyleDark28":
			result = PivotBuiltInStyles.PivotStyleDark28;
			break;
		}
		// Either the matched member or the PivotStyleMedium9 fallback is returned here. The method
		// never returns anything outside the 84 named members.
		return result;
	}

	/// <summary>
	/// Produces the text name for a style, the inverse of ParsePivotStyle. For each of the 84
	/// listed members, ParsePivotStyle(FormatPivotStyle(x)) gives back x. For example,
	/// PivotStyleDark7 becomes "PivotStyleDark7", which parses back to PivotStyleDark7. A null
	/// argument, or an enum value not named in the switch (such as one cast from an integer outside
	/// the declared members), yields "PivotStyleMedium9".
	/// </summary>
	internal static string FormatPivotStyle(PivotBuiltInStyles? style)
	{
		// The fallback is set before the null check so that both the null path and the no-match
		// path return it unchanged.
		string result = "PivotStyleMedium9";
		// The HasValue test and the later read both go through this one local.
		PivotBuiltInStyles? value = style;
		// When the argument is null, the switch is skipped entirely and the fallback is returned.
		if (value.HasValue)
		{
			// GetValueOrDefault returns the underlying enum value here, because HasValue has just
			// been confirmed. The default value it would otherwise supply never comes into play.
			switch (value.GetValueOrDefault())
			{
			// Dark1 sits ahead of the Medium group, while the other Dark members come after the
			// Light group. Placement does not affect behaviour, since enum case labels must be
			// distinct constants and only the matching one runs.
			case PivotBuiltInStyles.PivotStyleDark1:
				result = "PivotStyleDark1";
				break;
			case PivotBuiltInStyles.PivotStyleMedium1:
				result = "PivotStyleMedium1";
				break;
			case PivotBuiltInStyles.PivotStyleMedium2:
				result = "PivotStyleMedium2";
				break;
			case PivotBuiltInStyles.PivotStyleMedium3:
				result = "PivotStyleMedium3";
				break;
			case PivotBuiltInStyles.PivotStyleMedium4:
				result = "PivotStyleMedium4";
				break;
			case PivotBuiltInStyles.PivotStyleMedium5:
				result = "PivotStyleMedium5";
				break;
			case PivotBuiltInStyles.PivotStyleMedium6:
				result = "PivotStyleMedium6";
				break;
			case PivotBuiltInStyles.PivotStyleMedium7:
				result = "PivotStyleMedium7";
				break;
			case PivotBuiltInStyles.PivotStyleMedium8:
				result = "PivotStyleMedium8";
				break;
			// As in the parser, this explicit case yields the same string as the fallback. A null
			// argument and PivotStyleMedium9 therefore both produce "PivotStyleMedium9".
			case PivotBuiltInStyles.PivotStyleMedium9:
				result = "PivotStyleMedium9";
				break;
			case PivotBuiltInStyles.PivotStyleMedium10:
				result = "PivotStyleMedium10";
				break;
			case PivotBuiltInStyles.PivotStyleMedium11:
				result = "PivotStyleMedium11";
				break;
			case PivotBuiltInStyles.PivotStyleMedium12:
				result = "PivotStyleMedium12";
				break;
			case PivotBuiltInStyles.PivotStyleMedium13:
				result = "PivotStyleMedium13";
				break;
			case PivotBuiltInStyles.PivotStyleMedium14:
				result = "PivotStyleMedium14";
				break;
			case PivotBuiltInStyles.PivotStyleMedium15:
				result = "PivotStyleMedium15";
				break;
			case PivotBuiltInStyles.PivotStyleMedium16:
				result = "PivotStyleMedium16";
				break;
			case PivotBuiltInStyles.PivotStyleMedium17:
				result = "PivotStyleMedium17";
				break;
			case PivotBuiltInStyles.PivotStyleMedium18:
				result = "PivotStyleMedium18";
				break;
			case PivotBuiltInStyles.PivotStyleMedium19:
				result = "PivotStyleMedium19";
				break;
			case PivotBuiltInStyles.PivotStyleMedium20:
				result = "PivotStyleMedium20";
				break;
			case PivotBuiltInStyles.PivotStyleMedium21:
				result = "PivotStyleMedium21";
				break;
			case PivotBuiltInStyles.PivotStyleMedium22:
				result = "PivotStyleMedium22";
				break;
			case PivotBuiltInStyles.PivotStyleMedium23:
				result = "PivotStyleMedium23";
				break;
			case PivotBuiltInStyles.PivotStyleMedium24:
				result = "PivotStyleMedium24";
				break;
			case PivotBuiltInStyles.PivotStyleMedium25:
				result = "PivotStyleMedium25";
				break;
			case PivotBuiltInStyles.PivotStyleMedium26:
				result = "PivotStyleMedium26";
				break;
			case PivotBuiltInStyles.PivotStyleMedium27:
				result = "PivotStyleMedium27";
				break;
			case PivotBuiltInStyles.PivotStyleMedium28:
				result = "PivotStyleMedium28";
				break;
			// Light group, numbered 1 through 28. Each string is spelled exactly as
			// ParsePivotStyle expects, so the round trip holds.
			case PivotBuiltInStyles.PivotStyleLight1:
				result = "PivotStyleLight1";
				break;
			case PivotBuiltInStyles.PivotStyleLight2:
				result = "PivotStyleLight2";
				break;
			case PivotBuiltInStyles.PivotStyleLight3:
				result = "PivotStyleLight3";
				break;
			case PivotBuiltInStyles.PivotStyleLight4:
				result = "PivotStyleLight4";
				break;
			case PivotBuiltInStyles.PivotStyleLight5:
				result = "PivotStyleLight5";
				break;
			case PivotBuiltInStyles.PivotStyleLight6:
				result = "PivotStyleLight6";
				break;
			case PivotBuiltInStyles.PivotStyleLight7:
				result = "PivotStyleLight7";
				break;
			case PivotBuiltInStyles.PivotStyleLight8:
				result = "PivotStyleLight8";
				break;
			case PivotBuiltInStyles.PivotStyleLight9:
				result = "PivotStyleLight9";
				break;
			case PivotBuiltInStyles.PivotStyleLight10:
				result = "PivotStyleLight10";
				break;
			case PivotBuiltInStyles.PivotStyleLight11:
				result = "PivotStyleLight11";
				break;
			case PivotBuiltInStyles.PivotStyleLight12:
				result = "PivotStyleLight12";
				break;
			case PivotBuiltInStyles.PivotStyleLight13:
				result = "PivotStyleLight13";
				break;
			case PivotBuiltInStyles.PivotStyleLight14:
				result = "PivotStyleLight14";
				break;
			case PivotBuiltInStyles.PivotStyleLight15:
				result = "PivotStyleLight15";
				break;
			case PivotBuiltInStyles.PivotStyleLight16:
				result = "PivotStyleLight16";
				break;
			case PivotBuiltInStyles.PivotStyleLight17:
				result = "PivotStyleLight17";
				break;
			case PivotBuiltInStyles.PivotStyleLight18:
				result = "PivotStyleLight18";
				break;
			case PivotBuiltInStyles.PivotStyleLight19:
				result = "PivotStyleLight19";
				break;
			case PivotBuiltInStyles.PivotStyleLight20:
				result = "PivotStyleLight20";
				break;
			case PivotBuiltInStyles.PivotStyleLight21:
				result = "PivotStyleLight21";
				break;
			case PivotBuiltInStyles.PivotStyleLight22:
				result = "PivotStyleLight22";
				break;
			case PivotBuiltInStyles.PivotStyleLight23:
				result = "PivotStyleLight23";
				break;
			case PivotBuiltInStyles.PivotStyleLight24:
				result = "PivotStyleLight24";
				break;
			case PivotBuiltInStyles.PivotStyleLight25:
				result = "PivotStyleLight25";
				break;
			case PivotBuiltInStyles.PivotStyleLight26:
				result = "PivotStyleLight26";
				break;
			case PivotBuiltInStyles.PivotStyleLight27:
				result = "PivotStyleLight27";
				break;
			case PivotBuiltInStyles.PivotStyleLight28:
				result = "PivotStyleLight28";
				break;
			// The remaining Dark members, numbered 2 through 28. Dark1 is handled at the top of
			// the switch.
			case PivotBuiltInStyles.PivotStyleDark2:
				result = "PivotStyleDark2";
				break;
			case PivotBuiltInStyles.PivotStyleDark3:
				result = "PivotStyleDark3";
				break;
			case PivotBuiltInStyles.PivotStyleDark4:
				result = "PivotStyleDark4";
				break;
			case PivotBuiltInStyles.PivotStyleDark5:
				result = "PivotStyleDark5";
				break;
			case PivotBuiltInStyles.PivotStyleDark6:
				result = "PivotStyleDark6";
				break;
			case PivotBuiltInStyles.PivotStyleDark7:
				result = "PivotStyleDark7";
				break;
			case PivotBuiltInStyles.PivotStyleDark8:
				result = "PivotStyleDark8";
				break;
			case PivotBuiltInStyles.PivotStyleDark9:
				result = "PivotStyleDark9";
				break;
			case PivotBuiltInStyles.PivotStyleDark10:
				result = "PivotStyleDark10";
				break;
			case PivotBuiltInStyles.PivotStyleDark11:
				result = "PivotStyleDark11";
				break;
			case PivotBuiltInStyles.PivotStyleDark12:
				result = "PivotStyleDark12";
				break;
			case PivotBuiltInStyles.PivotStyleDark13:
				result = "PivotStyleDark13";
				break;
			case PivotBuiltInStyles.PivotStyleDark14:
				result = "PivotStyleDark14";
				break;
			case PivotBuiltInStyles.PivotStyleDark15:
				result = "PivotStyleDark15";
				break;
			case PivotBuiltInStyles.PivotStyleDark16:
				result = "PivotStyleDark16";
				break;
			case PivotBuiltInStyles.PivotStyleDark17:
				result = "PivotStyleDark17";
				break;
			case PivotBuiltInStyles.PivotStyleDark18:
				result = "PivotStyleDark18";
				break;
			case PivotBuiltInStyles.PivotStyleDark19:
				result = "PivotStyleDark19";
				break;
			case PivotBuiltInStyles.PivotStyleDark20:
				result = "PivotStyleDark20";
				break;
			case PivotBuiltInStyles.PivotStyleDark21:
				result = "PivotStyleDark21";
				break;
			case PivotBuiltInStyles.PivotStyleDark22:
				result = "PivotStyleDark22";
				break;
			case PivotBuiltInStyles.PivotStyleDark23:
				result = "PivotStyleDark23";
				break;
			case PivotBuiltInStyles.PivotStyleDark24:
				result = "PivotStyleDark24";
				break;
			case PivotBuiltInStyles.PivotStyleDark25:
				result = "PivotStyleDark25";
				break;
			case PivotBuiltInStyles.PivotStyleDark26:
				result = "PivotStyleDark26";
				break;
			case PivotBuiltInStyles.PivotStyleDark27:
				result = "PivotStyleDark27";
				break;
			case PivotBuiltInStyles.PivotStyleDark28:
				result = "PivotStyleDark28";
				break;
			}
		}
		// The result is always one of the 84 names accepted by ParsePivotStyle. It is never null,
		// whatever the input.
		return result;
	}
}
