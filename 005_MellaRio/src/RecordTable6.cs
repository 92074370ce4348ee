/// <summary>
/// Holds integer-keyed FileIndex entries for a WorkbookContext3, along with several Hashtables that
/// other code reaches through properties. AddEntry checks a code through CodeTranslator, wraps the
/// worksheet and both parts in a FileIndex under the given index, and GetRecord later returns that
/// entry's RootNode. LoadNames and LoadRecords copy entries from a list that match fixed keys into
/// nameTable. That field starts null until SetNameTable or NameTable assigns it.
/// </summary>
internal class RecordTable6
{
	internal System.Collections.ArrayList Items = new System.Collections.ArrayList();

	internal WorkbookContext3 Parent;

	/// <summary>
	/// The constructor leaves this null; only SetNameTable or the NameTable setter assign it.
	/// </summary>
	private System.Collections.Hashtable nameTable;

	private System.Collections.Hashtable entryTable;

	/// <summary>
	/// Also left null by the constructor, so callers must set it through SecondaryTable before
	/// reading from it.
	/// </summary>
	private System.Collections.Hashtable secondaryTable;

	/// <summary>
	/// IndexTable and LookupTable are never created in this class and start as null.
	/// </summary>
	internal System.Collections.Hashtable IndexTable;

	internal System.Collections.Hashtable LookupTable;

	internal System.Collections.Hashtable OffsetTable;

	private System.Collections.Hashtable cacheTable = new System.Collections.Hashtable();

	internal string Label;

	internal System.Collections.ArrayList PendingItems = new System.Collections.ArrayList();

	internal RecordTable6(WorkbookContext3 parent)
	{
		Parent = parent;
		// Only entryTable and OffsetTable get fresh tables here; cacheTable and the two ArrayLists
		// are created by their field initializers.
		entryTable = new System.Collections.Hashtable();
		OffsetTable = new System.Collections.Hashtable();
	}

	internal void AddEntry(Worksheet2 worksheet, int index, string firstPart, string secondPart)
	{
		int num = CodeTranslator.TranslateCode(firstPart);
		// Any code that TranslateCode maps below 1, such as 0 or a negative value, is rejected.
		// The exception message is the decoded text followed by firstPart.
		if (num < 1)
		{
			throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÓôÐéÙªÚÉß²ÙÎÞôÝÙ÷Ú¶ÕéÑØ§ÐçÔéÝ¥×á©", 4) + firstPart);
		}
		FileIndex value = new FileIndex(this, worksheet)
		{
			Index = index,
			FirstPart = firstPart,
			SecondPart = secondPart
		};
		// Hashtable.Add throws ArgumentException when index is already present, so each index can
		// be registered only once and a duplicate leaves the earlier entry in place.
		entryTable.Add(index, value);
	}

	internal Worksheet2 GetRecord(int index)
	{
		// An unknown index throws ApplicationException instead of returning null, so callers need
		// not null-check the result.
		if (entryTable.ContainsKey(index))
		{
			return ((FileIndex)entryTable[index]).RootNode;
		}
		throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÓôÐéÙªÚÉß²ÙÎÞôÝÙ÷Ú´ÚÞÒÌÐÉ²Ü´ÕéÐäÚ®Öé͵Üé", 12));
	}

	internal void SetNameTable(System.Collections.Hashtable table)
	{
		nameTable = table;
	}

	internal System.Collections.Hashtable GetNameTable()
	{
		return nameTable;
	}

	/// <summary>
	/// SetNameTable, GetNameTable and this property all share one field, so an assignment through
	/// any of them is seen by the others.
	/// </summary>
	internal System.Collections.Hashtable NameTable
	{
		get
		{
			return nameTable;
		}
		set
		{
			nameTable = value;
		}
	}

	internal System.Collections.Hashtable SecondaryTable
	{
		get
		{
			return secondaryTable;
		}
		set
		{
			secondaryTable = value;
		}
	}

	/// <summary>
	/// Replacing this table changes where AddEntry stores entries and where GetRecord looks them
	/// up; GetEntryTable returns the same field.
	/// </summary>
	internal System.Collections.Hashtable EntryTable
	{
		get
		{
			return entryTable;
		}
		set
		{
			entryTable = value;
		}
	}

	internal System.Collections.Hashtable CacheTable
	{
		get
		{
			return cacheTable;
		}
		set
		{
			cacheTable = value;
		}
	}

	internal System.Collections.Hashtable GetEntryTable()
	{
		return entryTable;
	}

	internal void LoadNames(System.Collections.ArrayList list)
	{
		// The same decode argument, 16, is used for every key below. Each call adds the matching
		// entries of list into nameTable, so the order of calls sets the order in which they are
		// added.
		int num = 16;
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÚ½ØÉÎ²ÅÎÉ²×çôÜé×Ö¥", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÎ¶ÜùÝéÑ§ÞéÎ´ÌÔ¶´×õèµÓãÚÔÔáÔÞÞ", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôËéÚýÐùÐ²ÌÔÞôÔåÙ«ÞäÜïÜäÛøØ¸Ü½ÕÌÚé", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôËéÚýÐùÐ²ÌÔÞôÔåÙ«ÞäÜïÜäÛøØ¸Ü½×ÓÕÙ¦ÞÖ", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôËéÚýÐùÐ²ÌÔÞôÔåÙ«ÞäÜïÜäÛøØ¸Ö¶ÐÑÙ×È", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôËéÚýÐùÐ²ÌÔÞôÔåÙ«ÞäÜïÜäÛøØ¸Ô·ÔÚÙÐÛñ", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÌÙÎêÓñÝ¨èééáÞòÛÚ¶ÕéÑØ§ÐçÔéÝ¥×á©", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÙé×²ÒïàÜùÝØ¸Ô¶ÝÙÎø×²ÑÑØ³×·Ò·Ò¶Ôé", num));
	}

	internal void LoadRecords(System.Collections.ArrayList list)
	{
		// Like LoadNames, but it uses a decode argument of 5 and a different key set, and it
		// writes into the same nameTable.
		int num = 5;
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôËäÕöÚ¶ÞéÜã§×èÜéÜå¥ÞäÜãà¦áìÛç", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÅäØé¨×øÙéÃÓÕ×éáäÆàáä", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÄéÑÙ¶×éÔé¢Ðéá¨", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÆÙèÅëÜå³×éÙÑ³ÙÙ¶Ö¹ää·áÞäÔ¶èØ¶ÕéÐäÚ®Öé͵Üé", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÆÙèÅëÜå³×éÙÑ³ÙÙ¶Ö¹ää·áÞäÔ¶èØ¶ÕéÐäÚ®Öé͵Üé ÏéÚ", num));
		XmlEntryReader.AddMatchingEntries(nameTable, list, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("ÕôÌÐÑÑßÎ«ÐÔÓîÔùÐ²ÐÓÚ¨È", num));
	}
}
