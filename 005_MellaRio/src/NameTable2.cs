/*
 * Keeps an ordered list of Formula3 name records for one SheetContext3, plus a lazily built
 * Hashtable that maps a key made from a sheet index and the upper-cased name to the record's list
 * position. Lookups first pass through SplitSheetName, which turns a "Sheet!Name" prefix into a
 * sheet index, and then through FindIndex, which reads the key table. Adding a record appends it
 * to the list and stores its new position under its key. Removal methods build a map from old
 * positions to new ones, remove records, and hand the map to UpdateReferences, which rewrites
 * formula bytes in records, cells, row tables and links on every sheet through MessageRouter.
 * Methods that remove or move records, or shift sheet indexes, set the key table to null so it is
 * rebuilt on next use.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

[System.Reflection.DefaultMember("Item")]
internal partial class NameTable2 : CollectionBase
{
    /// <summary>
    /// Workbook whose sheets every scan walks; it is also passed to each new Formula3 and to each
    /// MessageRouter call.
    /// </summary>
    private SheetContext3 book;
    /// <summary>
    /// Null until KeyTable() builds it. It maps a key string to a boxed int list position, so it
    /// must be cleared whenever positions or sheet indexes change.
    /// </summary>
    private Hashtable keyTable;

    /// <summary>
    /// The key table is left null here and is built on first lookup.
    /// </summary>
    internal NameTable2(SheetContext3 workbook)
    {
        book = workbook;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal SheetContext3 Sheet()
    {
        return book;
    }

    /// <summary>
    /// Collects aafd() from each record whose aaea() is nonzero and whose aafd() is not null. It
    /// returns null, not an empty array, when no record qualifies.
    /// </summary>
    internal CellRange3[] GetEntries(SheetContext3 workbook)
    {
        ArrayList recordList = new ArrayList();
        for (int i = 0; i < InnerList.Count; i++)
        {
            Formula3 nameRecord = (Formula3)InnerList[i];
            if ((int)nameRecord.aaea() == 0)
                continue;

            CellRange3 formula = nameRecord.aafd();
            if (formula == null)
                continue;

            recordList.Add(formula);
        }

        if (recordList.Count == 0)
            return null;

        CellRange3[] arrFormula = new CellRange3[recordList.Count];
        recordList.CopyTo(arrFormula);
        return arrFormula;
    }

    /// <summary>
    /// Returns a position and appends a new record when no exact match exists. For example,
    /// "Sheet2!Total", where Sheet2 is sheet 1, searches with groupIndex 1 and, on a miss, creates
    /// a record given aaea(2). If the prefix matches no sheet, the whole string, "!" included, is
    /// used as a workbook-level name.
    /// </summary>
    public int IndexOf(string name)
    {
        int groupIndex = -1;
        name = SplitSheetName(name, out groupIndex);
        return IndexOfOrAdd(groupIndex, name);
    }

    /// <summary>
    /// Exact lookup with no fallback. A new record stores groupIndex + 1, so a workbook-level name
    /// (-1) stores 0 and sheet 0 stores 1; the Index() - 1 used when building keys undoes this
    /// shift.
    /// </summary>
    internal int IndexOfOrAdd(int groupIndex, string name)
    {
        int index = FindIndex(name, groupIndex, false);
        if (index != -1)
            return index;

        Formula3 nameRecord = new Formula3(book, name);
        nameRecord.aaea(groupIndex + 1);
        return AddEntry(nameRecord, true);
    }

    /// <summary>
    /// Differs from IndexOfOrAdd only by passing true to FindIndex. A sheet-scoped miss can then
    /// return the workbook-level record of the same name instead of adding a new one.
    /// </summary>
    internal int IndexOfOrAddFolded(int groupIndex, string name)
    {
        int index = FindIndex(name, groupIndex, true);
        if (index != -1)
            return index;

        Formula3 nameRecord = new Formula3(book, name);
        nameRecord.aaea(groupIndex + 1);
        return AddEntry(nameRecord, true);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    private Hashtable KeyTable()
    {
        // Built on first use by walking the records in list order. Index() - 1 turns stored index
        // 0 into -1, so workbook-level records get plain-name keys. When two records share a key,
        // the earlier position wins because later ones are skipped.
        if (keyTable == null)
        {
            keyTable = new Hashtable();
            for (int i = 0; i < Count; i++)
            {
                Formula3 nameRecord = Item(i);
                string key = BuildKey(nameRecord.Index() - 1, nameRecord.Value().ToUpper());
                if (keyTable[key] != null)
                    continue;
                keyTable.Add(key, i);
            }
        }
        return keyTable;
    }

    /// <summary>
    /// Count, read before the add, equals the new record's position.
    /// </summary>
    internal int AddEntry(Formula3 nameRecord, bool addToHashtable)
    {
        int index = Count;

        // KeyTable() is called before InnerList.Add, so a table built at this moment covers only
        // the existing records; the new key is then set, overwriting any earlier entry with the
        // same key. With false the table is untouched, which is why AppendFrom clears it first.
        if (addToHashtable)
        {
            string key = BuildKey(nameRecord.Index() - 1, nameRecord.Value());
            KeyTable()[key] = index;
        }

        InnerList.Add(nameRecord);
        return index;
    }

    /// <summary>
    /// Only records whose aaeb() is null are passed their DisplayText(). The flag chooses between
    /// aaet and aaef for the whole pass.
    /// </summary>
    internal void RefreshAll(bool toHyperlink)
    {
        if (toHyperlink)
        {
            for (int i = 0; i < Count; i++)
            {
                Formula3 nameRecord = Item(i);
                if (nameRecord.aaeb() == null)
                    nameRecord.aaet(nameRecord.DisplayText());
            }
        }
        else
        {
            for (int i = 0; i < Count; i++)
            {
                Formula3 nameRecord = Item(i);
                if (nameRecord.aaeb() == null)
                    nameRecord.aaef(nameRecord.DisplayText());
            }
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Formula3 Item(int index)
    {
        return (Formula3)InnerList[index];
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Formula3 Item(string key)
    {
        key = key.ToUpper();

        int groupIndex = -1;
        key = SplitSheetName(key, out groupIndex);
        int index = FindIndex(key, groupIndex, false);

        if (index == -1)
            return null;

        return Item(index);
    }

    /// <summary>
    /// The candidates keys are record positions and their values start false. After the whole
    /// workbook has been scanned with candidates passed to MessageRouter.ReadSortedList and
    /// loj().amnc, any entry that is true is Reset and kept, and any entry still false is removed.
    /// </summary>
    private void RemoveUnreferenced(SortedList candidates)
    {
        // Cleared up front because positions are about to change.
        keyTable = null;

        for (int i = 0; i < book.Count; i++)
        {
            CellGrid grid = book.tco(i).lnm();
            for (int j = 0; j < grid.CellStore().Count; j++)
            {
                CellInfo4 row = grid.CellStore().wci(j);
                for (int k = 0; k < row.akck(); k++)
                {
                    CellValue8 cell = row.akco(k);
                    if (!cell.HasFormula())
                        continue;

                    if (cell.ucb() != null)
                        MessageRouter.ReadSortedList(cell.ucb().aeej(), -1, -1, candidates, book);
                    else
                        MessageRouter.ReadSortedList(cell.GetRawBytes(), -1, -1, candidates, book);
                }
            }

            WorkbookContext sheet = book.tco(i);
            if (sheet.lpv() != null && sheet.loj().Count > 0)
                sheet.loj().amnc(candidates);

            RowList rows = sheet.lqq();
            for (int j = 0; j < rows.Count; j++)
            {
                CellTable table = rows.GetRow(j);
                for (int k = 0; k < table.CellCount(); k++)
                {
                    Cell3 cell = table.bbdk(k);
                    cell.xua();
                    if (cell.xtv() != null)
                    {
                        byte[] arrFormula = cell.xtv();
                        MessageRouter.ReadSortedList(arrFormula, -1, arrFormula.Length - 1, candidates, book);
                    }

                    if (cell.xtz() != null)
                    {
                        byte[] arrFormula = cell.xtz();
                        MessageRouter.ReadSortedList(arrFormula, -1, arrFormula.Length - 1, candidates, book);
                    }
                }
            }

            CollectionRecord links = sheet.lpz();
            for (int j = 0; j < links.Count; j++)
            {
                CellRange6 link = links.bbda(j);
                if (link.ket() != null)
                {
                    byte[] arrFormula = link.ket();
                    MessageRouter.ReadSortedList(arrFormula, 0, arrFormula.Length - 1, candidates, book);
                }

                if (link.kel() != null)
                {
                    byte[] arrFormula = link.kel();
                    MessageRouter.ReadSortedList(arrFormula, 0, arrFormula.Length - 1, candidates, book);
                }
            }
        }

        // SortedList iterates its keys in ascending order. For each removed candidate, the
        // positions between it and the previous removed one map to their position minus the number
        // removed so far. Example with Count 6 and candidates {1, 4} both false: index 1 sets
        // last=1, removed=1; index 4 adds 2→1 and 3→2, then removed=2; the tail adds 5→3. Position
        // 0 is not in the map and stays unchanged. Kept (true) candidates fall inside these ranges
        // and are mapped like any other position.
        int removed = 0;
        int last = -1;
        Hashtable changedNames = new Hashtable();
        foreach (int index in candidates.Keys)
        {
            if ((bool)candidates[index])
            {
                ((Formula3)InnerList[index]).Reset();
                continue;
            }

            if (last != -1)
            {
                for (last++; last < index; last++)
                    changedNames.Add(last, last - removed);
            }

            last = index;
            removed++;
        }

        // Nothing was removed, so there is no map to apply; the key table was already cleared.
        if (last == -1)
            return;

        for (last++; last < Count; last++)
            changedNames.Add(last, last - removed);

        // Each earlier removal shifts later records down by one, hence index - removed. With {1,
        // 4}, the calls are RemoveAt(1) and then RemoveAt(3).
        removed = 0;
        foreach (int index in candidates.Keys)
        {
            if ((bool)candidates[index])
                continue;

            InnerList.RemoveAt(index - removed);
            removed++;
        }

        UpdateReferences(changedNames);
    }

    /// <summary>
    /// Looks up each name and marks every one found as a false candidate for RemoveUnreferenced.
    /// Names not found are skipped. The same name given twice makes SortedList.Add throw
    /// ArgumentException.
    /// </summary>
    public void AddNames(string[] names)
    {
        SortedList changedNames = new SortedList();

        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];
            int groupIndex = -1;
            name = SplitSheetName(name, out groupIndex);
            int index = FindIndex(name, groupIndex, false);
            if (index == -1)
                continue;

            changedNames.Add(index, false);
        }

        RemoveUnreferenced(changedNames);
    }

    /// <summary>
    /// Does nothing when the name is not found.
    /// </summary>
    public void RemoveByName(string name)
    {
        int groupIndex = -1;
        name = SplitSheetName(name, out groupIndex);
        int index = FindIndex(name, groupIndex, false);

        if (index == -1)
            return;

        RemoveAndReindex(index);
    }

    /// <summary>
    /// When aaev() is true the record is only Reset and stays, so no position changes.
    /// </summary>
    public void RemoveAndReindex(int index)
    {
        Formula3 nameRecord = Item(index);
        if (nameRecord.aaev())
        {
            nameRecord.Reset();
            return;
        }

        // The map is built while Count still includes the record. Removing position 2 of 5 gives
        // 3→2 and 4→3. Removing the last record gives an empty map, and UpdateReferences returns
        // at once.
        keyTable = null;
        Hashtable changedNames = new Hashtable();
        for (int newIndex = index + 1; newIndex < Count; newIndex++)
        {
            changedNames.Add(newIndex, newIndex - 1);
        }
        InnerList.RemoveAt(index);
        UpdateReferences(changedNames);
    }

    /// <summary>
    /// Walks the same sources as RemoveUnreferenced, in the same order, but passes a bool array
    /// with one slot per current position, all false at the start, to MessageRouter.ReadBoolArray
    /// and amnc.
    /// </summary>
    private bool[] CollectReferences()
    {
        bool[] changedNames = new bool[Count];

        for (int i = 0; i < book.Count; i++)
        {
            CellGrid grid = book.tco(i).lnm();
            for (int j = 0; j < grid.CellStore().Count; j++)
            {
                CellInfo4 row = grid.CellStore().wci(j);
                for (int k = 0; k < row.akck(); k++)
                {
                    CellValue8 cell = row.akco(k);
                    if (!cell.HasFormula())
                        continue;

                    if (cell.ucb() != null)
                        MessageRouter.ReadBoolArray(cell.ucb().aeej(), -1, -1, changedNames, book);
                    else
                        MessageRouter.ReadBoolArray(cell.GetRawBytes(), -1, -1, changedNames, book);
                }
            }

            WorkbookContext sheet = book.tco(i);
            if (sheet.lpv() != null && sheet.loj().Count > 0)
                sheet.loj().amnc(changedNames);

            RowList rows = sheet.lqq();
            for (int j = 0; j < rows.Count; j++)
            {
                CellTable table = rows.GetRow(j);
                for (int k = 0; k < table.CellCount(); k++)
                {
                    Cell3 cell = table.bbdk(k);
                    cell.xua();
                    if (cell.xtv() != null)
                    {
                        byte[] arrFormula = cell.xtv();
                        MessageRouter.ReadBoolArray(arrFormula, -1, arrFormula.Length - 1, changedNames, book);
                    }

                    if (cell.xtz() != null)
                    {
                        byte[] arrFormula = cell.xtz();
                        MessageRouter.ReadBoolArray(arrFormula, -1, arrFormula.Length - 1, changedNames, book);
                    }
                }
            }

            CollectionRecord links = sheet.lpz();
            for (int j = 0; j < links.Count; j++)
            {
                CellRange6 link = links.bbda(j);
                if (link.ket() != null)
                {
                    byte[] arrFormula = link.ket();
                    MessageRouter.ReadBoolArray(arrFormula, 0, arrFormula.Length - 1, changedNames, book);
                }

                if (link.kel() != null)
                {
                    byte[] arrFormula = link.kel();
                    MessageRouter.ReadBoolArray(arrFormula, 0, arrFormula.Length - 1, changedNames, book);
                }
            }
        }

        return changedNames;
    }

    /// <summary>
    /// oldIndex walks the original positions, which index into used, while index walks the
    /// shrinking list. It is decremented after RemoveAt so the record that shifted down is visited
    /// next. A kept record maps to changedNames.Count, the number kept so far. Example: used =
    /// [true, false, true] gives 0→0, removes position 1, and gives 2→1.
    /// </summary>
    public void RemoveUnmarked()
    {
        bool[] used = CollectReferences();
        Hashtable changedNames = new Hashtable();
        keyTable = null;

        for (int oldIndex = 0, index = 0; index < Count; oldIndex++, index++)
        {
            Formula3 nameRecord = Item(index);
            if (used[oldIndex])
            {
                changedNames.Add(oldIndex, changedNames.Count);
                nameRecord.Reset();
            }
            else
            {
                InnerList.RemoveAt(index--);
            }
        }

        UpdateReferences(changedNames);
    }

    /// <summary>
    /// The key table is dropped along with the records so no stale positions remain.
    /// </summary>
    internal void ClearAll()
    {
        keyTable = null;
        InnerList.Clear();
    }

    /// <summary>
    /// ProcessEntries runs first so the records it maintains are current before comparison. Two
    /// records are duplicates when their Index() values are equal and their aaeq() values match
    /// case-insensitively. Each first occurrence maps to its position minus the duplicates before
    /// it. Each later duplicate maps to that first occurrence's new position, so references to it
    /// are redirected. Example: A, B, a on one sheet gives 0→0, 2→0 and 1→1, and removes position
    /// 2.
    /// </summary>
    public void RemoveDuplicates()
    {
        ProcessEntries();
        keyTable = null;
        Hashtable existed = new Hashtable();
        bool[] exsitFlags = new bool[Count];
        int removed = 0;

        for (int index = 0; index < Count; index++)
        {
            if (exsitFlags[index])
            {
                removed++;
                continue;
            }

            Formula3 tempNameRecord = Item(index);
            existed.Add(index, index - removed);
            for (int i = index + 1; i < Count; i++)
            {
                Formula3 nameRecord = Item(i);
                if (tempNameRecord.Index() == nameRecord.Index()
                    && string.Compare(tempNameRecord.aaeq(), nameRecord.aaeq(), true) == 0)
                {
                    exsitFlags[i] = true;
                    existed.Add(i, index - removed);
                }
            }
        }

        // Removing from the end keeps the lower flagged positions valid.
        for (int i = exsitFlags.Length - 1; i >= 0; i--)
        {
            if (exsitFlags[i])
                InnerList.RemoveAt(i);
        }

        UpdateReferences(existed);
    }

    /// <summary>
    /// ProcessEntries runs and the key table is cleared before the map from
    /// RecordIndexBuilder.BuildKeyIndex is applied.
    /// </summary>
    public void ReloadFromSheet()
    {
        ProcessEntries();
        keyTable = null;

        Hashtable changedNames = RecordIndexBuilder.BuildKeyIndex(book);
        UpdateReferences(changedNames);
    }

    /// <summary>
    /// An empty map returns at once without walking the workbook. Otherwise the same map is applied
    /// in turn to each record's aaeb() bytes, to formula cells through ApplyFormatting, to
    /// lpu().vyd, to table cells, and to sheet links.
    /// </summary>
    private void UpdateReferences(Hashtable changedNames)
    {
        if (changedNames.Count == 0)
            return;

        for (int index = 0; index < Count; index++)
        {
            byte[] arrFormula = Item(index).aaeb();
            if (arrFormula != null)
                MessageRouter.ReadTable(arrFormula, -1, arrFormula.Length - 1, changedNames, book);
        }

        for (int i = 0; i < book.Count; i++)
        {
            CellGrid grid = book.tco(i).lnm();
            for (int j = 0; j < grid.CellStore().Count; j++)
            {
                CellInfo4 row = grid.CellStore().wci(j);
                for (int k = 0; k < row.akck(); k++)
                {
                    CellValue8 cell = row.akco(k);
                    if (cell.HasFormula())
                        cell.ApplyFormatting(changedNames);
                }
            }

            WorkbookContext sheet = book.tco(i);
            if (sheet.lpv() != null)
                sheet.lpu().vyd(changedNames);

            RowList rows = sheet.lqq();
            for (int j = 0; j < rows.Count; j++)
            {
                CellTable table = rows.GetRow(j);
                for (int k = 0; k < table.CellCount(); k++)
                {
                    Cell3 cell = table.bbdk(k);
                    // xua() is called on each table cell before xtv() and xtz() are read, as in
                    // the other two workbook scans. Cell formulas are read from start -1 and link
                    // formulas from 0, both ending at Length - 1.
                    cell.xua();
                    if (cell.xtv() != null)
                    {
                        byte[] arrFormula = cell.xtv();
                        MessageRouter.ReadTable(arrFormula, -1, arrFormula.Length - 1, changedNames, book);
                    }

                    if (cell.xtz() != null)
                    {
                        byte[] arrFormula = cell.xtz();
                        MessageRouter.ReadTable(arrFormula, -1, arrFormula.Length - 1, changedNames, book);
                    }
                }
            }

            CollectionRecord links = sheet.lpz();
            for (int j = 0; j < links.Count; j++)
            {
                CellRange6 link = links.bbda(j);
                if (link.ket() != null)
                {
                    byte[] arrFormula = link.ket();
                    MessageRouter.ReadTable(arrFormula, 0, arrFormula.Length - 1, changedNames, book);
                }

                if (link.kel() != null)
                {
                    byte[] arrFormula = link.kel();
                    MessageRouter.ReadTable(arrFormula, 0, arrFormula.Length - 1, changedNames, book);
                }
            }
        }
    }

    /// <summary>
    /// Looks a name up by sheet index; optionally falls back to the key without sheet index.
    /// </summary>
    internal int FindIndex(string key, int groupIndex, bool excludeSemp)
    {
        // Example: "Total" on sheet 2 first tries "2!TOTAL". If that misses and excludeSemp is
        // true, it then tries "TOTAL". With groupIndex -1 the first try already uses the plain
        // key, so there is no second try.
        key = key.ToUpper();
        object index = KeyTable()[BuildKey(groupIndex, key)];
        if (index != null)
            return (int)index;

        if (!excludeSemp || groupIndex < 0)
            return -1;

        index = KeyTable()[key];
        if (index == null)
            return -1;

        return (int)index;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal Formula3 Item(string key, int groupIndex)
    {
        int index = FindIndex(key, groupIndex, false);
        if (index == -1)
            return null;

        return Item(index);
    }

    internal int FindIndexSimple(string key, int groupIndex)
    {
        return FindIndex(key, groupIndex, false);
    }

    /// <summary>
    /// Returns {bookIndex, index}, where bookIndex is -1 unless the name carried a prefix, and
    /// index is -1 when the name is neither found nor added.
    /// </summary>
    internal int[] ResolveReference(int groupIndex, string name, bool isFunction, bool addIfMissing)
    {
        int sheetIndex = -1;
        int separator = name.IndexOf(RecordTableEnumerator.b("", 17));
        int bookIndex = -1;
        int index = -1;

        // A name without the separator is looked up with fallback to the workbook-level name of
        // the same text.
        if (separator == -1)
        {
            index = FindIndex(name, groupIndex, true);
        }
        else
        {
            string bookName = name.Substring(0, separator);
            name = name.Substring(separator + 1);
            string upperName = name.ToUpper();
            // The prefix is resolved into three values: book index, extern index and sheet index.
            int[] parts = ValueConverter.amiz(book, bookName);
            bookIndex = parts[0];
            int externIndex = parts[1];
            sheetIndex = parts[2];

            // When the extern index differs from book.tdb(), the name is matched
            // case-insensitively against that PathValue's entries. The loop does not stop early,
            // so the last match wins. A DefinedName is appended when there is no match, and the
            // method returns without touching this table.
            if (externIndex != book.tdb())
            {
                PathValue external = book.tdq().ajxz(externIndex);
                for (int i = 0; i < external.Entries().Count; i++)
                {
                    DefinedName entry = (DefinedName)external.Entries()[i];
                    if (entry.axuc().ToUpper() == upperName)
                        index = i;
                }

                if (index == -1)
                {
                    DefinedName entry = new DefinedName(external);
                    entry.axty(name);
                    index = external.Entries().Add(entry);
                }

                return new int[] { bookIndex, index };
            }

            if (sheetIndex == -1)
                index = FindIndex(name, groupIndex, true);
            else
                index = FindIndex(name, sheetIndex, true);
        }

        if (index != -1)
        {
            // A match on a workbook-level record (stored index 0) drops the book index to -1.
            if (bookIndex != -1 && Item(index).Index() == 0)
                bookIndex = -1;

            return new int[] { bookIndex, index };
        }

        // The new record stores sheetIndex + 1, which is 0 (workbook level) whenever no prefix
        // gave a sheet, whatever groupIndex was. The ushort cast selects a different aaea
        // overload, which is applied after the record is added.
        if (addIfMissing)
        {
            Formula3 nameRecord = new Formula3(book, name);
            nameRecord.aaea(sheetIndex + 1);
            index = AddEntry(nameRecord, true);
            if (isFunction)
                nameRecord.aaea((ushort)14);
        }

        return new int[] { bookIndex, index };
    }

    /// <summary>
    /// Affects only the first record whose stored index is sheetIndex + 1, whose aaea() is 0 and
    /// whose aaeg() equals code. Nothing happens when no record matches.
    /// </summary>
    internal void FlagEntry(int sheetIndex, byte code)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            Formula3 nameRecord = (Formula3)InnerList[i];
            if (nameRecord.Index() != sheetIndex + 1)
                continue;
            if ((int)nameRecord.aaea() != 0)
                continue;
            if (nameRecord.aaeg() != code)
                continue;

            nameRecord.aaec(true);
            nameRecord.Reset();
            return;
        }
    }

    /// <summary>
    /// Records on the given sheet become false candidates. Records on later sheets are moved down
    /// by DecrementIndex. Workbook-level records (stored 0) are left alone. Example: for sheet 1,
    /// stored 2 becomes a candidate and stored 3 becomes 2.
    /// </summary>
    internal void RemoveShiftedEntries(int sheetIndex)
    {
        SortedList changedNames = new SortedList();
        for (int i = 0; i < InnerList.Count; i++)
        {
            Formula3 nameRecord = (Formula3)InnerList[i];
            if (nameRecord.Index() == sheetIndex + 1)
                changedNames.Add(i, false);
            else if (nameRecord.Index() > sheetIndex + 1)
                nameRecord.DecrementIndex();
        }
        RemoveUnreferenced(changedNames);
    }

    internal void ShiftIndexes(int sheetIndex)
    {
        // After the increment, sheetIndex equals the stored value of the given sheet. Records
        // stored at that value or higher move up one; stored 0 is always below it and never moves.
        // Example: for sheet 1, stored 2 and above gain one.
        sheetIndex++;
        keyTable = null;
        for (int i = 0; i < InnerList.Count; i++)
        {
            Formula3 nameRecord = (Formula3)InnerList[i];
            if (nameRecord.Index() < sheetIndex)
                continue;

            nameRecord.aaea(nameRecord.Index() + 1);
        }
    }

    /// <summary>
    /// Example: oldIndex 3 and newIndex 1 move stored 4 to 2, and stored 2 and 3 to 3 and 4.
    /// </summary>
    internal void ShiftRange(int oldIndex, int newIndex)
    {
        keyTable = null;
        for (int i = 0; i < InnerList.Count; i++)
        {
            Formula3 nameRecord = (Formula3)InnerList[i];
            if (nameRecord.Index() == oldIndex + 1)
                nameRecord.aaea(newIndex + 1);
            else if (nameRecord.Index() <= oldIndex && nameRecord.Index() > newIndex)
                nameRecord.aaea(nameRecord.Index() + 1);
        }
    }

    /// <summary>
    /// Replaces the current contents rather than adding to them. Each source record is copied into
    /// a new Formula3 bound to this book through aaec. The key table is cleared so it is later
    /// built from all the copies.
    /// </summary>
    internal void AppendFrom(NameTable2 source)
    {
        InnerList.Clear();
        keyTable = null;
        for (int i = 0; i < source.Count; i++)
        {
            Formula3 sourceRecord = (Formula3)source.InnerList[i];
            Formula3 nameRecord = new Formula3(book);
            nameRecord.aaec(sourceRecord);
            AddEntry(nameRecord, false);
        }
    }

    /// <summary>
    /// Applies aaec to workbook-level records and to records on the given sheet, but only those
    /// that have aaeb() bytes.
    /// </summary>
    internal void SetEntryRange(int sheetIndex, int first, int count)
    {
        for (int i = 0; i < Count; i++)
        {
            Formula3 nameRecord = Item(i);
            if ((nameRecord.Index() == 0 || nameRecord.Index() == sheetIndex + 1)
                && nameRecord.aaeb() != null)
            {
                nameRecord.aaec(sheetIndex, first, count);
            }
        }
    }

    /// <summary>
    /// Same selection as SetEntryRange, but calls the aaea overload with the same three arguments.
    /// </summary>
    internal void SetEntryAt(int sheetIndex, int first, int count)
    {
        for (int i = 0; i < Count; i++)
        {
            Formula3 nameRecord = Item(i);
            if ((nameRecord.Index() == 0 || nameRecord.Index() == sheetIndex + 1)
                && nameRecord.aaeb() != null)
            {
                nameRecord.aaea(sheetIndex, first, count);
            }
        }
    }

    /// <summary>
    /// For each workbook-level record and each record on this sheet that has aaeb() bytes, writes
    /// through MessageRouter.WritePhased and then calls aaea with null. The cast selects the string
    /// overload.
    /// </summary>
    internal void WriteEntries(WorkbookContext sheet, CellRange4 range, int offset, Align align)
    {
        for (int i = 0; i < Count; i++)
        {
            Formula3 nameRecord = Item(i);
            if ((nameRecord.Index() == 0 || nameRecord.Index() == sheet.lpx() + 1)
                && nameRecord.aaeb() != null)
            {
                MessageRouter.WritePhased(range, offset, align, sheet, false, nameRecord.aaeb(), -1, -1, 0, 0, 0, 0);
                nameRecord.aaea((string)null);
            }
        }
    }

    /// <summary>
    /// For each sheet: when lpf() is positive, a record for the sheet is fetched or added and set
    /// up; otherwise FlagEntry runs with code 13. Then UpdatePrintArea and UpdatePrintTitles run
    /// only when their FormulaCache flags are set, and each flag is cleared afterwards.
    /// </summary>
    internal void ProcessEntries()
    {
        for (int i = 0; i < book.Count; i++)
        {
            WorkbookContext sheet = book.tco(i);
            try
            {
                if (sheet.lpf() > 0)
                {
                    int index = IndexOfOrAdd(i, RecordTableEnumerator.b("", 2));
                    Formula3 nameRecord = Item(index);
                    nameRecord.aaec(true);
                    nameRecord.aaea(i + 1);
                    nameRecord.aaeo(RecordTableEnumerator.b("", 2));
                    nameRecord.aaea(i, sheet.lni().agsd());
                }
                else
                {
                    FlagEntry(sheet.lpx(), 13);
                }
            }
            catch
            {
                throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 2));
            }

            if (sheet.lnm().FormulaCache().whx())
            {
                UpdatePrintArea(sheet, i);
                sheet.lnm().FormulaCache().whd(false);
            }

            if (sheet.lnm().FormulaCache().wgk())
            {
                UpdatePrintTitles(sheet, i);
                sheet.lnm().FormulaCache().wgl(false);
            }
        }
    }

    /// <summary>
    /// When both wgg() and wgi() are non-empty, they are joined with a separator; when only wgi()
    /// is non-empty, it is used alone.
    /// </summary>
    private void UpdatePrintTitles(WorkbookContext sheet, int sheetIndex)
    {
        string titles = sheet.lpe().wgg();
        if (sheet.lpe().wgi() != null && sheet.lpe().wgi() != "")
        {
            if (titles == null || titles == "")
                titles = sheet.lpe().wgi();
            else
                titles = titles + RecordTableEnumerator.b("", 3) + sheet.lpe().wgi();
        }

        // Non-empty text is stored in a fetched or added record for the sheet. Empty text, when
        // the list is non-empty, instead goes to FlagEntry with code 7. Only the store step is
        // wrapped in the RecordException catch.
        if (titles != null && titles != "")
        {
            try
            {
                int index = IndexOfOrAdd(sheetIndex, RecordTableEnumerator.b("", 3));
                Formula3 nameRecord = Item(index);
                nameRecord.aaea(book, sheetIndex, titles, RecordTableEnumerator.b("", 3));
            }
            catch
            {
                throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 3));
            }
        }
        else if (Count != 0)
        {
            FlagEntry(sheetIndex, 7);
        }
    }

    /// <summary>
    /// Same pattern as UpdatePrintTitles, using the FormulaCache wif() text and FlagEntry code 6.
    /// </summary>
    private void UpdatePrintArea(WorkbookContext sheet, int sheetIndex)
    {
        string area = sheet.lnm().FormulaCache().wif();
        if (area != null && area != "")
        {
            try
            {
                int index = IndexOfOrAdd(sheetIndex, RecordTableEnumerator.b("", 15));
                Formula3 nameRecord = Item(index);
                nameRecord.aaea(book, sheetIndex, area, RecordTableEnumerator.b("", 15));
            }
            catch
            {
                throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 15));
            }
        }
        else if (Count != 0)
        {
            FlagEntry(sheetIndex, 6);
        }
    }

    /// <summary>
    /// Must be called before the record's Value() changes, because the old key is built from the
    /// current Value(). When the table has not been built yet, nothing is done, and a later build
    /// uses whatever names are current then.
    /// </summary>
    internal void RegisterName(Formula3 nameRecord, string newName)
    {
        if (keyTable == null)
            return;

        string oldKey = BuildKey(nameRecord.Index() - 1, nameRecord.Value());
        string newKey = BuildKey(nameRecord.Index() - 1, newName);
        // A new key that is already present throws DuplicateName before anything moves. When the
        // old key is absent, nothing moves and the new key is not added.
        if (keyTable[newKey] != null)
            throw new RecordException(ErrorCode.DuplicateName, RecordTableEnumerator.b("", 3) + newName + RecordTableEnumerator.b("", 3));

        object index = keyTable[oldKey];
        if (index == null)
            return;

        keyTable.Remove(oldKey);
        keyTable[newKey] = index;
    }

    /// <summary>
    /// Builds the lookup key: sheet index + "!" + upper-case name, or only the name without a sheet.
    /// </summary>
    private static string BuildKey(int index, string key)
    {
        // Example: index 2 and "Total" give "2!TOTAL". Sheet 0 gives "0!TOTAL", which differs from
        // the plain key "TOTAL".
        key = key.ToUpper();

        if (index < 0)
            return key;

        return string.Concat(index, "!", key);
    }

    /// <summary>
    /// Splits at the last "!", so any earlier "!" stays in the prefix. The prefix must not be
    /// empty, because its first character is read. A quoted prefix loses its first and last
    /// character, so "'My Sheet'" becomes "My Sheet". Sheet names from lns() are compared
    /// upper-cased. The first sheet that matches sets groupIndex and returns the text after the
    /// "!". When no sheet matches, the full original string is returned with groupIndex -1.
    /// </summary>
    private string SplitSheetName(string name, out int groupIndex)
    {
        groupIndex = -1;
        int dot = name.LastIndexOf('!');
        if (dot == -1)
            return name;

        string groupName = name.Substring(0, dot);
        if (groupName[0] == '\'')
            groupName = groupName.Substring(1, groupName.Length - 2);
        groupName = groupName.ToUpper();

        for (int i = 0; i < book.Count; i++)
        {
            if (book.tco(i).lns().ToUpper().Equals(groupName))
            {
                groupIndex = i;
                name = name.Substring(dot + 1);
                return name;
            }
        }

        return name;
    }
}
