/*
 * Maps names and format identifiers to numeric lcid values and turns those values into strings
 * read from one of two StyleRecord2 entries. The constructor fills two Hashtables once:
 * lcidByName, searched with a lowercased name, and indexByName, searched with an uppercased name.
 * EncodeCharacter, EncodeCharacterWithNames, LookupLocaleName, ResolveNameWithFallback and
 * SelectNameFromEntry all finish in GetNameByLcid. That method picks PrimaryEntry or
 * SecondaryEntry from a bool, asks CultureChecker.axlh and axli whether to read ayqu or ayqv, and
 * otherwise falls back to an element of ayqx chosen by GetDefaultIndex. When a FontFormat is
 * supplied, IsRecognizedPrefix decides that bool from the font's Identifier or Alias instead of
 * the caller.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Each instance builds its own two tables and starts with its own two new StyleRecord2 objects;
/// the tables are filled once in the constructor and the shown members only read them afterwards.
/// </summary>
internal class Lookup
{
	internal string Tag;
	/// <summary>
	/// Entry read by GetNameByLcid when primary is true; as an assignable internal field it can be
	/// replaced, and later lookups read whatever object it then holds.
	/// </summary>
	internal StyleRecord2 PrimaryEntry = new StyleRecord2();
	/// <summary>
	/// Entry read when primary is false, which includes the case where IsRecognizedPrefix returns
	/// false for a font's Identifier or Alias.
	/// </summary>
	internal StyleRecord2 SecondaryEntry = new StyleRecord2();
	/// <summary>
	/// Name-to-lcid table; GetLcidByName lowercases its argument before looking up, so a stored key
	/// can only be reached through its lowercase form.
	/// </summary>
	private Hashtable lcidByName = new Hashtable();
	/// <summary>
	/// Name-to-index table; GetIndexByName uppercases its argument, so a stored key can only be
	/// reached through its uppercase form.
	/// </summary>
	private Hashtable indexByName = new Hashtable();

	/// <summary>
	/// Both tables must be filled before any lookup runs. Hashtable.Add throws ArgumentException
	/// for a key already present, so construction succeeds only if every key added to a table is
	/// distinct.
	/// </summary>
	internal Lookup()
	{
		FillLcidTable();
		FillIndexTable();
	}

	internal int GetLcidByName(string name)
	{
		// Hashtable's indexer yields null for a missing key instead of throwing, and the check
		// below turns that into the -1 sentinel; a null name throws NullReferenceException at
		// ToLower. Values are stored boxed, so the cast unboxes them back to int.
		object value = lcidByName[name.ToLower()];
		if (value == null)
			return -1;
		return (int)value;
	}

	internal string EncodeCharacter(NumberFormatId id, bool primary)
	{
		// None is treated as UnitedStates, so EncodeCharacter(None, true) becomes
		// GetCharacterLcid(UnitedStates) = 1033 and then GetNameByLcid(1033, true).
		if (id == NumberFormatId.None)
			id = NumberFormatId.UnitedStates;
		int lcid = GetCharacterLcid(id);
		// An id missing from GetCharacterLcid's switch gives lcid 0, which is not -1, so
		// GetNameByLcid still runs the CultureChecker tests and returns null unless a field or
		// default index supplies a value.
		return GetNameByLcid(lcid, primary);
	}

	/// <summary>
	/// Works like EncodeCharacter, but the choice between PrimaryEntry and SecondaryEntry comes
	/// from the font rather than from the caller.
	/// </summary>
	internal string EncodeCharacterWithNames(NumberFormatId id, FontFormat font)
	{
		if (id == NumberFormatId.None)
			id = NumberFormatId.UnitedStates;
		int lcid = GetCharacterLcid(id);
		// Primary is the default and changes only when the lcid passes a CultureChecker test and
		// the matching font string is non-empty. Because && short-circuits, font is dereferenced
		// only after axlh or axli returns true, so a null font causes no error when both return
		// false.
		bool primary = true;
		// When axlh is true but Identifier is null or empty, the whole first condition fails, so
		// the else-if still tries axli together with Alias.
		if (CultureChecker.axlh(lcid) && !string.IsNullOrEmpty(font.Identifier))
			primary = IsRecognizedPrefix(font.Identifier);
		else if (CultureChecker.axli(lcid) && !string.IsNullOrEmpty(font.Alias))
			primary = IsRecognizedPrefix(font.Alias);
		return GetNameByLcid(lcid, primary);
	}

	/// <summary>
	/// Compares up to three characters of value, starting at its second character (index 1),
	/// against the start of a string from RecordTableEnumerator.b, using a culture-sensitive
	/// comparison. The result is true only when the first comparison differs and the second one
	/// matches; every other outcome gives false.
	/// </summary>
	internal bool IsRecognizedPrefix(string value)
	{
		if (string.Compare(value, 1, RecordTableEnumerator.b("", 10), 0, 3) == 0)
			return false;
		if (string.Compare(value, 1, RecordTableEnumerator.b("", 10), 0, 3) == 0)
			return true;
		return false;
	}

	/// <summary>
	/// Maps a name to a value produced by RecordTableEnumerator.b("", 19), or returns fallback
	/// unchanged (possibly null) when nothing matches. name must be non-null and at least two
	/// characters long, or Substring(0, 2) throws before any check runs.
	/// </summary>
	internal static string NormalizeName(string name, string fallback)
	{
		// First pass: a two-character prefix match replaces the whole name with a fixed value, so
		// that the exact checks below can handle it. Both prefix checks run in turn, so the second
		// one sees the result of the first.
		if (name.Substring(0, 2) == RecordTableEnumerator.b("", 19))
			name = RecordTableEnumerator.b("", 19);
		if (name.Substring(0, 2) == RecordTableEnumerator.b("", 19))
			name = RecordTableEnumerator.b("", 19);

		// Second pass: exact, case-sensitive comparisons tried in order, where the first match
		// decides the returned value.
		if (name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		if (name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		if (name == RecordTableEnumerator.b("", 19) || name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		if (name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		if (name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		if (name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		if (name == RecordTableEnumerator.b("", 19))
			return RecordTableEnumerator.b("", 19);
		// Reached only when none of the exact comparisons matched.
		return fallback;
	}

	/// <summary>
	/// Has the same two-pass shape as NormalizeName but uses values from
	/// RecordTableEnumerator.b("", 17). The prefix step is an if/else-if, so at most one prefix
	/// replacement happens. The same non-null and minimum-length rules apply to name, and fallback
	/// is returned as given when nothing matches.
	/// </summary>
	internal static string ResolveName(string name, string fallback)
	{
		if (name.Substring(0, 2) == RecordTableEnumerator.b("", 17))
			name = RecordTableEnumerator.b("", 17);
		else if (name.Substring(0, 2) == RecordTableEnumerator.b("", 17))
			name = RecordTableEnumerator.b("", 17);

		// Exact comparisons tried in order, where the first match wins.
		if (name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		if (name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		if (name == RecordTableEnumerator.b("", 17) || name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		if (name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		if (name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		if (name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		if (name == RecordTableEnumerator.b("", 17))
			return RecordTableEnumerator.b("", 17);
		// Reached only when no exact comparison matched.
		return fallback;
	}

	/// <summary>
	/// Pure switch from format id to lcid, where any id not listed gives 0, including None when
	/// this is called directly. Two ids share a value: UnitedKingdom and India both give 9, so with
	/// the same entry state they resolve to the same string.
	/// </summary>
	internal static int GetCharacterLcid(NumberFormatId id)
	{
		switch (id)
		{
			case NumberFormatId.UnitedStates:
				return 1033;
			case NumberFormatId.Canada:
				return 4105;
			case NumberFormatId.Russia:
				return 25;
			case NumberFormatId.France:
				return 12;
			case NumberFormatId.Spain:
				return 10;
			case NumberFormatId.Italy:
				return 16;
			case NumberFormatId.UnitedKingdom:
				return 9;
			case NumberFormatId.Germany:
				return 7;
			case NumberFormatId.Australia:
				return 3081;
			case NumberFormatId.China:
				return 2052;
			case NumberFormatId.India:
				return 9;
			// 0 differs from the -1 not-found sentinel, so GetNameByLcid does not return early for
			// it.
			default:
				return 0;
		}
	}

	/// <summary>
	/// Uses the same lookup pattern as GetLcidByName but uppercases the argument. A missing name
	/// gives -1, and a null name throws at ToUpper.
	/// </summary>
	internal int GetIndexByName(string name)
	{
		object value = indexByName[name.ToUpper()];
		if (value == null)
			return -1;
		return (int)value;
	}

	/// <summary>
	/// Gives a fallback index into ayqx for a few lcids: 17 and 1041 share 51, 1028 gives 42 and
	/// 2052 gives 41. Every other lcid gives -1, which GetNameByLcid turns into null.
	/// </summary>
	private int GetDefaultIndex(int lcid)
	{
		switch (lcid)
		{
			case 17:
			case 1041:
				return 51;
			case 1028:
				return 42;
			case 2052:
				return 41;
			default:
				return -1;
		}
	}

	/// <summary>
	/// Loads the name-to-lcid pairs, where each key comes from RecordTableEnumerator.b and each
	/// value is what GetLcidByName later returns for that key.
	/// </summary>
	private void FillLcidTable()
	{
		lcidByName.Add(RecordTableEnumerator.b("", 13), 54);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1078);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 28);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1052);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5121);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 15361);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3073);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2049);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 11265);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 13313);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 12289);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4097);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 6145);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 8193);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 16385);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1025);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 10241);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 7169);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 14337);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 9217);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 43);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1067);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 44);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2092);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1068);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 45);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1069);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 35);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1059);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1026);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1027);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3076);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5124);
		// 2052 matches the China case of GetCharacterLcid and has default index 41, so a name
		// stored here falls back to ayqx[41] when neither CultureChecker field supplies a value.
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2052);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4100);
		// 1028 has default index 42 in GetDefaultIndex.
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1028);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 31748);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 26);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1050);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1029);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 6);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1030);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 101);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1125);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 19);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2067);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1043);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 9);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3081);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 10249);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4105);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 9225);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 6153);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 8201);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5129);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 13321);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 7177);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 11273);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2057);
		// This is the lcid GetCharacterLcid returns for UnitedStates, so this name and
		// EncodeCharacter(UnitedStates, ...) resolve to the same string for the same entry.
		// GetDefaultIndex has no case for it, so the result depends only on ayqu or ayqv.
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1033);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 12297);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 37);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1061);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 56);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1080);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 41);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1065);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 11);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1035);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 12);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2060);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3084);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1036);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5132);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 6156);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4108);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 86);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1110);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 55);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1079);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 7);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3079);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1031);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5127);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4103);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2055);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 8);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1032);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 71);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1095);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 13);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1037);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 57);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1081);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 14);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1038);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 15);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1039);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 33);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1057);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 16);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1040);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2064);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 17);
		// 1041, like 17 just above, falls back to ayqx[51].
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1041);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 75);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1099);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 63);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1087);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 87);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1111);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 18);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1042);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 64);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1088);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 38);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1062);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 39);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1063);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 47);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1071);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 62);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2110);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1086);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 78);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1102);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 80);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1104);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 20);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1044);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2068);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 21);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1045);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 22);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1046);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2070);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 70);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1094);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 24);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1048);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 25);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1049);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 79);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1103);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3098);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2074);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 27);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1051);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 36);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1060);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 10);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 11274);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 16394);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 13322);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 9226);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 5130);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 7178);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 12298);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 17418);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 4106);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 18442);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2058);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 19466);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 6154);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 15370);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 10250);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 20490);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 3082);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 14346);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 8202);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 65);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1089);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 29);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2077);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1053);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 90);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1114);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 73);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1097);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 68);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1092);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 74);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1098);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 30);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1054);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 31);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1055);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 34);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1058);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 32);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1056);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 67);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 2115);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1091);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 42);
		lcidByName.Add(RecordTableEnumerator.b("", 13), 1066);
	}

	/// <summary>
	/// Loads name-to-index pairs with ascending int values starting at 1. GetIndexByName returns
	/// these values, and -1 for any name that is not stored here.
	/// </summary>
	private void FillIndexTable()
	{
		indexByName.Add(RecordTableEnumerator.b("", 14), 1);
		indexByName.Add(RecordTableEnumerator.b("", 14), 2);
		indexByName.Add(RecordTableEnumerator.b("", 14), 3);
		indexByName.Add(RecordTableEnumerator.b("", 14), 4);
		indexByName.Add(RecordTableEnumerator.b("", 14), 5);
		indexByName.Add(RecordTableEnumerator.b("", 14), 6);
		indexByName.Add(RecordTableEnumerator.b("", 14), 7);
		indexByName.Add(RecordTableEnumerator.b("", 14), 8);
		indexByName.Add(RecordTableEnumerator.b("", 14), 9);
		indexByName.Add(RecordTableEnumerator.b("", 14), 10);
		indexByName.Add(RecordTableEnumerator.b("", 14), 11);
		indexByName.Add(RecordTableEnumerator.b("", 14), 12);
		indexByName.Add(RecordTableEnumerator.b("", 14), 13);
		indexByName.Add(RecordTableEnumerator.b("", 14), 14);
		indexByName.Add(RecordTableEnumerator.b("", 14), 15);
		indexByName.Add(RecordTableEnumerator.b("", 14), 16);
		indexByName.Add(RecordTableEnumerator.b("", 14), 17);
		indexByName.Add(RecordTableEnumerator.b("", 14), 18);
		indexByName.Add(RecordTableEnumerator.b("", 14), 19);
		indexByName.Add(RecordTableEnumerator.b("", 14), 20);
		indexByName.Add(RecordTableEnumerator.b("", 14), 21);
		indexByName.Add(RecordTableEnumerator.b("", 14), 22);
		indexByName.Add(RecordTableEnumerator.b("", 14), 23);
		indexByName.Add(RecordTableEnumerator.b("", 14), 24);
		indexByName.Add(RecordTableEnumerator.b("", 14), 25);
		indexByName.Add(RecordTableEnumerator.b("", 14), 26);
		indexByName.Add(RecordTableEnumerator.b("", 14), 27);
		indexByName.Add(RecordTableEnumerator.b("", 14), 28);
		indexByName.Add(RecordTableEnumerator.b("", 14), 29);
		indexByName.Add(RecordTableEnumerator.b("", 14), 30);
		indexByName.Add(RecordTableEnumerator.b("", 14), 31);
		indexByName.Add(RecordTableEnumerator.b("", 14), 32);
		indexByName.Add(RecordTableEnumerator.b("", 14), 33);
		indexByName.Add(RecordTableEnumerator.b("", 14), 34);
		indexByName.Add(RecordTableEnumerator.b("", 14), 35);
		indexByName.Add(RecordTableEnumerator.b("", 14), 36);
		indexByName.Add(RecordTableEnumerator.b("", 14), 37);
		indexByName.Add(RecordTableEnumerator.b("", 14), 38);
		indexByName.Add(RecordTableEnumerator.b("", 14), 39);
		indexByName.Add(RecordTableEnumerator.b("", 14), 40);
		indexByName.Add(RecordTableEnumerator.b("", 14), 41);
		indexByName.Add(RecordTableEnumerator.b("", 14), 42);
		indexByName.Add(RecordTableEnumerator.b("", 14), 43);
		indexByName.Add(RecordTableEnumerator.b("", 14), 44);
		indexByName.Add(RecordTableEnumerator.b("", 14), 45);
		indexByName.Add(RecordTableEnumerator.b("", 14), 46);
		indexByName.Add(RecordTableEnumerator.b("", 14), 47);
		indexByName.Add(RecordTableEnumerator.b("", 14), 48);
		indexByName.Add(RecordTableEnumerator.b("", 14), 49);
		indexByName.Add(RecordTableEnumerator.b("", 14), 50);
		indexByName.Add(RecordTableEnumerator.b("", 14), 51);
		indexByName.Add(RecordTableEnumerator.b("", 14), 52);
		indexByName.Add(RecordTableEnumerator.b("", 14), 53);
		indexByName.Add(RecordTableEnumerator.b("", 14), 54);
		indexByName.Add(RecordTableEnumerator.b("", 14), 55);
		indexByName.Add(RecordTableEnumerator.b("", 14), 56);
		indexByName.Add(RecordTableEnumerator.b("", 14), 57);
		indexByName.Add(RecordTableEnumerator.b("", 14), 58);
		indexByName.Add(RecordTableEnumerator.b("", 14), 59);
		indexByName.Add(RecordTableEnumerator.b("", 14), 60);
		indexByName.Add(RecordTableEnumerator.b("", 14), 61);
		indexByName.Add(RecordTableEnumerator.b("", 14), 62);
		indexByName.Add(RecordTableEnumerator.b("", 14), 63);
		indexByName.Add(RecordTableEnumerator.b("", 14), 64);
		indexByName.Add(RecordTableEnumerator.b("", 14), 65);
		indexByName.Add(RecordTableEnumerator.b("", 14), 66);
		indexByName.Add(RecordTableEnumerator.b("", 14), 67);
		indexByName.Add(RecordTableEnumerator.b("", 14), 68);
		indexByName.Add(RecordTableEnumerator.b("", 14), 69);
		indexByName.Add(RecordTableEnumerator.b("", 14), 70);
		indexByName.Add(RecordTableEnumerator.b("", 14), 71);
		indexByName.Add(RecordTableEnumerator.b("", 14), 72);
		indexByName.Add(RecordTableEnumerator.b("", 14), 73);
		indexByName.Add(RecordTableEnumerator.b("", 14), 74);
		indexByName.Add(RecordTableEnumerator.b("", 14), 75);
		indexByName.Add(RecordTableEnumerator.b("", 14), 76);
		indexByName.Add(RecordTableEnumerator.b("", 14), 77);
		indexByName.Add(RecordTableEnumerator.b("", 14), 78);
		indexByName.Add(RecordTableEnumerator.b("", 14), 79);
		indexByName.Add(RecordTableEnumerator.b("", 14), 80);
		indexByName.Add(RecordTableEnumerator.b("", 14), 81);
		indexByName.Add(RecordTableEnumerator.b("", 14), 82);
		indexByName.Add(RecordTableEnumerator.b("", 14), 83);
		indexByName.Add(RecordTableEnumerator.b("", 14), 84);
		indexByName.Add(RecordTableEnumerator.b("", 14), 85);
		indexByName.Add(RecordTableEnumerator.b("", 14), 86);
		indexByName.Add(RecordTableEnumerator.b("", 14), 87);
		indexByName.Add(RecordTableEnumerator.b("", 14), 88);
		indexByName.Add(RecordTableEnumerator.b("", 14), 89);
		indexByName.Add(RecordTableEnumerator.b("", 14), 90);
		indexByName.Add(RecordTableEnumerator.b("", 14), 91);
		indexByName.Add(RecordTableEnumerator.b("", 14), 92);
		indexByName.Add(RecordTableEnumerator.b("", 14), 93);
		indexByName.Add(RecordTableEnumerator.b("", 14), 94);
		indexByName.Add(RecordTableEnumerator.b("", 14), 95);
		indexByName.Add(RecordTableEnumerator.b("", 14), 96);
		indexByName.Add(RecordTableEnumerator.b("", 14), 97);
		indexByName.Add(RecordTableEnumerator.b("", 14), 98);
		indexByName.Add(RecordTableEnumerator.b("", 14), 99);
		indexByName.Add(RecordTableEnumerator.b("", 14), 100);
		indexByName.Add(RecordTableEnumerator.b("", 14), 101);
		indexByName.Add(RecordTableEnumerator.b("", 14), 102);
		indexByName.Add(RecordTableEnumerator.b("", 14), 103);
		indexByName.Add(RecordTableEnumerator.b("", 14), 104);
		indexByName.Add(RecordTableEnumerator.b("", 14), 105);
		indexByName.Add(RecordTableEnumerator.b("", 14), 106);
		indexByName.Add(RecordTableEnumerator.b("", 14), 107);
		indexByName.Add(RecordTableEnumerator.b("", 14), 109);
		indexByName.Add(RecordTableEnumerator.b("", 14), 110);
		indexByName.Add(RecordTableEnumerator.b("", 14), 111);
		indexByName.Add(RecordTableEnumerator.b("", 14), 112);
		indexByName.Add(RecordTableEnumerator.b("", 14), 113);
		indexByName.Add(RecordTableEnumerator.b("", 14), 114);
		indexByName.Add(RecordTableEnumerator.b("", 14), 115);
		indexByName.Add(RecordTableEnumerator.b("", 14), 116);
		indexByName.Add(RecordTableEnumerator.b("", 14), 117);
		indexByName.Add(RecordTableEnumerator.b("", 14), 118);
		indexByName.Add(RecordTableEnumerator.b("", 14), 119);
		indexByName.Add(RecordTableEnumerator.b("", 14), 120);
		indexByName.Add(RecordTableEnumerator.b("", 14), 121);
		indexByName.Add(RecordTableEnumerator.b("", 14), 122);
		indexByName.Add(RecordTableEnumerator.b("", 14), 123);
		indexByName.Add(RecordTableEnumerator.b("", 14), 124);
		indexByName.Add(RecordTableEnumerator.b("", 14), 125);
		indexByName.Add(RecordTableEnumerator.b("", 14), 126);
		indexByName.Add(RecordTableEnumerator.b("", 14), 127);
		indexByName.Add(RecordTableEnumerator.b("", 14), 128);
		indexByName.Add(RecordTableEnumerator.b("", 14), 129);
		indexByName.Add(RecordTableEnumerator.b("", 14), 130);
		indexByName.Add(RecordTableEnumerator.b("", 14), 131);
		indexByName.Add(RecordTableEnumerator.b("", 14), 132);
		indexByName.Add(RecordTableEnumerator.b("", 14), 133);
		indexByName.Add(RecordTableEnumerator.b("", 14), 134);
		indexByName.Add(RecordTableEnumerator.b("", 14), 135);
		// 136 is the largest value stored in this table.
		indexByName.Add(RecordTableEnumerator.b("", 14), 136);
	}

	/// <summary>
	/// Uses name when it is not null and fallback only when name is null; an empty string is not
	/// null and is looked up as it is. The chosen value then goes to LookupLocaleName with the
	/// caller's primary flag.
	/// </summary>
	internal string ResolveNameWithFallback(string name, string fallback, bool primary)
	{
		string value = name != null ? name : fallback;
		return LookupLocaleName(value, primary);
	}

	/// <summary>
	/// Returns null for a null name or for a name missing from lcidByName, so GetNameByLcid is
	/// reached only with an lcid found in the table.
	/// </summary>
	internal string LookupLocaleName(string name, bool primary)
	{
		if (name == null)
			return null;
		int lcid = GetLcidByName(name);
		if (lcid == -1)
			return null;
		return GetNameByLcid(lcid, primary);
	}

	/// <summary>
	/// Combines ResolveNameWithFallback's null handling with EncodeCharacterWithNames's font-driven
	/// choice of entry. A null or unknown name returns null before font is ever touched.
	/// </summary>
	internal string SelectNameFromEntry(string name, string fallback, FontFormat font)
	{
		string value = name != null ? name : fallback;
		if (value == null)
			return null;
		int lcid = GetLcidByName(value);
		if (lcid == -1)
			return null;
		// Same rule as in EncodeCharacterWithNames: primary stays true unless a CultureChecker
		// test passes with a non-empty font string, and font is dereferenced only after such a
		// test returns true.
		bool primary = true;
		if (CultureChecker.axlh(lcid) && !string.IsNullOrEmpty(font.Identifier))
			primary = IsRecognizedPrefix(font.Identifier);
		else if (CultureChecker.axli(lcid) && !string.IsNullOrEmpty(font.Alias))
			primary = IsRecognizedPrefix(font.Alias);
		return GetNameByLcid(lcid, primary);
	}

	/// <summary>
	/// Picks the entry by primary, then reads ayqu when axlh accepts the lcid, or else ayqv when
	/// axli does. Otherwise it uses ayqx at GetDefaultIndex(lcid). Example: lcid 2052 with no
	/// non-null field value returns (string)entry.ayqx[41], while 1033 in the same situation
	/// returns null because its default index is -1.
	/// </summary>
	private string GetNameByLcid(int lcid, bool primary)
	{
		// -1 is the not-found sentinel from the name lookups.
		if (lcid == -1)
			return null;
		StyleRecord2 entry = primary ? PrimaryEntry : SecondaryEntry;
		string result = null;
		if (CultureChecker.axlh(lcid))
			result = entry.ayqu;
		else if (CultureChecker.axli(lcid))
			result = entry.ayqv;
		// A non-null field value wins even when it is empty; only null falls through to the
		// default index.
		if (result != null)
			return result;
		int index = GetDefaultIndex(lcid);
		if (index == -1)
			return null;
		// The cast throws InvalidCastException if that element is a non-string object, and a null
		// element comes back as null.
		return (string)entry.ayqx[index];
	}
}
