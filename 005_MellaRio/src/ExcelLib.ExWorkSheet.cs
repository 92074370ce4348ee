/*
 * Keeps a workbook's number formats in two views: a list keyed by integer index and a dictionary
 * keyed by format string, both filled through StoreFormat. GetOrCreateIndex is the main entry
 * point: it returns the index of a known string or creates a record with the next free index at or
 * above the custom range and registers it. MapIndexes and MapFromDictionary merge formats from
 * another collection by their strings and return old-to-new index maps, while BuildRecords chooses
 * which entries are written out for a given file version. The Styles region resolves style names
 * against index groups that LoadNameGroups stores in builtInStyleInfo, so LoadNameGroups must run
 * before ExpandName or NormalizeName read those groups.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

internal class FormatCollection : MellaRio.Core.Spreadsheet.XlsObject
{
    #region Constansts
    public const string Period = ".";
    public const string Comma = ",";
    public const string Percent = "%";
    public const string Slash = "/";
    public const string DateKeyword = "date";
    public const string Colon = ":";
    public const string ExponentMarker = "E";
    public const string Minus = "-";
    public const string Dollar = "$";
    # endregion

    #region Fields
    /// <summary>
    /// AddCode compares its argument against these two values; any other value makes it do nothing.
    /// </summary>
    private const int FORM_MIN_ID = 81;
    private const int FORM_MAX_ID = 86;
    private string[] fmtfrms = new string[]{
                                    string.Empty
                                 };
    /// <summary>
    /// Floor for generated indexes: GetOrCreateIndex never hands out a new index below this value
    /// plus one.
    /// </summary>
    private int firstCustomIndex = 163;
    /// <summary>
    /// Default format strings whose position in the array is the index AddStandardRecords registers
    /// them under; BuildRecords also compares current strings against these defaults for versions
    /// other than 97 to 2003.
    /// </summary>
    private string[] fmtstr = new string[] {
         #region Data format code string
                                string.Empty,
                                string.Empty,
                                "$#,##0_);($#,##0)",
                                "$#,##0_);[Red]($#,##0)",
                                "$#,##0.00_);($#,##0.00)",
                                "$#,##0.00_);[Red]($#,##0.00)",
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                "#,##0_);(#,##0)",
                                "#,##0_);[Red](#,##0)",
                                "#,##0.00_);(#,##0.00)",
                                "#,##0.00_);[Red](#,##0.00)",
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
                                string.Empty, "mm:ss.0", "##0.0E+0", "@", "@", "@", "@", "@",
                                string.Empty,
                                string.Empty,
                                 #endregion
                                };
    /// <summary>
    /// Primary store, keyed by the value from __nd4735e3a265e16eee03f5971; GetOrCreateIndex reads
    /// the key at the last position as the highest index in use.
    /// </summary>
    private MellaRio.Core.Spreadsheet.TypedSortedListEx<int, NamedFormatReference> formats = new MellaRio.Core.Spreadsheet.TypedSortedListEx<int, NamedFormatReference>();
    /// <summary>
    /// Secondary lookup by format string; StoreFormat keeps the first reference stored for each
    /// string, so it can hold fewer entries than formats.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, NamedFormatReference> formatsByString = new System.Collections.Generic.Dictionary<string, NamedFormatReference>();
    /// <summary>
    /// Built on first use by the Pool getter and reset to null in CloneTable, so a copy never
    /// shares it with its source.
    /// </summary>
    private FormulaParser m_customStyles;
    /// <summary>
    /// Style groups of format indexes, filled once by LoadNameGroups and read by the style name
    /// methods.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int[]> builtInStyleInfo = new System.Collections.Generic.Dictionary<string, int[]>();
    /// <summary>
    /// Filled together with pendingValues by RegisterNameIndex, so the same position in both lists
    /// forms one pair.
    /// </summary>
    internal System.Collections.Generic.IList<int> pendingKeys = new System.Collections.Generic.List<int>();
    internal System.Collections.Generic.IList<int> pendingValues = new System.Collections.Generic.List<int>();
    #endregion

    #region Properties

    public NamedFormatReference this[int index]
    {
        get
        {
            // Reads from the index-keyed list; an index with no stored format is handled by
            // TypedSortedListEx, not here.
            return formats[index];
        }
    }

    public NamedFormatReference this[string name]
    {
        get
        {
            // A string that was never stored makes the Dictionary indexer throw
            // KeyNotFoundException; call HasName first when absence is possible.
            return formatsByString[name];
        }
    }

    public FormulaParser Pool
    {
        get
        {
            // Creates the parser on first access and reuses it afterwards, passing ReservedHandle
            // cast to ExcelObjectFactory and this collection as owner.
            if (m_customStyles == null )
                m_customStyles = new FormulaParser((ExcelObjectFactory)this.ReservedHandle, this);

            return m_customStyles;
        }
    }
    #endregion

    public FormatCollection(IWorkbookApplication book, object applicant)
        : base(book, applicant)
    {
    }

    #region IList methods

    /// <summary>
    /// If required adds this format to formats list.
    /// </summary>
    /// <param name="style"></param>
    public void RegisterRecord(NumberFormatEntry style)
    {
        if (style == null)
            throw new ArgumentNullException("style");
        // The record is wrapped before StoreFormat, which takes the index and the string from the
        // wrapper, not from the record.
        NamedFormatReference format = new NamedFormatReference(this.ReservedHandle, this, style);
        style.awrn();
        this.StoreFormat(format);
    }

    /// <summary>
    /// Returns the index of the format string, adding a new format when it is missing.
    /// </summary>
    public int GetOrCreateIndex(string formatString)
    {
        if (formatString == null)
            throw new ArgumentNullException("formatString");

        int lastIndex;
        int result;

        // An empty string is rejected with an exception rather than stored; null was already
        // rejected above.
        switch (formatString.Length)
        {
            case 0:
                throw new ArgumentException(string.Empty, string.Empty);
            default:
                if (HasName(formatString))
                {
                    // Known strings reuse their existing index, so calling this twice with the
                    // same string adds only one format.
                    result = this[formatString].__nd4735e3a265e16eee03f5971();
                }
                else
                {
                    // A new index is one above the larger of the highest key and firstCustomIndex:
                    // with a highest key of 100 the result is 164, and with a highest key of 170
                    // it is 171.
                    lastIndex = formats.Count - 1;
                    result = formats.GetKey(lastIndex);
                    if (result < firstCustomIndex)
                        result = firstCustomIndex;
                    result++;
                    // A fresh Format record gets the string and the new index and then goes
                    // through RegisterRecord, so both lookups learn about it before the index is
                    // returned.
                    NumberFormatEntry style = (NumberFormatEntry)BiffRecordFactory.CreateRecord(TBIFFRecord.Format);

                    style.awro(formatString);
                    style.awro(result);
                    RegisterRecord(style);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Check if it has a exist this format string
    /// </summary>
    public bool HasName(string formatString)
    {
        // Null and empty strings report false without touching the dictionary, so GetOrCreateIndex
        // never looks them up.
        if (formatString == null)
            return false;

        switch (formatString.Length)
        {
            case 0:
                return false;
            default:
                return formatsByString.ContainsKey(formatString);
        }
    }

    /// <summary>
    /// Negative indexes and empty strings are ignored; otherwise the string is registered and, when
    /// its index differs from sc, the pair (assigned index, sc) is appended to the pending lists.
    /// </summary>
    internal void RegisterNameIndex(int sc, string formatString, bool numberFormat)
    {
        if (formatString == null || formatString.Length == 0)
            return;
        if (sc >= 0)
        {
            int index = GetOrCreateIndex(formatString);
            if (sc != index)
            {
                pendingKeys.Add(index);
                pendingValues.Add(sc);
            }
        }
    }

    /// <summary>
    /// Stores a format under the caller's index without checking whether the index or string
    /// already exists; an existing entry at that index is replaced in formats.
    /// </summary>
    internal void AddEntry(int sc, string formatString)
    {
        NamedFormatReference fmt;
        if (formatString == null || formatString.Length == 0)
            return;
        if (sc >= 0)
        {
            fmt = new NamedFormatReference(this.ReservedHandle, this, sc, formatString);
            this.StoreFormat(fmt);
        }
    }

    private void StoreFormat(NamedFormatReference format)
    {
        int index;
        string formatString;

        if (format == null)
            throw new ArgumentNullException("format");

        index = format.__nd4735e3a265e16eee03f5971();
        // Assigning through the indexer replaces any format already at this index rather than
        // throwing.
        this.formats[index] = format;

        formatString = format.__n4b227777d4dd1fc61c6f884f();

        // When the string is already mapped, the earlier reference stays in formatsByString even
        // though formats now holds the new one at this index.
        if (formatsByString.ContainsKey(formatString))
            return;

        this.formatsByString[formatString] = format;
    }

    public FormatCollection CloneTable(object parent)
    {
        // MemberwiseClone copies fields by reference, so the three fields reset below are the only
        // ones not shared with the original; pendingKeys, pendingValues and builtInStyleInfo
        // remain the same objects in both.
        FormatCollection copy = (FormatCollection)MemberwiseClone();
        copy.SetParent(parent);
        copy.m_customStyles = null;
        copy.formats = new MellaRio.Core.Spreadsheet.TypedSortedListEx<int, NamedFormatReference>();
        copy.formatsByString = new System.Collections.Generic.Dictionary<string, NamedFormatReference>();

        foreach (KeyValuePair<int, NamedFormatReference> entry in formats)
        {
            // Each format is cloned with the copy as its owner and inserted into both views of the
            // copy under its original key.
            NamedFormatReference format = (NamedFormatReference)entry.Value.Clone(copy);
            copy.formats.Add(entry.Key, format);
            copy.formatsByString.Add(format.__n4b227777d4dd1fc61c6f884f(), format);
        }

        return copy;
    }

    /// <summary>
    /// Despite its name, dest is the source: each of its formats is added to this collection by
    /// string, and the result maps its index there to the index here.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> MapIndexes(FormatCollection dest)
    {
        if (dest == null)
            throw new ArgumentNullException("dest");

        System.Collections.Generic.Dictionary<int, int> indexMap = new System.Collections.Generic.Dictionary<int, int>();
        MellaRio.Core.Spreadsheet.TypedSortedListEx<int, NamedFormatReference> src = dest.formats;

        for (int i = 0; i < src.Count; i++)
        {
            NamedFormatReference format = src.GetByIndex(i);

            int oldIndex = format.__nd4735e3a265e16eee03f5971();
            int newIndex = AddFormat(format);
            // Dictionary.Add throws if two source formats report the same old index.
            indexMap.Add(oldIndex, newIndex);
        }

        return indexMap;
    }

    /// <summary>
    /// Only the keys of indexMap are read; each key is looked up in the format argument and
    /// re-added here, and its values are ignored.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> MapFromDictionary(System.Collections.IDictionary indexMap, FormatCollection format)
    {
        if (indexMap == null)
            throw new ArgumentNullException("indexMap");
        if (format == null)
            throw new ArgumentNullException("format");

        System.Collections.Generic.Dictionary<int, int> result = new System.Collections.Generic.Dictionary<int, int>();
        foreach (int key in indexMap.Keys)
        {
            NamedFormatReference toAdd = format[key];

            int newIndex = AddFormat(toAdd);
            result.Add(key, newIndex);
        }

        return result;
    }

    private int AddFormat(NamedFormatReference toAdd)
    {
        if (toAdd == null)
            throw new ArgumentNullException("toAdd");

        // Matching is done on the format string alone, so an identical string already present here
        // returns its existing index instead of a new one.
        return AddFormat(toAdd.evm());
    }

    private int AddFormat(NumberFormatEntry style)
    {
        if (style == null)
            throw new ArgumentNullException("style");

        string fomrtString = style.awrp();

        return GetOrCreateIndex(fomrtString);
    }

    /// <summary>
    /// Adds a default format to formats, if the passed format
    /// is already in formats, just return the key of the passed style.
    /// </summary>
    /// <param name="formatString"></param>
    /// <returns></returns>
    public int LookupIndex(string formatString)
    {
        NamedFormatReference s;

        // Dictionary.TryGetValue throws ArgumentNullException for a null string; a missing string
        // goes through GetOrCreateIndex and is created.
        if (!formatsByString.TryGetValue(formatString, out s))
        {
            return GetOrCreateIndex(formatString);
        }

        return s.__nd4735e3a265e16eee03f5971();
    }

    public void AddStandardRecords()
    {
        // One record is reused for every array entry and only clones are registered, so stored
        // formats do not share the record being rewritten.
        NumberFormatEntry record = (NumberFormatEntry)BiffRecordFactory.CreateRecord(TBIFFRecord.Format);
        int index = 0;

        for (int i = 0; i < fmtstr.Length; i++)
        {
            record.awro(index);
            record.awro(fmtstr[i]);
            // Positions whose key is already present are skipped, so formats loaded earlier are
            // not replaced by the defaults.
            if (!formats.Contains(record.awrn()))
                RegisterRecord((NumberFormatEntry)record.Clone());
            index++;
        }
    }

    public void AppendRecords(RecordArrayList records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        records.AddRange(BuildRecords(MellaRio.ExcelVersion.Version97to2003));
    }

    internal System.Collections.Generic.List<NumberFormatEntry> BuildRecords(MellaRio.ExcelVersion version)
    {
        int start, end;
        System.Collections.Generic.List<NumberFormatEntry> result = new System.Collections.Generic.List<NumberFormatEntry>();
        NamedFormatReference style;

        // For 97 to 2003 these eight indexes are always written in this order; for other versions
        // only those of the nine listed whose string differs from the fmtstr default are written.
        if (version == MellaRio.ExcelVersion.Version97to2003)
        {
            foreach (int index in new int[] { 5, 6, 7, 8, 42, 41, 44, 43 })
            {
                result.Add(this[index].evm());
            }
        }
        else
        {
            foreach (int index in new int[] { 1, 5, 6, 7, 8, 41, 42, 44, 43 })
            {
                if (this[index].__n4b227777d4dd1fc61c6f884f() != fmtstr[index])
                    result.Add(this[index].evm());
            }
        }

        // Entries after key 49 in list order are then appended, skipping those whose index is
        // below 82; if key 49 is absent, only the fixed entries above are returned.
        start = formats.IndexOfKey(49);
        end = formats.Count;

        if (start < 0)
            return result;

        for (int i = start + 1; i < end; i++)
        {
            style = formats.GetByIndex(i);
            if (style.__nd4735e3a265e16eee03f5971() < 82)
                continue;
            result.Add(style.evm());
        }

        return result;
    }

    internal void AddCode(int i)
    {
        switch (i)
        {
            case FORM_MIN_ID:
                AddFormOneExtented();
                break;
            case FORM_MAX_ID:
                AddFormTwoExtented();
                break;
        }
    }

    private void AddFormTwoExtented()
    {
        AddEntry(50, string.Empty);
        AddEntry(51, string.Empty);
        AddEntry(52, string.Empty);
        AddEntry(53, string.Empty);
        AddEntry(54, string.Empty);
        AddEntry(55, string.Empty);
        AddEntry(56, string.Empty);
        AddEntry(57, string.Empty);
        AddEntry(58, string.Empty);
    }

    private void AddFormOneExtented()
    {
        AddEntry(27, string.Empty);
        AddEntry(28, string.Empty);
        AddEntry(29, string.Empty);
        AddEntry(30, string.Empty);
        AddEntry(31, string.Empty);
        AddEntry(32, string.Empty);
        AddEntry(33, string.Empty);
        AddEntry(34, string.Empty);
        AddEntry(35, string.Empty);
        AddEntry(36, string.Empty);
        AddEntry(50, string.Empty);
        AddEntry(51, string.Empty);
        AddEntry(52, string.Empty);
        AddEntry(53, string.Empty);
        AddEntry(54, string.Empty);
        AddEntry(55, string.Empty);
        AddEntry(56, string.Empty);
        AddEntry(57, string.Empty);
        AddEntry(58, string.Empty);
    }

    #endregion

    #region Styles
    /// <summary>
    /// Add built in styles.
    /// </summary>
    internal void LoadNameGroups()
    {
        // Runs only while the dictionary is empty, so repeated calls do not rebuild the groups.
        if (builtInStyleInfo.Count <= 0)
        {
            List<int> ss = new List<int>();
            ss.AddRange(new int[] { 14, 15, 16, 17, 22 });
            string[] shapes = fmtfrms;

            for (int i = 0; i < shapes.Length; i++)
            {
                string item = shapes[i];
                // Each string from fmtfrms is resolved through GetOrCreateIndex, which can add new
                // formats to the collection while the groups are being built.
                ss.Add(GetOrCreateIndex(item));
            }

            builtInStyleInfo.Add(string.Empty, new int[]{9, 10});
            builtInStyleInfo.Add(string.Empty, new int[]{3, 4, 5, 6, 7, 8});
            builtInStyleInfo.Add(string.Empty, new int[]{2, 7});
            builtInStyleInfo.Add(string.Empty, ss.ToArray());
            builtInStyleInfo.Add(string.Empty, new int[]{18, 19, 20, 21});
            builtInStyleInfo.Add(string.Empty, new int[]{12, 13});
            builtInStyleInfo.Add(string.Empty, new int[]{11});
        }
    }

    /// <summary>
    /// Chooses a built-in format string for a style name from one group: a prefix near the start
    /// defers to MatchStandardName; otherwise the name is split on the first separator found and
    /// the part count decides the group slot.
    /// </summary>
    internal string ExpandName(string styleName)
    {
        string[] separators = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
        string separator = null;
        bool hasPrefix = false;
        int position = styleName.IndexOf(string.Empty[0]);

        if (position != -1)
        {
            hasPrefix = true;
            if (position <= 2)
                return MatchStandardName(styleName);
        }

        foreach (string candidate in separators)
        {
            if (styleName.IndexOf(candidate) != -1)
            {
                separator = candidate;
                break;
            }
        }

        int[] group = builtInStyleInfo[string.Empty];
        string trimmed = styleName;

        if (hasPrefix)
        {
            int start = styleName.IndexOf(string.Empty);
            if (start != -1)
            {
                trimmed = styleName.Remove(start, 2);
                trimmed = trimmed.Remove(trimmed.Length - 1);
            }

            start = styleName.IndexOf(string.Empty);
            if (start != -1)
            {
                trimmed = styleName.Remove(start, 2);
                trimmed = trimmed.Remove(trimmed.Length - 1);
            }
        }

        string[] parts = trimmed.Split(new char[] { separator[0] });
        int count = parts.Length;

        // Three parts: with a prefix, group slot 5 or 4 depending on ContainsMarker; without one,
        // slot 1 when the second part's second character is a letter, else slot 0.
        if (count == 3)
        {
            if (hasPrefix)
            {
                if (ContainsMarker(styleName))
                    return formats[group[5]].__n4b227777d4dd1fc61c6f884f();
                return formats[group[4]].__n4b227777d4dd1fc61c6f884f();
            }

            if (parts[1].Length > 1 && char.IsLetter(parts[1], 1))
                return formats[group[1]].__n4b227777d4dd1fc61c6f884f();
            return formats[group[0]].__n4b227777d4dd1fc61c6f884f();
        }

        // Two parts: slot 2 when the second character of the second part is a letter, else slot 3;
        // any other count falls back to MatchStandardName.
        if (count == 2)
        {
            if (char.IsLetter(parts[1], 1))
                return formats[group[2]].__n4b227777d4dd1fc61c6f884f();
            return formats[group[3]].__n4b227777d4dd1fc61c6f884f();
        }

        return MatchStandardName(styleName);
    }

    /// <summary>
    /// Starts from the group's first format and keeps the last format whose ContainsMarker and
    /// HasMultipleParts results both match those of the input; if none match, the first format's
    /// string is returned.
    /// </summary>
    private string MatchStandardName(string styleName)
    {
        bool hasMarker = ContainsMarker(styleName);
        bool hasManyParts = HasMultipleParts(styleName);
        int[] group = builtInStyleInfo[string.Empty];
        string result = formats[group[0]].__n4b227777d4dd1fc61c6f884f();

        foreach (int index in group)
        {
            string name = formats[index].__n4b227777d4dd1fc61c6f884f();
            if (ContainsMarker(name) == hasMarker && HasMultipleParts(name) == hasManyParts)
                result = name;
        }

        return result;
    }

    private bool HasMultipleParts(string styleName)
    {
        // True only when the separator occurs at least twice, since two occurrences give three
        // pieces.
        return styleName.Split(new char[] { string.Empty[0] }).Length > 2;
    }

    /// <summary>
    /// True when either of the two substrings occurs in the name.
    /// </summary>
    private bool ContainsMarker(string styleName)
    {
        if (styleName.IndexOf(string.Empty) != -1)
            return true;

        return styleName.IndexOf(string.Empty) != -1;
    }

    /// <summary>
    /// Converts a null result from GetStyleNameByPermFuction into an empty string, so callers
    /// always get a non-null value.
    /// </summary>
    internal string NormalizeName(string styleName)
    {
        string result = GetStyleNameByPermFuction(styleName);

        if (result == null)
            return string.Empty;

        return result;
    }

    private string GetStyleNameByPermFuction(string styleName)
    {
        int[] formatIndexes;
        NamedFormatReference fmt;

        // The flags are computed once and tested in a fixed order (third, fifth, second, first,
        // fourth), so a name with several separators takes the first matching branch.
        bool hasMarker = styleName.IndexOf(string.Empty) != -1;
        bool hasFirstSeparator = styleName.IndexOf(string.Empty[0]) != -1;
        bool hasSecondSeparator = styleName.IndexOf(string.Empty[0]) != -1;
        bool hasThirdSeparator = styleName.IndexOf(string.Empty[0]) != -1;
        bool hasFourthSeparator = styleName.IndexOf(string.Empty[0]) != -1;
        bool hasFifthSeparator = styleName.IndexOf(string.Empty[0]) != -1;

        if (hasThirdSeparator)
        {
            formatIndexes = builtInStyleInfo[string.Empty];
            foreach (int index in formatIndexes)
            {
                fmt = formats[index];
                // Without the first separator every format is skipped here, so such names reach
                // the null return below.
                if (fmt.__n4e07408562bedb8b60ce05c1() <= 1 || !hasFirstSeparator)
                    continue;
                if (hasMarker && fmt.__n4b227777d4dd1fc61c6f884f().IndexOf(string.Empty) == -1)
                    continue;
                return fmt.__n4b227777d4dd1fc61c6f884f();
            }

            return null;
        }

        if (hasFifthSeparator)
        {
            formatIndexes = builtInStyleInfo[string.Empty];
            if (styleName.Split(new char[] { string.Empty[0] })[0].Length <= 1)
                fmt = formats[formatIndexes[0]];
            else
                fmt = formats[formatIndexes[1]];
            return fmt.__n4b227777d4dd1fc61c6f884f();
        }

        if (hasSecondSeparator)
        {
            formatIndexes = builtInStyleInfo[string.Empty];
            if (!hasFirstSeparator)
                return formats[formatIndexes[0]].__n4b227777d4dd1fc61c6f884f();
            return formats[formatIndexes[1]].__n4b227777d4dd1fc61c6f884f();
        }

        if (hasFirstSeparator)
        {
            formatIndexes = builtInStyleInfo[string.Empty];
            if (!hasMarker)
                return formats[formatIndexes[0]].__n4b227777d4dd1fc61c6f884f();
            formatIndexes = builtInStyleInfo[string.Empty];
            return string.Concat(string.Empty, formats[formatIndexes[1]].__n4b227777d4dd1fc61c6f884f());
        }

        if (hasFourthSeparator)
        {
            formatIndexes = builtInStyleInfo[string.Empty];
            fmt = formats[formatIndexes[0]];
            return fmt.__n4b227777d4dd1fc61c6f884f();
        }

        // With no separator and no marker the result is the string of index 1 from formats, not
        // from a group.
        if (!hasMarker)
            return formats[1].__n4b227777d4dd1fc61c6f884f();

        formatIndexes = builtInStyleInfo[string.Empty];
        return string.Concat(string.Empty, formats[formatIndexes[1]].__n4b227777d4dd1fc61c6f884f());
    }
    #endregion

    #region Collection members
    public bool IsReadOnly
    {
        get
        {
            // Always false; entries can be added and removed at any time.
            return false;
        }
    }

    public IEnumerator<KeyValuePair<int, NamedFormatReference>> GetEntries()
    {
        return formats.GetEnumerator();
    }

    public void RemoveEntry(int index)
    {
        // Removes the index from both views; if the indexer returns null for this index, nothing
        // is changed.
        NamedFormatReference format = formats[index];
        if (format == null)
            return;

        formats.Remove(index);
        formatsByString.Remove(format.__n4b227777d4dd1fc61c6f884f());
    }

    public bool ContainsIndex(int index)
    {
        return formats.Contains(index);
    }

    public void ClearAll()
    {
        // Only the two lookup views are cleared; the pending lists, builtInStyleInfo and the Pool
        // parser are kept.
        formats.Clear();
        formatsByString.Clear();
    }

    public bool IsFixedSize
    {
        get
        {
            return formats.IsFixedSize;
        }
    }

    public bool IsSynchronized
    {
        get
        {
            return formats.IsSynchronized;
        }
    }

    /// <summary>
    /// Counts entries in formats, which can exceed the number of distinct strings in
    /// formatsByString.
    /// </summary>
    public int Count
    {
        get
        {
            return formats.Count;
        }
    }
    #endregion
}
