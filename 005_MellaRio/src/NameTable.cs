/*
 * Keeps a two-way table of FormatEntry objects, with a sorted map by integer index and a
 * dictionary by format string, and produces StringRecord7 records from it. Entries arrive through
 * AddRecord or AddEntry, and both pass through StoreEntry, which writes both maps. GetOrAddIndex
 * is the central lookup: it returns the index of known text or allocates a new index above both
 * maxBuiltInIndex and the current highest key. The merge methods and AddNameEntry build on it.
 * InitializeGroups must run before ResolveReference, FindMatchingFormat or FindDisplayName,
 * because those read named index groups and return the format strings of the entries they point
 * to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

internal partial class NameTable : XlsObject
{
    #region Constants
    public const string DecimalSeparator = ".";
    public const string GroupSeparator = ",";
    public const string PercentSign = "%";
    public const string FractionSlash = "/";
    public const string DateText = "date";
    public const string TimeSeparator = ":";
    public const string ExponentMarker = "E";
    public const string MinusSign = "-";
    public const string DollarSign = "$";
    /// <summary>
    /// AddNamesForCode compares its argument with these two values; any other value adds nothing.
    /// </summary>
    private const int FirstExtendedCode = 81;
    private const int SecondExtendedCode = 86;
    #endregion

    #region Fields
    /// <summary>
    /// InitializeGroups passes each of these strings through GetOrAddIndex and appends the
    /// resulting indexes to the "Year" group after its five fixed indexes.
    /// </summary>
    private string[] additionalFormats;
    /// <summary>
    /// Floor for allocated indexes: GetOrAddIndex never returns a new index at or below it, so with
    /// 163 the first new text gets 164 when all existing keys are lower.
    /// </summary>
    private int maxBuiltInIndex;
    /// <summary>
    /// LoadBuiltInNames stores each element at the index equal to its array position, and
    /// BuildRecordList compares entries against the same positions outside the 97-2003 path.
    /// </summary>
    private string[] builtInFormats;
    /// <summary>
    /// Primary store, kept sorted by key, so GetKey(Count - 1) yields the largest index in use.
    /// </summary>
    private TypedSortedListEx<int, FormatEntry> entriesByIndex;
    /// <summary>
    /// Reverse map from text to entry; when several entries share text, StoreEntry keeps the first
    /// one stored, so text lookups return that earlier index.
    /// </summary>
    private Dictionary<string, FormatEntry> entriesByText;
    private NumberFormatSection resolver;
    /// <summary>
    /// Filled once by InitializeGroups; reading a group before that throws KeyNotFoundException
    /// from the Dictionary indexer.
    /// </summary>
    private Dictionary<string, int[]> groups;
    /// <summary>
    /// Parallel lists: AddNameEntry appends to both at the same position, pairing the index
    /// actually used with the index the caller asked for, only when those two differ.
    /// </summary>
    internal IList<int> NameIndexes;
    internal IList<int> NameIds;
    #endregion

    #region Properties
    public FormatEntry this[int index]
    {
        get { return (FormatEntry)(entriesByIndex[index]); }
    }

    /// <summary>
    /// Dictionary indexer, so absent text throws KeyNotFoundException; ContainsName or LookupIndex
    /// avoid that.
    /// </summary>
    public FormatEntry this[string str]
    {
        get { return (FormatEntry)(entriesByText[str]); }
    }

    /// <summary>
    /// Built on first read from ReservedHandle and this table, then cached; CloneTable clears it in
    /// the copy so the copy builds its own.
    /// </summary>
    public NumberFormatSection Resolver
    {
        get
        {
            if (resolver == null)
            {
                resolver = new NumberFormatSection((ErrorContext)ReservedHandle, this);
            }

            return resolver;
        }
    }

    /// <summary>
    /// Fixed to false; IsFixedSize and IsSynchronized simply report the sorted store.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public bool IsFixedSize
    {
        get { return entriesByIndex.IsFixedSize; }
    }

    public bool IsSynchronized
    {
        get { return entriesByIndex.IsSynchronized; }
    }

    public int Count
    {
        get { return entriesByIndex.Count; }
    }
    #endregion

    #region Constructors and Destructors
    /// <summary>
    /// All collections start empty, so no entry exists at any index until LoadBuiltInNames,
    /// AddRecord or AddEntry runs.
    /// </summary>
    public NameTable(AppContext parent, Object preference)
        : base(parent, preference)
    {
        additionalFormats = new string[] { string.Empty };
        maxBuiltInIndex = 163;
        builtInFormats = new string[]{string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty,
                           string.Empty};
        entriesByIndex = new TypedSortedListEx<int, FormatEntry>();
        entriesByText = new Dictionary<string, FormatEntry>();
        groups = new Dictionary<string, int[]>();
        NameIndexes = new List<int>();
        NameIds = new List<int>();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Always takes the 97-2003 path, which emits the eight fixed entries without comparing them to
    /// builtInFormats.
    /// </summary>
    public void AppendRecords(RecordArrayList recordsList)
    {
        if (recordsList == null)
            throw new ArgumentNullException("recordsList");

        recordsList.AddRange(BuildRecordList(ExcelVersion.Version97to2003));
    }

    /// <summary>
    /// The record's index decides the slot, so a record with an index already in use replaces that
    /// entry in the index map.
    /// </summary>
    public void AddRecord(StringRecord7 externNameRecord)
    {
        if (externNameRecord == null)
            throw new ArgumentNullException("externNameRecord");

        FormatEntry namesTable = new FormatEntry(ReservedHandle, this, externNameRecord);
        StoreEntry(namesTable);
    }

    /// <summary>
    /// Null or empty text and negative indexes are ignored. Example: asking for index 5 with text
    /// already stored at 170 records 170 in NameIndexes and 5 in NameIds; new text gets a fresh
    /// index above 163, which also differs from 5 and is recorded the same way.
    /// </summary>
    internal void AddNameEntry(int index, string str, bool isDefaultValue)
    {
        if (str == null || str.Length == 0)
            return;

        if (index < 0)
            return;

        int newIndex = this.GetOrAddIndex(str);
        if (index != newIndex)
        {
            this.NameIndexes.Add(newIndex);
            this.NameIds.Add(index);
        }
    }

    /// <summary>
    /// Unlike AddNameEntry, the entry is stored at exactly the given index, replacing whatever
    /// entry was there.
    /// </summary>
    internal void AddEntry(int index, string str)
    {
        if (index < 0)
            return;

        if (str == null)
            return;

        if (str.Length == 0)
            return;

        FormatEntry namesTable = new FormatEntry(ReservedHandle, this, index, str);
        this.StoreEntry(namesTable);
    }

    /// <summary>
    /// Both maps must stay in step: the index map is always overwritten, but the text map is only
    /// written when that text is not yet a key.
    /// </summary>
    private void StoreEntry(FormatEntry namesTable)
    {
        if (namesTable == null)
            throw new ArgumentNullException("namesTable");

        entriesByIndex[namesTable.GetIndex()] = namesTable;

        if (!entriesByText.ContainsKey(namesTable.GetFormatString()))
            entriesByText[namesTable.GetFormatString()] = namesTable;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the copy shares groups, NameIndexes, NameIds and the format
    /// arrays with the source; only the two entry maps are rebuilt.
    /// </summary>
    public NameTable CloneTable(object parent)
    {
        var result = (NameTable)MemberwiseClone();

        // The parent is set and the resolver cleared before the entries are cloned, so each cloned
        // entry is created against the finished copy.
        result.SetParent(parent);
        result.resolver = null;
        result.entriesByIndex = new TypedSortedListEx<int, FormatEntry>();
        result.entriesByText = new Dictionary<string, FormatEntry>();

        foreach (var item in entriesByIndex)
        {
            var value = item.Value;

            value = (FormatEntry)value.Clone(result);
            result.entriesByIndex.Add(item.Key, value);
            result.entriesByText.Add(value.GetFormatString(), value);
        }

        return result;
    }

    /// <summary>
    /// Returns the existing index for known text; otherwise it allocates one. Example: with keys
    /// 0-49, 164 and 170, new text gets 171; with keys only up to 49, the start is raised to 163
    /// and the text gets 164.
    /// </summary>
    public int GetOrAddIndex(string str)
    {
        if (str == null)
            throw new ArgumentNullException("str");
        if (str.Length == 0)
            throw new ArgumentException("str", "str");

        int index;
        if (ContainsName(str))
        {
            FormatEntry table = (FormatEntry)entriesByText[str];
            return table.GetIndex();
        }

        int count = entriesByIndex.Count;
        // Because keys are sorted, the key at the last position is the maximum index in use.
        index = entriesByIndex.GetKey(count - 1);
        if (index < this.maxBuiltInIndex)
            index = this.maxBuiltInIndex;

        ++index;

        // The new text is wrapped in a Format record whose Flags carries the index, which is how
        // AddRecord learns where to store it.
        StringRecord7 name = (StringRecord7)RecordFactory2.CreateRecord(TBIFFRecord.Format);
        name.Text = str;
        name.Flags = index;
        AddRecord(name);
        return index;
    }

    /// <summary>
    /// Returns false for null or empty text instead of throwing as GetOrAddIndex does.
    /// </summary>
    public bool ContainsName(string str)
    {
        if (str == null)
            return false;
        if (str.Length == 0)
            return false;

        return entriesByText.ContainsKey(str);
    }

    /// <summary>
    /// Gives the same result as GetOrAddIndex; a null str throws ArgumentNullException from
    /// TryGetValue.
    /// </summary>
    public int LookupIndex(string str)
    {
        FormatEntry nameTable;
        if (!entriesByText.TryGetValue(str, out nameTable))
            return GetOrAddIndex(str);
        else
            return nameTable.GetIndex();
    }

    /// <summary>
    /// One scratch record is reused: its Flags and Text are overwritten on each pass and a clone is
    /// stored. Indexes that are already present are skipped, so earlier loaded or custom entries
    /// keep their slots.
    /// </summary>
    public void LoadBuiltInNames()
    {
        StringRecord7 externNameRecord = (StringRecord7)RecordFactory2.CreateRecord(TBIFFRecord.Format);

        int i = 0, rgIndex = 0;
        int count = builtInFormats.Length;
        while (rgIndex < count)
        {
            externNameRecord.Flags = i;
            externNameRecord.Text = builtInFormats[rgIndex];

            if (!entriesByIndex.Contains(externNameRecord.Flags))
                AddRecord((StringRecord7)externNameRecord.Clone());

            ++i;
            ++rgIndex;
        }
    }

    /// <summary>
    /// Collects the records to write. The 97-2003 path always takes entries 5-8 and 41-44 in the
    /// fixed order below. Other versions take those, plus 1, only when their text differs from
    /// builtInFormats. Both paths then append the entries sorted after key 49 whose index is at
    /// least 82.
    /// </summary>
    internal List<StringRecord7> BuildRecordList(ExcelVersion version)
    {
        List<StringRecord7> records = new List<StringRecord7>();

        if (version == ExcelVersion.Version97to2003)
        {
            records.Add(this[5].GetRecord());
            records.Add(this[6].GetRecord());
            records.Add(this[7].GetRecord());
            records.Add(this[8].GetRecord());
            records.Add(this[42].GetRecord());
            records.Add(this[41].GetRecord());
            records.Add(this[44].GetRecord());
            records.Add(this[43].GetRecord());
        }
        else
        {
            if (this[1].GetFormatString() != builtInFormats[1])
                records.Add(this[1].GetRecord());

            if (this[5].GetFormatString() != builtInFormats[5])
                records.Add(this[5].GetRecord());

            if (this[6].GetFormatString() != builtInFormats[6])
                records.Add(this[6].GetRecord());

            if (this[7].GetFormatString() != builtInFormats[7])
                records.Add(this[7].GetRecord());

            if (this[8].GetFormatString() != builtInFormats[8])
                records.Add(this[8].GetRecord());

            if (this[41].GetFormatString() != builtInFormats[41])
                records.Add(this[41].GetRecord());

            if (this[42].GetFormatString() != builtInFormats[42])
                records.Add(this[42].GetRecord());

            if (this[44].GetFormatString() != builtInFormats[44])
                records.Add(this[44].GetRecord());

            if (this[43].GetFormatString() != builtInFormats[43])
                records.Add(this[43].GetRecord());
        }

        // IndexOfKey gives a position in the sorted order, not a key; the loop starts after it. If
        // 49 is absent, nothing beyond the fixed entries is added.
        int index = entriesByIndex.IndexOfKey(49);
        int count = entriesByIndex.Count;
        if (index >= 0)
        {
            for (int i = index + 1; i < count; ++i)
            {
                FormatEntry table = entriesByIndex.GetByIndex(i);
                if (table.GetIndex() >= 82)
                    records.Add(table.GetRecord());
            }
        }

        return records;
    }

    /// <summary>
    /// Merges every entry of another table by text and maps each source index to the index it has
    /// here. Example: source 164 "0.000", already held here at 170, maps 164 to 170; unknown text
    /// is allocated a new index.
    /// </summary>
    public Dictionary<int, int> BuildIndexMap(NameTable namesTable)
    {
        Dictionary<int, int> dictionary = new Dictionary<int, int>();

        if (namesTable == null)
            throw new ArgumentNullException("NamesTable");

        TypedSortedListEx<int, FormatEntry> names = namesTable.entriesByIndex;
        int i = 0, count = namesTable.Count;
        while (i < count)
        {
            FormatEntry table = names.GetByIndex(i);

            int sheetIndex = table.GetIndex();
            int oldIndex = AddFromEntry(table);
            dictionary.Add(sheetIndex, oldIndex);
            ++i;
        }
        return dictionary;
    }

    /// <summary>
    /// Only the keys of indexes are used, and each must be a boxed int present in srcTable. The
    /// values are ignored, and the result maps each key to the index its text has in this table.
    /// </summary>
    public Dictionary<int, int> BuildIndexMapFrom(IDictionary indexes, NameTable srcTable)
    {
        Dictionary<int, int> dictionary = new Dictionary<int, int>();

        if (indexes == null)
            throw new ArgumentNullException("indexes");
        if (srcTable == null)
            throw new ArgumentNullException("srcTable");

        IEnumerator iter = indexes.Keys.GetEnumerator();
        using (iter as IDisposable)
        {
            while (iter.MoveNext())
            {
                int sheetIndex = (int)iter.Current;
                FormatEntry table = srcTable[sheetIndex];
                int oldIndex = AddFromEntry(table);
                dictionary.Add(sheetIndex, oldIndex);
            }
        }

        return dictionary;
    }

    /// <summary>
    /// Passes the entry's record text on to GetOrAddIndex, so empty text throws ArgumentException
    /// there.
    /// </summary>
    private int AddFromEntry(FormatEntry namesTable)
    {
        if (namesTable == null)
            throw new ArgumentNullException("namesTable");

        return AddFromRecord(namesTable.GetRecord());
    }

    private int AddFromRecord(StringRecord7 externNameRecord)
    {
        if (externNameRecord == null)
            throw new ArgumentNullException("externNameRecord");

        string str = externNameRecord.Text;
        return GetOrAddIndex(str);
    }

    /// <summary>
    /// Writes fixed texts at indexes 27-36 and 50-58 through AddEntry, replacing existing entries
    /// at those indexes.
    /// </summary>
    private void AddExtendedNames()
    {
        AddEntry(27, "1");
        AddEntry(28, "2");
        AddEntry(29, "3");
        AddEntry(30, "4");
        AddEntry(31, "5");
        AddEntry(32, "6");
        AddEntry(33, "7");
        AddEntry(34, "8");
        AddEntry(35, "9");
        AddEntry(36, "10");

        AddEntry(50, "11");
        AddEntry(51, "12");
        AddEntry(52, "13");
        AddEntry(53, "14");
        AddEntry(54, "15");
        AddEntry(55, "16");
        AddEntry(56, "17");
        AddEntry(57, "18");
        AddEntry(58, "19");
    }

    /// <summary>
    /// The 50-58 half of AddExtendedNames only.
    /// </summary>
    private void AddSupplementaryNames()
    {
        AddEntry(50, "11");
        AddEntry(51, "12");
        AddEntry(52, "13");
        AddEntry(53, "14");
        AddEntry(54, "15");
        AddEntry(55, "16");
        AddEntry(56, "17");
        AddEntry(57, "18");
        AddEntry(58, "19");
    }

    internal void AddNamesForCode(int maxExceedRefIndex)
    {
        if (maxExceedRefIndex == FirstExtendedCode)
            AddExtendedNames();
        else if (maxExceedRefIndex == SecondExtendedCode)
            AddSupplementaryNames();
    }

    /// <summary>
    /// Runs once; any later call returns at once while groups holds entries. The "Year" group is
    /// the five fixed indexes followed by one index per additionalFormats element, so its positions
    /// 0-4 are fixed and position 5 is the first additional format.
    /// </summary>
    internal void InitializeGroups()
    {
        if (this.groups.Count > 0)
            return;

        List<int> list = new List<int>();
        list.AddRange(new int[]
        {
            14,
            15,
            16,
            17,
            22
        });
        string[] array = this.additionalFormats;

        for (int i = 0; i < array.Length; ++i)
        {
            string str = array[i];
            list.Add(GetOrAddIndex(str));
        }

        this.groups.Add("Area", new int[]
        {
            9,
            10
        });
        this.groups.Add("Month", new int[]
        {
            3,
            4,
            5,
            6,
            7,
            8
        });
        this.groups.Add("RefMonth", new int[]
        {
            2,
            7
        });
        this.groups.Add("Year", list.ToArray());
        this.groups.Add("RefArea", new int[]
        {
            18,
            19,
            20,
            21
        });
        this.groups.Add("Decade", new int[]
        {
            12,
            13
        });
        this.groups.Add("RefDecade", new int[]
        {
            11
        });
    }

    /// <summary>
    /// Picks a "Year" group format from the shape of value. A '!' at position 0-2 goes straight to
    /// FindMatchingFormat. Otherwise, with a '!', the first "!!" and the last character are removed
    /// before splitting. Example: "abcd!!ef!!gh" becomes "abcdef!!g", which splits on '!' into
    /// three parts.
    /// </summary>
    internal string ResolveReference(string value)
    {
        string[] separators = new string[]
        {
            "!!",
            "!!",
            "!!",
            "!!"
        };
        string separator = null;
        bool flag = false;
        int num = value.IndexOf('!');
        if (num != -1)
        {
            flag = true;
            if (num <= 2)
                return FindMatchingFormat(value);
        }

        for (int i = 0; i < separators.Length; ++i)
        {
            if (value.IndexOf(separators[i]) != -1)
            {
                separator = separators[i];
                break;
            }
        }

        int[] formats = this.groups["Year"];
        string text = value;
        if (flag)
        {
            int index = value.IndexOf("!!");
            if (index != -1)
            {
                text = value.Remove(index, 2);
                text = text.Remove(text.Length - 1);
            }

            index = value.IndexOf("!!");
            if (index != -1)
            {
                text = value.Remove(index, 2);
                text = text.Remove(text.Length - 1);
            }
        }

        string[] parts = text.Split(new char[] { separator[0] });
        int partCount = parts.Length;
        if (partCount == 3)
        {
            // ContainsMarker(value) is true whenever flag is, so this branch returns the entry at
            // Year position 5.
            if (flag)
            {
                if (!this.ContainsMarker(value))
                    return this.entriesByIndex[formats[4]].GetFormatString();

                return this.entriesByIndex[formats[5]].GetFormatString();
            }

            // The Length check keeps IsLetter at position 1 inside the string; a letter there
            // selects Year position 1, anything else position 0.
            if (parts[1].Length > 1 && char.IsLetter(parts[1], 1))
                return this.entriesByIndex[formats[1]].GetFormatString();

            return this.entriesByIndex[formats[0]].GetFormatString();
        }

        if (partCount == 2)
        {
            if (char.IsLetter(parts[1], 1))
                return this.entriesByIndex[formats[2]].GetFormatString();

            return this.entriesByIndex[formats[3]].GetFormatString();
        }

        return FindMatchingFormat(value);
    }

    /// <summary>
    /// Starts from Year position 0, then scans the whole group and keeps the last format whose '!'
    /// presence and multi-part status both equal value's. Later group members therefore win ties,
    /// and with no match position 0 is returned.
    /// </summary>
    private string FindMatchingFormat(string value)
    {
        bool b = false;
        bool b2 = false;
        b = this.ContainsMarker(value);
        b2 = this.HasMultipleParts(value);
        int[] formats = this.groups["Year"];
        string result = this.entriesByIndex[formats[0]].GetFormatString();
        for (int i = 0; i < formats.Length; ++i)
        {
            string text = this.entriesByIndex[formats[i]].GetFormatString();
            if (this.ContainsMarker(text) == b && this.HasMultipleParts(text) == b2)
            {
                result = text;
            }
        }

        return result;
    }

    /// <summary>
    /// True only with at least two '!': "a!b!c" splits into three pieces (true), "a!b" into two
    /// (false).
    /// </summary>
    private bool HasMultipleParts(string value)
    {
        string[] array = value.Split(new char[]
        {
            '!'
        });
        return array.Length > 2;
    }

    private bool ContainsMarker(string value)
    {
        return value.IndexOf("!") != -1;
    }

    /// <summary>
    /// Replaces the null from FindDisplayName with an empty string, so callers never receive null.
    /// </summary>
    internal string ResolveDisplayName(string value)
    {
        string result = this.FindDisplayName(value);
        bool flag = result == null;
        if (flag)
        {
            result = string.Empty;
        }

        return result;
    }

    private string FindDisplayName(string value)
    {
        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;
        bool flag6 = false;
        // All six flags test value for '!', so they are all true or all false. With a '!', the
        // Month branch runs; without one, the final else returns entry 1's text.
        flag6 = (value.IndexOf("!") != -1);
        flag = (value.IndexOf("!"[0]) != -1);
        flag2 = (value.IndexOf("!"[0]) != -1);
        flag3 = (value.IndexOf("!"[0]) != -1);
        flag4 = (value.IndexOf("!"[0]) != -1);
        flag5 = (value.IndexOf("!"[0]) != -1);
        int[] array = null;
        string result = null;
        FormatEntry anyNameRecord = null;

        if (flag3)
        {
            array = this.groups["Month"];
            for (int i = 0; i < array.Length; ++i)
            {
                anyNameRecord = this.entriesByIndex[array[i]];
                // Entries with one section or none are skipped. Because flag and flag6 are true
                // here, the first Month entry with several sections and a '!' in its text wins;
                // with none, result stays null.
                if (anyNameRecord.GetSectionCount() <= 1)
                    continue;
                if (!flag)
                    continue;
                if (flag6 && anyNameRecord.GetFormatString().IndexOf("!") == -1)
                    continue;

                result = anyNameRecord.GetFormatString();
                break;
            }
        }
        else if (flag5)
        {
            array = this.groups["Decade"];
            // Text before the first '!' of one character or less selects Decade position 0 (index
            // 12), a longer one position 1 (index 13).
            if (value.Split(new char[] { "!"[0] })[0].Length <= 1)
                anyNameRecord = this.entriesByIndex[array[0]];
            else
                anyNameRecord = this.entriesByIndex[array[1]];

            result = anyNameRecord.GetFormatString();
        }
        else if (flag2)
        {
            array = this.groups["Area"];
            if (!flag)
                result = this.entriesByIndex[array[0]].GetFormatString();
            else
                result = this.entriesByIndex[array[1]].GetFormatString();
        }
        else if (flag)
        {
            array = this.groups["RefMonth"];
            if (!flag6)
            {
                result = this.entriesByIndex[array[0]].GetFormatString();
            }
            else
            {
                array = this.groups["RefArea"];
                result = string.Concat("!", this.entriesByIndex[array[1]].GetFormatString());
            }
        }
        else if (flag4)
        {
            array = this.groups["RefDecade"];
            anyNameRecord = this.entriesByIndex[array[0]];
            result = anyNameRecord.GetFormatString();
        }
        else if (flag6)
        {
            array = this.groups["Area"];
            result = string.Concat("!", this.entriesByIndex[array[1]].GetFormatString());
        }
        else
        {
            result = this.entriesByIndex[1].GetFormatString();
        }

        return result;
    }

    /// <summary>
    /// Enumerates in ascending index order, because the underlying store is sorted.
    /// </summary>
    public IEnumerator<KeyValuePair<int, FormatEntry>> EnumerateEntries()
    {
        return entriesByIndex.GetEnumerator();
    }

    /// <summary>
    /// Removes the entry's text key too, even when that key maps to another entry with the same
    /// text.
    /// </summary>
    public void RemoveByIndex(int index)
    {
        FormatEntry nameTable = entriesByIndex[index];
        if (nameTable != null)
        {
            entriesByIndex.Remove(index);
            entriesByText.Remove(nameTable.GetFormatString());
        }
    }

    public bool ContainsIndex(int index)
    {
        return entriesByIndex.Contains(index);
    }

    /// <summary>
    /// Empties only the two entry maps; groups, NameIndexes and NameIds keep indexes that may no
    /// longer have entries.
    /// </summary>
    public void Clear()
    {
        entriesByIndex.Clear();
        entriesByText.Clear();
    }
    #endregion
}
