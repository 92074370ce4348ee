/// <summary>
/// Keeps a workbook's number formats in two tables: a sorted list keyed by numeric index and a
/// dictionary keyed by format string, with Register writing to both. Formats enter as
/// FormatRecords, as index and string pairs placed at a fixed index, or as new strings that
/// AddFormat places above a reserved range. GetRecordsToSave picks which records get written, and
/// both Merge overloads copy formats from another collection and return a map from old to new
/// indexes. InitFormatGroups has to run before GetFormatForNumber, FindMatchingFormat or
/// DetectFormat, because those methods pick an index array from formatGroups and then read format
/// strings from formatsByIndex at those indexes.
/// </summary>
internal class NumberFormatCollection: MellaRio.Core.Spreadsheet.XlsObject
{
#region Static and Const code

public const string DecimalSeparator = ".";

public const string ThousandSeparator = ",";

public const string PercentSign = "%";

public const string FractionSeparator = "/";

public const string DateKeyword = "date";

public const string TimeSeparator = ":";

public const string ExponentSign = "E";

public const string MinusSign = "-";

public const string CurrencySign = "$";

private const int JapaneseCountryCode = 81;

private const int ChineseCountryCode = 86;

/// <summary>
/// Extra strings that InitFormatGroups registers through AddFormat and appends to the group that
/// begins with indexes 14, 15, 16, 17 and 22.
/// </summary>
private string[] additionalDateFormats;

/// <summary>
/// Floor for indexes that AddFormat creates: a new index is always greater than this value, even
/// when every existing key is lower.
/// </summary>
private int lastReservedIndex;

/// <summary>
/// Built-in strings where each array position is the index under which AddDefaultFormats registers
/// it. GetRecordsToSave compares current strings against these positions to decide what to write
/// for versions other than 97 to 2003.
/// </summary>
private string[] defaultFormatStrings;

#endregion
#region Instance code

/// <summary>
/// Sorted by index, so AddFormat reads the last key as the highest index and GetRecordsToSave can
/// walk the positions that follow key 49.
/// </summary>
private MellaRio.Core.Spreadsheet.TypedSortedListEx<int, FormatReference> formatsByIndex =
	new MellaRio.Core.Spreadsheet.TypedSortedListEx<int, FormatReference>();

/// <summary>
/// The first format registered with a given string keeps this slot, so a later format with the same
/// string is reachable only through formatsByIndex, and AddFormat returns the first index.
/// </summary>
private System.Collections.Generic.Dictionary<string, FormatReference> formatsByString =
	new System.Collections.Generic.Dictionary<string, FormatReference>();

/// <summary>
/// Created on first use by GetParser and reset to null in Clone, so a copy builds its own parser.
/// </summary>
private FormatParser parser;

/// <summary>
/// Named index arrays filled once by InitFormatGroups. The detection methods pick entries by
/// position (group[0], group[1] and so on), so the order inside each array matters.
/// </summary>
private System.Collections.Generic.Dictionary<string, int[]> formatGroups =
	new System.Collections.Generic.Dictionary<string, int[]>();

/// <summary>
/// Parallel with SourceIndexes and filled by AddAndMap: entry i is the index assigned in this
/// collection, and entry i of SourceIndexes is the incoming index it stands for.
/// </summary>
internal System.Collections.Generic.IList<int> AddedIndexes =
	new System.Collections.Generic.List<int>();

internal System.Collections.Generic.IList<int> SourceIndexes =
	new System.Collections.Generic.List<int>();

/// <summary>
/// Only fills the string tables. No format is registered until AddDefaultFormats, Add or AddFormat
/// is called.
/// </summary>
public NumberFormatCollection(AppContext application, object parent):
	base(application, parent)
{
	additionalDateFormats = new string[]
	{
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)
	};

	// Indexes up to and including this value stay reserved for formats placed at fixed indexes;
	// see AddFormat.
	lastReservedIndex = 163;

	// Fifty entries, registered by AddDefaultFormats at indexes 0 through 49 in order.
	defaultFormatStrings = new string[]
	{
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)
	};
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public FormatReference GetItem(int index)
{
	// Looks up by index key, not by position in the sorted list; positions are read with
	// GetByIndex elsewhere.
	return formatsByIndex[index];
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public FormatReference GetItem(string formatString)
{
	// The dictionary indexer throws KeyNotFoundException for a string that was never registered;
	// Contains or FindOrAddFormat avoid that.
	return formatsByString[formatString];
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public FormatParser GetParser()
{
	// Built lazily and reused on later calls, with ReservedHandle cast to AppHost.
	if (parser == null)
		parser = new FormatParser((AppHost) ReservedHandle, this);

	return parser;
}

public void Serialize(
	MellaRio.Core.Parser.Biff_Records.RecordArrayList records)
{
	if (records == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

	// Always writes the 97 to 2003 selection and appends to the caller's list instead of replacing
	// its contents.
	records.AddRange(GetRecordsToSave(MellaRio.ExcelVersion.Version97to2003));
}

public void Add(FormatRecord record)
{
	if (record == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

	// The reference takes its index and string from the record itself.
	FormatReference temp = new FormatReference((AppHost) ReservedHandle, this, record);

	record.GetIndex();
	Register(temp);
}

/// <summary>
/// Finds or creates the string here through AddFormat. When the index it lands on differs from the
/// caller's index, the pair is recorded for remapping. Example: source index 5 with a string
/// already held at 170 appends 170 to AddedIndexes and 5 to SourceIndexes; if it already sits at 5,
/// nothing is recorded. An empty string or a negative index is ignored without error.
/// </summary>
internal void AddAndMap(int index, string formatString, bool flag)
{
	if (formatString == null || 0 == formatString.Length)
		return;

	if (0 > index)
		return;

	int tempColumnInternal = AddFormat(formatString);

	if (index == tempColumnInternal)
		return;

	AddedIndexes.Add(tempColumnInternal);
	SourceIndexes.Add(index);
}

/// <summary>
/// Places the format at the caller's index and overwrites whatever was there, unlike AddFormat,
/// which chooses the index. An empty string or a negative index is silently ignored.
/// </summary>
internal void Add(int index, string formatString)
{
	if (formatString == null || 0 == formatString.Length)
		return;

	if (0 > index)
		return;

	FormatReference a = new FormatReference((AppHost)
		  ReservedHandle, this, index, formatString);

	Register(a);
}

/// <summary>
/// The index slot is always overwritten, but the string slot is written only the first time a
/// string is seen. Example: registering the same string at 170 and then at 171 keeps both indexes,
/// while formatsByString still points to 170.
/// </summary>
private void Register(FormatReference format)
{
	if (format == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

	formatsByIndex[format.GetIndex()] = format;

	if (formatsByString.ContainsKey(format.GetFormatString()))
		return;

	formatsByString[format.GetFormatString()] = format;
}

/// <exclude />
public NumberFormatCollection Clone(object parent)
{
	// MemberwiseClone is shallow, so formatGroups, AddedIndexes, SourceIndexes and the string
	// arrays stay shared with the original. Only the parser and the two format tables are replaced
	// below.
	NumberFormatCollection result = (NumberFormatCollection) MemberwiseClone();

	result.SetParent(parent);
	result.parser = null;
	result.formatsByIndex =
		new MellaRio.Core.Spreadsheet.TypedSortedListEx<int, FormatReference>();
	result.formatsByString = new System.Collections.Generic.Dictionary<string, FormatReference>();

	foreach (System.Collections.Generic.KeyValuePair
		<int, FormatReference> temp in formatsByIndex)
	{
		FormatReference newEt = temp.Value;

		// Each format is cloned with the new collection as its owner, so entries in the copy do
		// not refer back to the original.
		newEt = (FormatReference) newEt.Clone(result);
		result.formatsByIndex.Add(temp.Key, newEt);
		result.formatsByString.Add(newEt.GetFormatString(),
			newEt);
	}

	return result;
}

/// <exclude />
public int AddFormat(string formatString)
{
#region Arguments checking

	if (formatString == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

	if (0 == formatString.Length)
		throw new System.ArgumentException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

#endregion

	// An existing string returns its first registered index without creating a record, which makes
	// repeated calls with the same string idempotent.
	if (Contains(formatString))
		return formatsByString[formatString].GetIndex();

	int count = formatsByIndex.Count;
	// Because the list is sorted by key, the last position holds the highest index in use.
	int result = formatsByIndex.GetKey(count - 1);

	// Example: a highest key of 49 is raised to 163 and gives 164; a highest key of 170 gives 171.
	if (result < lastReservedIndex)
		result = lastReservedIndex;

	result++;

	FormatRecord et = (FormatRecord)
		 RecordFactory.GetRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Format);

	et.SetFormatString(formatString);
	et.SetIndex(result);
	// Going through Add(FormatRecord) registers the new record in both tables, so later Contains
	// calls find the string.
	Add(et);

	return result;
}

/// <exclude />
public bool Contains(string formatString)
{
	// Returns false for null or empty input instead of throwing, unlike AddFormat.
	if (formatString == null || 0 == formatString.Length)
		return false;

	return formatsByString.ContainsKey(formatString);
}

public int FindOrAddFormat(string formatString)
{
	FormatReference temp;

	// A null string makes the dictionary throw ArgumentNullException; an empty string reaches
	// AddFormat, which throws ArgumentException.
	if (!formatsByString.TryGetValue(formatString, out temp))
	{
		  return AddFormat(formatString);
	}

	return temp.GetIndex();
}

/// <summary>
/// Reuses one scratch record and sets its index and string on every pass. Because j and index both
/// advance with i, entry k of defaultFormatStrings goes to index k.
/// </summary>
public void AddDefaultFormats()
{
	FormatRecord temp = (FormatRecord) RecordFactory.GetRecord(
		MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Format);

	int j = 0;
	int index = 0;

	for (int i = 0, count = defaultFormatStrings.Length; i < count; i++, index++)
	{
		temp.SetIndex(j);
		temp.SetFormatString(defaultFormatStrings[index]);

		// Skips indexes that are already taken, so formats loaded earlier keep their strings. The
		// clone is needed because the scratch record is changed on the next pass.
		if (!formatsByIndex.Contains(temp.GetIndex()))
			Add((FormatRecord) temp.Clone());

		j++;
	}
}

/// <exclude />
internal System.Collections.Generic.List<FormatRecord> GetRecordsToSave(
	MellaRio.ExcelVersion version)
{
	System.Collections.Generic.List<FormatRecord> result =
		new System.Collections.Generic.List<FormatRecord>();

	// For 97 to 2003, indexes 5, 6, 7, 8, 42, 41, 44 and 43 are always written in that order.
	// Other versions write index 1 and those same indexes only when their string differs from the
	// built-in entry.
	if (version == MellaRio.ExcelVersion.Version97to2003)
	{
		result.Add(GetItem(5).GetRecord());
		result.Add(GetItem(6).GetRecord());
		result.Add(GetItem(7).GetRecord());
		result.Add(GetItem(8).GetRecord());
		result.Add(GetItem(42).GetRecord());
		result.Add(GetItem(41).GetRecord());
		result.Add(GetItem(44).GetRecord());
		result.Add(GetItem(43).GetRecord());
	}
	else
	{
		if (GetItem(1).GetFormatString() != defaultFormatStrings[1])
		{
			result.Add(GetItem(1).GetRecord());
		}

		if (GetItem(5).GetFormatString() != defaultFormatStrings[5])
		{
			result.Add(GetItem(5).GetRecord());
		}

		if (GetItem(6).GetFormatString() != defaultFormatStrings[6])
		{
			result.Add(GetItem(6).GetRecord());
		}

		if (GetItem(7).GetFormatString() != defaultFormatStrings[7])
		{
			result.Add(GetItem(7).GetRecord());
		}

		if (GetItem(8).GetFormatString() != defaultFormatStrings[8])
		{
			result.Add(GetItem(8).GetRecord());
		}

		if (GetItem(41).GetFormatString() != 
			defaultFormatStrings[41])
		{
			result.Add(GetItem(41).GetRecord());
		}

		if (GetItem(42).GetFormatString() != 
			defaultFormatStrings[42])
		{
			result.Add(GetItem(42).GetRecord());
		}

		if (GetItem(44).GetFormatString() != 
			defaultFormatStrings[44])
		{
			result.Add(GetItem(44).GetRecord());
		}

		if (GetItem(43).GetFormatString() != 
			defaultFormatStrings[43])
		{
			result.Add(GetItem(43).GetRecord());
		}
	}

	// Custom formats are collected afterwards: positions after key 49 in ascending order, keeping
	// only indexes of 82 or more. Example: keys 49, 50, 164, 170 write 164 and 170 but skip 50. If
	// key 49 is absent, only the fixed selection is returned.
	int etID = formatsByIndex.IndexOfKey(49);
	int et_count = formatsByIndex.Count;

	if (etID < 0)
		return result;

	for (int cur_et_index = etID + 1; cur_et_index < et_count; cur_et_index++)
	{
		FormatReference et = formatsByIndex.GetByIndex(cur_et_index);

		if (et.GetIndex() < 82)
			continue;

		result.Add(et.GetRecord());
	}

	return result;
}

/// <summary>
/// Adds every format of source here by string and maps each source index to the local index.
/// Example: source index 164 whose string already sits here at 170 yields the pair 164 to 170.
/// Source indexes are unique keys, so Add on the result never sees a duplicate.
/// </summary>
public System.Collections.Generic.Dictionary
	<int, int> Merge(NumberFormatCollection source)
{
	System.Collections.Generic.Dictionary<int,
		int> result = null;

	if (source == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));

	result = new System.Collections.Generic.Dictionary<int, int>();

	MellaRio.Core.Spreadsheet.TypedSortedListEx<int,
		FormatReference> at = source.formatsByIndex;

	// Walks source by position and uses the source's own count, not this collection's.
	for (int i = 0, count = source.GetCount(); i < count; i++)
	{
		FormatReference other_OAM = at.GetByIndex(i);
		int myOAM_ID = other_OAM.GetIndex();
		int my_OAM_ID = AddFormat(other_OAM);

		result.Add(myOAM_ID, my_OAM_ID);
	}

	return result;
}

/// <summary>
/// Only the keys of usedIndexes are used, and their values are ignored. Each key is unboxed as an
/// int and looked up in source by index, so it must be an index that source holds.
/// </summary>
public System.Collections.Generic.Dictionary
	<int, int> Merge(System.Collections.IDictionary usedIndexes,
		NumberFormatCollection source)
{
	System.Collections.Generic.Dictionary<int,
		int> result = null;

	if (usedIndexes == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

	if (source == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

	result = new System.Collections.Generic.Dictionary<int, int>();

	System.Collections.IEnumerator arSrc = usedIndexes.Keys.GetEnumerator();

	// The enumerator is disposed when it implements IDisposable; otherwise the as cast yields
	// null, which using accepts.
	using (arSrc as System.IDisposable)
		while (arSrc.MoveNext())
		{
			int other_OAM_ID = (int) arSrc.Current;
			FormatReference other_OAM = source.GetItem(other_OAM_ID);
			int my_OAM_ID = AddFormat(other_OAM);

			result.Add(other_OAM_ID, my_OAM_ID);
		}

	return result;
}

/// <summary>
/// Unwraps to the record and then to its string, so matching against existing formats depends only
/// on the string, never on the source index.
/// </summary>
private int AddFormat(FormatReference format)
{
	if (format == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
	return AddFormat(format.GetRecord());
}

private int AddFormat(FormatRecord record)
{
	if (record == null)
		throw new System.ArgumentNullException(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

	string s = record.GetFormatString();

	return AddFormat(s);
}

/// <summary>
/// Places formats at fixed indexes 27 to 36 and 50 to 58 through Add(int, string), overwriting
/// those slots. Indexes 50 to 58 sit above 49 but below 82, so GetRecordsToSave does not write
/// them.
/// </summary>
private void AddJapaneseFormats()
{
	Add(27, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(28, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(29, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(30, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(31, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(32, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(33, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(34, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(35, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(36, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(50, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(51, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(52, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(53, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(54, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(55, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(56, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(57, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
	Add(58, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
}

/// <summary>
/// Places formats at fixed indexes 50 to 58 through Add(int, string), overwriting them.
/// GetRecordsToSave skips this range for the same reason as above.
/// </summary>
private void AddChineseFormats()
{
	Add(50, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(51, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(52, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(53, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(54, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(55, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(56, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(57, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	Add(58, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
}

/// <exclude />
internal void AddLocalFormats(int countryCode)
{
	// 81 and 86 are the values of JapaneseCountryCode and ChineseCountryCode; any other code adds
	// nothing.
	int temp = countryCode;

	if (temp == 81)
		AddJapaneseFormats();
	else if (temp == 86)
		AddChineseFormats();
}

/// <exclude />
internal void InitFormatGroups()
{
	// Runs only once: after the groups exist, later calls return at once, so the Add calls below
	// never see a key twice.
	if (0 < formatGroups.Count)
		return;

	System.Collections.Generic.List<int>
		cur_et_localized_properties =
			new System.Collections.Generic.List<int>();

	// The fixed indexes come first, then any indexes AddFormat assigns to the additional strings.
	// Calling this can therefore register new formats at 164 or above.
	cur_et_localized_properties.AddRange(new int[]
		{14, 15, 16, 17, 22});

	foreach (string cur_thousand_separator in additionalDateFormats)
	{
		cur_et_localized_properties.Add(AddFormat(cur_thousand_separator));
	}

	// Seven groups in all. Their keys are the ones the detection methods look up, and each array's
	// order sets which entry a branch picks.
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), new int[]
		{9, 10});
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), new int[]
		{3, 4, 5, 6, 7, 8});
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), new int[]
		{2, 7});
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6),
		cur_et_localized_properties.ToArray());
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), new int[]
		{18, 19, 20, 21});
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), new int[]
		{12, 13});
	formatGroups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), new int[]
		{11});
}

/// <summary>
/// Chooses a format for a textual value by the number of pieces left after splitting on the first
/// separator found. If the character tested first occurs at position 0, 1 or 2, the work is handed
/// to FindMatchingFormat. Otherwise three pieces select a group entry from positions 0, 1, 4 or 5,
/// two pieces select position 2 or 3, and any other count also falls back to FindMatchingFormat.
/// </summary>
internal string GetFormatForNumber(string value)
{
	string[] possible_formats = new string[]
	{
		".",
		"/",
		":",
		"E-"
	};

	string separator = null;
	bool is_float = false;
	// A later step uses this flag to choose between entries 4 and 5 and to trim the text before
	// splitting.
	int firstDecimal = value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)[0]);

	if (firstDecimal != -1)
	{
		is_float = true;

		if (firstDecimal <= 2)
			return FindMatchingFormat(value);
	}

	// The first match in array order wins. Example: "1.5/2" contains both "." and "/", but "." is
	// checked first, so it becomes the separator.
	foreach (string cur_format in possible_formats)
	{
		if (value.IndexOf(cur_format) != -1)
		{
			separator = cur_format;
			break;
		}
	}

	int[] group = formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)];
	string number = value;

	if (is_float)
	{
		int position = value.IndexOf(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

		// When the tested text is present, two characters at its position and the final character
		// are removed before the value is split.
		if (position != -1)
		{
			number = value.Remove(position, 2);
			number = number.Remove(number.Length - 1);
		}

		position = value.IndexOf(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

		if (position != -1)
		{
			number = value.Remove(position, 2);
			number = number.Remove(number.Length - 1);
		}
	}

	string result = null;
	string[] parts = number.Split(separator[0]);
	int parts_count = parts.Length;

	// With three pieces, a letter as the second character of the middle piece selects entry 1
	// instead of entry 0. Example: for "12:30" with no tested character, two pieces result, and
	// "30" has a digit second, so entry 3 is used.
	if (parts_count == 3)
	{
		if (is_float)
		{
			if (IsDateOrTime(value))
				result = formatsByIndex[group[5]].GetFormatString();
			else
				result = formatsByIndex[group[4]].GetFormatString();
		}
		else if (parts[1].Length > 1 && char.IsLetter(parts[1], 1))
		{
			result = formatsByIndex[group[1]].GetFormatString();
		}
		else
		{
			result = formatsByIndex[group[0]].GetFormatString();
		}
	}
	else if (parts_count == 2)
	{
		if (parts[1].Length > 1 && char.IsLetter(parts[1], 1))
			result = formatsByIndex[group[2]].GetFormatString();
		else
			result = formatsByIndex[group[3]].GetFormatString();
	}
	else
	{
		result = FindMatchingFormat(value);
	}

	return result;
}

/// <summary>
/// Classifies the value with IsDateOrTime and HasMultipleParts, then returns the first string in
/// the group that has the same two answers. If none matches, the group's first entry is returned.
/// </summary>
private string FindMatchingFormat(string value)
{
	bool is_date_or_time, is_exponential_representation;

	is_date_or_time = false;
	is_exponential_representation = false;
	is_date_or_time = IsDateOrTime(value);
	is_exponential_representation = HasMultipleParts(value);

	int[] cur_et_localized_properties =
		formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)];
	string result =
		formatsByIndex[cur_et_localized_properties[0]].GetFormatString();
	FormatReference cur_et = null;

	foreach (int cur_et_id in cur_et_localized_properties)
	{
		cur_et = formatsByIndex[cur_et_id];

		string str = cur_et.GetFormatString();

		if (IsDateOrTime(str) != is_date_or_time)
			continue;

		if (HasMultipleParts(str) != is_exponential_representation)
			continue;

		result = str;
		break;
	}

	return result;
}

/// <summary>
/// Splitting yields more than two pieces only when the character occurs at least twice; a single
/// occurrence gives exactly two pieces and returns false.
/// </summary>
private bool HasMultipleParts(string value)
{
	return value.Split(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)[0])
		.Length > 2;
}

/// <summary>
/// True when the tested text occurs anywhere in the value.
/// </summary>
private bool IsDateOrTime(string value)
{
	return (
		(-1 != value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))) 
		|| (-1 != value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)));
}

/// <summary>
/// Falls back to a fixed string when DetectFormat yields null, as its exponential branch does when
/// no group entry fits.
/// </summary>
internal string GetFormatForValue(string value)
{
	string result = DetectFormat(value);

	if (result != null)
		return result;

	return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
}

/// <summary>
/// Computes six flags from character tests, then takes the first branch that applies in a fixed
/// priority: exponential, possible percentage, date or time, decimal, dollar, no percent, and
/// otherwise percent. A value that carries several markers therefore gets only the earliest
/// branch's format.
/// </summary>
private string DetectFormat(string value)
{
	bool percentFormat = false, 
		is_date_or_time = false, 
		exponential_representation = false, 
		dollarValue = false, 
		possiblePercentage = false,
		possibleDecimal = false;

	percentFormat = value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) !=-1;
	possibleDecimal = !(-1 == value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[0]));
	is_date_or_time = !(-1 == value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[0]));
	exponential_representation = !(-1 == value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[0]));
	dollarValue = !(-1 == value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[0]));
	possiblePercentage = !(-1 == value.IndexOf(
		MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[0]));

	int[] cur_et_localized_properties = null;
	FormatReference cur_et = null;
	string result = null;

	if (exponential_representation)
	{
		cur_et_localized_properties =
			formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];

		// Entries with one decimal place or fewer are skipped, and every entry is skipped when the
		// decimal marker is missing. Without a percent marker the first remaining entry wins; with
		// one, the entry's string must also contain the tested text.
		foreach (int cur_et_id in cur_et_localized_properties)
		{
			cur_et = formatsByIndex[cur_et_id];

			if (cur_et.GetDecimalPlaces() <= 1 || !possibleDecimal)
				continue;

			if (!percentFormat)
				return cur_et.GetFormatString();

			if (cur_et.GetFormatString().IndexOf(
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) != -1)
				return cur_et.GetFormatString();
		}

		return result;
	}

	if (possiblePercentage)
	{
		cur_et_localized_properties =
			formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];

		string[] parts = value.Split(
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[0]);

		// The length of the text before the split character picks the entry: a one-character
		// prefix selects entry 0, and a longer one selects entry 1.
		if (parts[0].Length <= 1)
			cur_et = formatsByIndex[cur_et_localized_properties[0]];
		else
			cur_et = formatsByIndex[cur_et_localized_properties[1]];

		result = cur_et.GetFormatString();
	}
	else if (is_date_or_time)
	{
		cur_et_localized_properties =
			formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];

		// The decimal marker chooses between the group's first and second entry.
		if (!possibleDecimal)
			result = formatsByIndex[cur_et_localized_properties[0]].GetFormatString();
		else
			result = formatsByIndex[cur_et_localized_properties[1]].GetFormatString();
	}
	else if (possibleDecimal)
	{
		cur_et_localized_properties =
			formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];

		if (!percentFormat)
		{
			result = formatsByIndex[cur_et_localized_properties[0]].GetFormatString();
		}
		else
		{
			cur_et_localized_properties =
				formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];
			// The result is a fixed prefix joined to the second entry's string, not a registered
			// format string.
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) +
				formatsByIndex[cur_et_localized_properties[1]].GetFormatString();
		}
	}
	else if (dollarValue)
	{
		cur_et_localized_properties =
			formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];
		cur_et = formatsByIndex[cur_et_localized_properties[0]];
		result = cur_et.GetFormatString();
	}
	else if (!percentFormat)
	{
		// Index 1 is read directly, so it must be registered, for example by AddDefaultFormats.
		result = formatsByIndex[1].GetFormatString();
	}
	else
	{
		cur_et_localized_properties =
			formatGroups[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)];
		// Same prefix-plus-entry construction as the percent case in the decimal branch.
		result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) +
			formatsByIndex[cur_et_localized_properties[1]].GetFormatString();
	}

	return result;
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public bool IsReadOnly()
{
	// Always false, so callers may add to and remove from the collection.
	return false;
}

/// <exclude />
public System.Collections.Generic.IEnumerator<
	System.Collections.Generic.KeyValuePair<int, FormatReference>> GetEnumerator()
{
	// Yields index and format pairs in ascending index order.
	return formatsByIndex.GetEnumerator();
}

/// <exclude />
public void Remove(int index)
{
	FormatReference value = formatsByIndex[index];

	if (value != null)
	{
		// Removes the entry from both tables so that the string and the index are freed together.
		formatsByIndex.Remove(index);
		formatsByString.Remove(value.GetFormatString());
	}
}

/// <exclude />
public bool ContainsIndex(int index)
{
	// Checks index keys only; Contains checks format strings.
	return formatsByIndex.Contains(index);
}

/// <exclude />
public void Clear()
{
	// formatGroups, AddedIndexes and SourceIndexes are left unchanged, and InitFormatGroups will
	// not refill the groups while they are non-empty.
	formatsByIndex.Clear();
	formatsByString.Clear();
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public bool IsFixedSize()
{
	return formatsByIndex.IsFixedSize;
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public bool IsSynchronized()
{
	return formatsByIndex.IsSynchronized;
}

/// <exclude />
[System.Runtime.CompilerServices.SpecialName]
public int GetCount()
{
	// Counts indexes, which can exceed the number of distinct strings because duplicates are kept
	// only in formatsByIndex.
	return formatsByIndex.Count;
}

#endregion
}
