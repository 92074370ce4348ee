/*
 * Keeps a workbook's number-format records in two views: a sorted map from format index to record,
 * and a map from format string to record. Every insertion goes through AddFormatRecord, so both
 * views are filled together; GetOrCreateId looks a string up and otherwise gives it the next index
 * above the custom base. Built-in formats come from a fixed default array through
 * InitializeDefaultRecords, and GetRecordsForVersion picks which records to emit for a file
 * version. BuildIdMap and BuildIdMapFrom translate indexes from another table into this one by
 * format string, and the recognition methods map a format string onto a built-in entry through the
 * index groups filled by InitializeGroups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

internal partial class RecordNameTable : XlsObject
{
	#region Consts

	public const string Dot = ".";
	public const string Comma = ",";
	public const string Percent = "%";
	public const string Slash = "/";
	public const string DateKeyword = "date";
	public const string Colon = ":";
	public const string ExponentMarker = "E";
	public const string Minus = "-";
	public const string Dollar = "$";

	/// <summary>
	/// Section numbers that RegisterSection reacts to; any other section number adds nothing.
	/// </summary>
	private const int RECORDINDEX_MIN = 81;
	private const int RECORDINDEX_MAX = 86;
	#endregion

	#region Fields

	private string[] _defaultNumberFormatStrings;
	/// <summary>
	/// Custom indexes are allocated above this value, so with 163 the first new custom format gets
	/// 164.
	/// </summary>
	private int _registeredCustomsBaseIndex;
	/// <summary>
	/// Default format strings by built-in index: the array position is the index given to each
	/// entry by InitializeDefaultRecords, and GetRecordsForVersion compares current records against
	/// it.
	/// </summary>
	private string[] _defaultNumberFormatDataSource;

	/// <summary>
	/// Stores format records in sorted order by indexes.  
	/// </summary>
	private TypedSortedListEx<int, CellRangeReference> _sortedFormatRecords;

	/// <summary>
	/// Format records by their format string.
	/// </summary>
	private Dictionary<string, CellRangeReference> _formatStrings;

	private EntryCollection _entries;

	/// <summary>
	/// Groups of built-in format indexes.
	/// </summary>
	private Dictionary<string, int[]> _defaultFormatStringDictionary;

	/// <summary>
	/// Filled by QueueEntry in step with base_numformat_index_counts: position i holds the resolved
	/// index, and the other list holds the index that was requested for it.
	/// </summary>
	internal IList<int> PendingKeys;

	internal IList<int> base_numformat_index_counts;

	#endregion

	#region Constructors

	public RecordNameTable(ApplicationHost reservedHandle, object parent)
		: base( reservedHandle, parent )
	{
		_defaultNumberFormatStrings = new string[]{"General"};
		_registeredCustomsBaseIndex = 163;
		_defaultNumberFormatDataSource = new string[]{ "General", "0.00", "#,##0", "#,##0.00", 
			"0%", "0.00%", "0.00E+00", "# ?/?", "# ??/??", "M/d/yyyy", "d-MMM-yy", "d-MMM", 
			"MMM-yy", "h:mm tt", "h:mm:ss tt", "H:mm", "H:mm:ss", "M/d/yyyy H:mm", "#,##0 ;(#,##0)", 
			"#,##0 ;[Red](#,##0)", "#,##0.00;(#,##0.00)", "#,##0.00;[Red](#,##0.00)", 
			"_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)", "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)", 
			"_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)", "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)", 
			"mm:ss", "[h]:mm:ss", "mm:ss.0", "##0.0E+0", "@", "[$-404]e/m/d", "m/d/yy", "[DBNum1][$-404]m/d/yy", 
			"d-mmm-yy", "yyyy-mm-dd", "[$-411]ge.m.d", "[$-411]ggge\"年\"m\"月\"d\"日\"", "[$-411]gge\"年\"m\"月\"d\"日\"", 
			"yyyy\"年\"m\"月\"", "yyyy\"年\"m\"月\"d\"日\"", "m\"月\"d\"日\"", "m\"月\"d\"日\"",
			"", "", "", "", "", "", ""
		};

		_sortedFormatRecords = new TypedSortedListEx<int, CellRangeReference>(); ;
		_formatStrings = new Dictionary<string, CellRangeReference>();
		_defaultFormatStringDictionary = new Dictionary<string, int[]>();
		PendingKeys = new List<int>();
		base_numformat_index_counts = new List<int>();
	}

	#endregion

	#region Properties

	/// <summary>
	/// Looks up by format index, which is the key of the sorted list, not by position in it.
	/// </summary>
	public CellRangeReference this[int index]
	{
		get
		{
			return _sortedFormatRecords[index];
		}
	}

	public CellRangeReference this[string format]
	{
		get
		{
			// Dictionary indexer, so an unknown format string throws KeyNotFoundException; use
			// ContainsName or GetIdByName to avoid that.
			return _formatStrings[format];
		}
	}

	public EntryCollection Entries
	{
		get
		{
			// Created on first access and reset to null by CopyWithParent so a copy builds its own
			// collection.
			if (_entries == null)
			{
				_entries = new EntryCollection((ObjectHandle)(object)ReservedHandle, this);
			}
			return _entries;
		}
	}
	#endregion

	#region Methods

	public void AppendRecords( RecordArrayList list )
	{
		if (list == null)
		{
			throw new ArgumentNullException("list");
		}
		// Always emits the 97–2003 record set, whatever version the workbook is.
		list.AddRange(GetRecordsForVersion(ExcelVersion.Version97to2003));
	}

	public void AddRecord( NameRecord3 record )
	{
		if( record == null )
		{
			throw new ArgumentNullException( "record" );
		}

		CellRangeReference entry = new CellRangeReference(ReservedHandle, this, record);

		AddFormatRecord(entry);
	}

	internal void QueueEntry(int index, string format, bool preBuiltin)
	{
		int formatIndex;

		if (format == null || format.Length == 0)
		{
			return;
		}
		if (index < 0)
		{
			return;
		}

		// May register the format as a new custom entry; a pair is queued only when the index it
		// ends up with differs from the requested one, e.g. requested 170 but the string already
		// lives at 165 queues 165 and 170.
		formatIndex = GetOrCreateId(format);

		if (index != formatIndex)
		{
			PendingKeys.Add(formatIndex);
			base_numformat_index_counts.Add(index);
		}
	}

	internal void AddEntry(int index, string format)
	{
		if (format == null || format.Length == 0)
		{
			return;
		}
		if (index < 0)
		{
			return;
		}

		CellRangeReference record = new CellRangeReference(ReservedHandle, this, index, format);

		AddFormatRecord(record);
	}

	private void AddFormatRecord(CellRangeReference record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		// Replaces any record already at this index, while the string map below keeps the first
		// record seen for a string, so by-string lookups return the earliest registered index for
		// duplicate strings.
		_sortedFormatRecords[record.Index] = record;
		if (!_formatStrings.ContainsKey(record.FormatData))
		{
			_formatStrings[record.FormatData] = record;
		}
	}

	public RecordNameTable CopyWithParent( object parent )
	{
		RecordNameTable type;
		CellRangeReference record;

		// MemberwiseClone copies fields shallowly, so the copy shares the pending lists, group
		// dictionary and default arrays with this table; only the two record maps and the entry
		// collection are rebuilt.
		type = ( ( RecordNameTable ) this.MemberwiseClone() );
		type.SetParent( parent );
		type._entries = null;
		type._sortedFormatRecords = new TypedSortedListEx<int, CellRangeReference>();
		type._formatStrings = new Dictionary<string, CellRangeReference>();

		// Do a deep copy.
		foreach ( KeyValuePair<int, CellRangeReference> info in _sortedFormatRecords )
		{
			record = info.Value;
			// Each record is cloned against the new table so it belongs to the copy rather than to
			// this one.
			record = (CellRangeReference) record.Clone( type );
			type._sortedFormatRecords.Add ( info.Key, record );
			type._formatStrings.Add ( record.FormatData, record );
		}

		return type;
	}

	#region Custom format codes

	/// <summary>
	/// Returns the index of a format string, registering it as a new custom format when it is unknown.
	/// </summary>
	/// <param name="format"></param>
	public int GetOrCreateId(string format)
	{
		if ( format == null )
		{
			throw new ArgumentNullException( "format" );
		}
		if ( format.Length == 0 )
		{
			throw new ArgumentException( "", "format" );
		}

		if ( ContainsName( format ) )
		{
			return _formatStrings[format].Index;
		}

		// Generate the next available format index starting from custom format index.
		int count = _sortedFormatRecords.Count;
		// The sorted list is ordered by key, so the last key is the highest index in use.
		int index = _sortedFormatRecords.GetKey( count - 1 );

		// The new index is one above the larger of the highest key and the custom base: highest
		// key 170 gives 171, highest key 58 gives 164.
		if ( index < _registeredCustomsBaseIndex )
		{
			index = _registeredCustomsBaseIndex;
		}
		index++;

		NameRecord3 record = ( NameRecord3 ) RecordFactory.Create( TBIFFRecord.Format );
		record.FormatData = format;
		record.Index = index;

		// AddRecord wraps the record and stores it in both maps, so a second call with the same
		// string returns this index.
		AddRecord( record );

		return index;
	}

	public bool ContainsName(string format)
	{
		if (format == null || format.Length == 0)
		{
			return false;
		}
		return _formatStrings.ContainsKey(format);
	}

	public int GetIdByName(string format)
	{
		CellRangeReference record;

		// TryGetValue throws ArgumentNullException on a null format, so this method does not reach
		// GetOrCreateId with null.
		if (_formatStrings.TryGetValue(format, out record))
		{
			return record.Index;
		}
		return GetOrCreateId(format);
	}

	/// <summary>
	/// Registers the built-in format codes that are not present yet.
	/// </summary>
	public void InitializeDefaultRecords()
	{
		// One record object is reused for every default and cloned before it is stored, so stored
		// entries do not share it.
		NameRecord3 record = ( NameRecord3 ) RecordFactory.Create( TBIFFRecord.Format );

		for ( int i = 0; i < _defaultNumberFormatDataSource.Length; i++ )
		{
			record.Index = i;
			record.FormatData = _defaultNumberFormatDataSource[i];

			// Only missing indexes are filled, so formats already loaded under a built-in index
			// keep their own strings.
			if ( !_sortedFormatRecords.Contains( record.Index ) )
			{
				AddRecord( ( NameRecord3 ) record.Clone() );
			}
		}
	}

	/// <summary>
	/// Returns the format records to be written for the given file version.
	/// </summary>
	internal List<NameRecord3> GetRecordsForVersion(ExcelVersion version)
	{
		List<NameRecord3> list = new List<NameRecord3>();

		if ( ExcelVersion.Version97to2003 == version )
		{
			// Records are taken by index in this fixed order, with 42 before 41 and 44 before 43;
			// each of these indexes must already be present.
			list.Add( this[5].Record );
			list.Add( this[6].Record );
			list.Add( this[7].Record );
			list.Add( this[8].Record );
			list.Add( this[42].Record );
			list.Add( this[41].Record );
			list.Add( this[44].Record );
			list.Add( this[43].Record );
		}
		else
		{
			// Only built-in formats that were changed are written.
			int[] builtIns = new int[] { 1, 5, 6, 7, 8, 41, 42, 44, 43 };
			foreach ( int builtIn in builtIns )
			{
				// A built-in is written only when its current string differs from the default at
				// the same array position.
				if ( this[builtIn].FormatData != _defaultNumberFormatDataSource[builtIn] )
				{
					list.Add( this[builtIn].Record );
				}
			}
		}

		// Everything after index 49 in key order is scanned, but only records with index 82 or
		// higher are emitted; if 49 is absent or is the last key, only the built-ins are returned.
		int start = _sortedFormatRecords.IndexOfKey( 49 );
		int count = _sortedFormatRecords.Count;

		if ( start < 0 || start >= count - 1 )
		{
			return list;
		}

		for ( int i = start + 1; i < count; i++ )
		{
			CellRangeReference record = _sortedFormatRecords.GetByIndex( i );
			if ( record.Index >= 82 )
			{
				list.Add( record.Record );
			}
		}

		return list;
	}
	#endregion

	/// <summary>
	/// Maps every format index of the given table to the matching index in this table.
	/// </summary>
	/// <param name="sharedMSNumberFormats"></param>
	/// <returns></returns>
	public Dictionary<int, int> BuildIdMap(RecordNameTable sharedMSNumberFormats)
	{
		Dictionary<int, int> _diff = null;

		if (sharedMSNumberFormats == null) throw new ArgumentNullException("sharedMSNumberFormats");

		_diff = new Dictionary<int, int>();

		TypedSortedListEx<int, CellRangeReference> sh = sharedMSNumberFormats._sortedFormatRecords;

		// Count comes from the other table, and each of its records is visited in ascending index
		// order.
		int index = 0, count = sharedMSNumberFormats.Count;

		for (; index < count; index++)
		{
			CellRangeReference item = sh.GetByIndex(index);
			int oldKey = item.Index;
			// Resolves by format string in this table, adding it as a custom format when missing:
			// a source index 164 holding a string this table keeps at 170 maps 164 to 170.
			int newKey = CompareToAdd(item);
			_diff.Add(oldKey, newKey);
		}

		return _diff;
	}

	/// <summary>
	/// Maps the given format indexes of another table to the matching indexes in this table.
	/// </summary>
	/// <param name="sharedMSNumberFormats"></param>
	/// <param name="current"></param>
	/// <returns></returns>
	public Dictionary<int, int> BuildIdMapFrom(IDictionary sharedMSNumberFormats, RecordNameTable current)
	{
		Dictionary<int, int> _diff = null;

		if (sharedMSNumberFormats == null) throw new ArgumentNullException("sharedMSNumberFormats");
		if (current == null) throw new ArgumentNullException("current");

		_diff = new Dictionary<int, int>();

		foreach (int key in sharedMSNumberFormats.Keys)
		{
			// Only the dictionary's keys are used; each key must exist in current, because the
			// indexer looks it up by index.
			CellRangeReference record = current[key];
			int value = CompareToAdd(record);
			_diff.Add(key, value);
		}

		return _diff;
	}

	private int CompareToAdd(CellRangeReference item)
	{
		if (item == null) throw new ArgumentNullException("item");

		return CompareToAdd(item.Record);
	}

	/// <summary>
	/// Matching is purely by format string, so two records with the same string always map to the
	/// same index.
	/// </summary>
	private int CompareToAdd(NameRecord3 item)
	{
		if (item == null) throw new ArgumentNullException("item");

		string format = item.FormatData;
		return GetOrCreateId(format);
	}

	private void AddExtendedFormats()
	{
		AddEntry(27, "");
		AddEntry(28, "");
		AddEntry(29, "");
		AddEntry(30, "");
		AddEntry(31, "");
		AddEntry(32, "");
		AddEntry(33, "");
		AddEntry(34, "");
		AddEntry(35, "");
		AddEntry(36, "");
		AddEntry(50, "");
		AddEntry(51, "");
		AddEntry(52, "");
		AddEntry(53, "");
		AddEntry(54, "");
		AddEntry(55, "");
		AddEntry(56, "");
		AddEntry(57, "");
		AddEntry(58, "");
	}

	private void AddSharedExtendedFormats()
	{
		AddEntry(50, "");
		AddEntry(51, "");
		AddEntry(52, "");
		AddEntry(53, "");
		AddEntry(54, "");
		AddEntry(55, "");
		AddEntry(56, "");
		AddEntry(57, "");
		AddEntry(58, "");
	}

	internal void RegisterSection(int section)
	{
		// 81 adds indexes 27–36 and 50–58; 86 adds only 50–58.
		if (section == RECORDINDEX_MIN)
		{
			AddExtendedFormats();
		}
		else if (section == RECORDINDEX_MAX)
		{
			AddSharedExtendedFormats();
		}
	}

	/// <summary>
	/// Fills the groups of built-in format indexes once.
	/// </summary>
	internal void InitializeGroups()
	{
		// Acts as a run-once guard: once any group exists, later calls change nothing.
		if (_defaultFormatStringDictionary.Count > 0)
		{
			return;
		}

		List<int> dateIndexes = new List<int>();
		dateIndexes.AddRange(new int[] { 14, 15, 16, 17, 22 });
		foreach (string format in _defaultNumberFormatStrings)
		{
			// Adds the index of each default string to the date group, registering it as a custom
			// format if the table lacks it.
			dateIndexes.Add(GetOrCreateId(format));
		}

		_defaultFormatStringDictionary.Add("", new int[] { 9, 10 });
		_defaultFormatStringDictionary.Add("", new int[] { 3, 4, 5, 6, 7, 8 });
		_defaultFormatStringDictionary.Add("", new int[] { 2, 7 });
		_defaultFormatStringDictionary.Add("", dateIndexes.ToArray());
		_defaultFormatStringDictionary.Add("", new int[] { 18, 19, 20, 21 });
		_defaultFormatStringDictionary.Add("", new int[] { 12, 13 });
		_defaultFormatStringDictionary.Add("", new int[] { 11 });
	}

	#region Format code recognition

	internal string TranslateReference(string format)
	{
		string[] separators = new string[] { "", "", "", "" };
		string separator = null;
		bool hasMarker = false;
		int markerIndex = format.IndexOf(""[0]);

		if (markerIndex != -1)
		{
			hasMarker = true;
			// A marker found within the first three characters sends the string straight to
			// FindMatchingFormat.
			if (markerIndex <= 2)
			{
				return FindMatchingFormat(format);
			}
		}

		// The first separator found, in array order, is used to split the string.
		foreach (string candidate in separators)
		{
			if (format.IndexOf(candidate) != -1)
			{
				separator = candidate;
				break;
			}
		}

		int[] group = _defaultFormatStringDictionary[""];
		string text = format;

		if (hasMarker)
		{
			int position = format.IndexOf("");
			if (position != -1)
			{
				text = format.Remove(position, 2);
				text = text.Remove(text.Length - 1);
			}
			position = format.IndexOf("");
			if (position != -1)
			{
				text = format.Remove(position, 2);
				text = text.Remove(text.Length - 1);
			}
		}

		string[] parts = text.Split(separator[0]);

		// Three parts choose group entry 4 or 5 when a marker was seen, otherwise 1 or 0 depending
		// on whether the middle part's second character is a letter; two parts choose entry 2 or 3
		// the same way; any other count falls back to FindMatchingFormat.
		if (parts.Length == 3)
		{
			if (hasMarker)
			{
				if (!ContainsMarker(format))
				{
					return _sortedFormatRecords[group[4]].FormatData;
				}
				return _sortedFormatRecords[group[5]].FormatData;
			}
			if (parts[1].Length > 1 && char.IsLetter(parts[1], 1))
			{
				return _sortedFormatRecords[group[1]].FormatData;
			}
			return _sortedFormatRecords[group[0]].FormatData;
		}

		if (parts.Length == 2)
		{
			if (char.IsLetter(parts[1], 1))
			{
				return _sortedFormatRecords[group[2]].FormatData;
			}
			return _sortedFormatRecords[group[3]].FormatData;
		}

		return FindMatchingFormat(format);
	}

	private string FindMatchingFormat(string format)
	{
		bool hasMarker = ContainsMarker(format);
		bool hasSections = HasExtraSections(format);
		int[] group = _defaultFormatStringDictionary[""];
		// The group's first entry is the fallback; the loop then keeps the last candidate whose
		// marker and section flags both equal those of the input.
		string result = _sortedFormatRecords[group[0]].FormatData;

		foreach (int index in group)
		{
			string candidate = _sortedFormatRecords[index].FormatData;

			if (ContainsMarker(candidate) != hasMarker)
			{
				continue;
			}
			if (HasExtraSections(candidate) != hasSections)
			{
				continue;
			}
			result = candidate;
		}

		return result;
	}

	private bool HasExtraSections(string format)
	{
		// True when splitting yields more than two pieces, that is, when the separator occurs at
		// least twice.
		return format.Split(""[0]).Length > 2;
	}

	private bool ContainsMarker(string format)
	{
		if (format.IndexOf("") != -1)
		{
			return true;
		}
		return format.IndexOf("") != -1;
	}

	internal string ResolveOrDefault(string format)
	{
		string result = ResolveFormat(format);
		// Callers get a string in every case: when no group entry matches, ResolveFormat returns
		// null and this returns an empty string instead.
		if (result == null)
		{
			return "";
		}
		return result;
	}

	private string ResolveFormat(string format)
	{
		bool hasToken = format.IndexOf("") != -1;
		bool hasFirst = format.IndexOf(""[0]) != -1;
		bool hasSecond = format.IndexOf(""[0]) != -1;
		bool hasThird = format.IndexOf(""[0]) != -1;
		bool hasFourth = format.IndexOf(""[0]) != -1;
		bool hasFifth = format.IndexOf(""[0]) != -1;
		int[] group;

		// Tests run in a fixed priority: third, fifth, second, first, fourth, then token; the
		// first flag that is set decides the group, and the record at index 1 is the final
		// fallback.
		if (hasThird)
		{
			group = _defaultFormatStringDictionary[""];
			foreach (int index in group)
			{
				CellRangeReference record = _sortedFormatRecords[index];

				// Only records with more than one section qualify, and only when the first
				// character was found in the input.
				if (record.SectionCount <= 1 || !hasFirst)
				{
					continue;
				}
				if (hasToken && record.FormatData.IndexOf("") == -1)
				{
					continue;
				}
				return record.FormatData;
			}
			return null;
		}

		if (hasFifth)
		{
			group = _defaultFormatStringDictionary[""];
			CellRangeReference record;
			if (format.Split(""[0])[0].Length <= 1)
			{
				record = _sortedFormatRecords[group[0]];
			}
			else
			{
				record = _sortedFormatRecords[group[1]];
			}
			return record.FormatData;
		}

		if (hasSecond)
		{
			group = _defaultFormatStringDictionary[""];
			if (!hasFirst)
			{
				return _sortedFormatRecords[group[0]].FormatData;
			}
			return _sortedFormatRecords[group[1]].FormatData;
		}

		if (hasFirst)
		{
			group = _defaultFormatStringDictionary[""];
			if (!hasToken)
			{
				return _sortedFormatRecords[group[0]].FormatData;
			}
			group = _defaultFormatStringDictionary[""];
			return "" + _sortedFormatRecords[group[1]].FormatData;
		}

		if (hasFourth)
		{
			group = _defaultFormatStringDictionary[""];
			return _sortedFormatRecords[group[0]].FormatData;
		}

		if (hasToken)
		{
			group = _defaultFormatStringDictionary[""];
			return "" + _sortedFormatRecords[group[1]].FormatData;
		}

		return _sortedFormatRecords[1].FormatData;
	}
	#endregion

	#endregion

	#region Collection members

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public IEnumerator<KeyValuePair<int, CellRangeReference>> GetEnumerator()
	{
		return _sortedFormatRecords.GetEnumerator();
	}

	public void RemoveEntry(int index)
	{
		// The indexer is read first so an absent index returns without touching either map.
		CellRangeReference record = _sortedFormatRecords[index];
		if (record == null)
		{
			return;
		}
		_sortedFormatRecords.Remove(index);
		_formatStrings.Remove(record.FormatData);
	}

	public bool ContainsId(int index)
	{
		return _sortedFormatRecords.Contains(index);
	}

	/// <summary>
	/// Clears both record maps together; the groups, pending lists and default arrays stay as they
	/// are.
	/// </summary>
	public void Clear()
	{
		_sortedFormatRecords.Clear();
		_formatStrings.Clear();
	}

	public bool IsFixedSize
	{
		get
		{
			return _sortedFormatRecords.IsFixedSize;
		}
	}

	public bool IsSynchronized
	{
		get
		{
			return _sortedFormatRecords.IsSynchronized;
		}
	}

	public int Count
	{
		get
		{
			return _sortedFormatRecords.Count;
		}
	}
	#endregion
}
