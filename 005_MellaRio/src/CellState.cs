internal partial class CellState
{
    internal Workbook3 Book;

    internal SheetRecord CellStore;

    internal StyleSheet Dependents;

    internal Workbook4 Container;

    internal OptionFlags Options;

    internal Computer Computer;

    internal CellRecord9 ActiveCell;

    internal System.Collections.ArrayList ColumnGroups;

    internal System.Collections.ArrayList ColumnList;

    internal int BaseRow;

    internal int EndRow;

    internal int FirstColumn;

    internal int ColumnWidth;

    internal int FrozenRows;

    internal int ColumnIndex;

    internal int ColumnCount;

    internal bool IsFrozen;

    internal bool Closed;

    internal bool HasFilter;

    internal bool IsDirty;

    internal bool IsLocked;

    internal bool IsLocked2;

    internal int Level;

    internal bool IsHidden;

    internal int MinIndex;

    internal int CurrentIndex;

    internal string Title;

    internal bool Enabled;

    internal bool Active;

    internal bool CanEdit;

    internal bool CanCopy;

    internal bool CanSort;

    internal bool CanFilter;

    internal bool IsMerged;

    internal bool IsProtected;

    internal bool IsAutoFit;

    internal bool WrapText;

    internal bool IsBold;

    internal bool IsItalic;

    internal string Prefix;

    internal string Suffix;

    internal string DefaultName;

    internal string Footer;

    internal int Version;

    internal System.Collections.ArrayList Blobs;

    internal ActivationController Activation;

    internal int Revision;

    internal FormulaHost FormulaHost;

    internal CellFormat7[,] CellGrid;

    internal CellFormat7[,] ShadowGrid;

    internal bool HasValue;

    internal CellFormatter2 FormatRules;

    internal bool IsBusy;

    internal CellValidator Extent;

    internal CellSorter Group;

    internal CellRecord9 Anchor;

    private object handle;

    private bool IsInitialized;

    private bool isLoaded;

    private string Title2;

    private string Author;

    internal int Anchor2;

    internal bool IsEmpty;

    private byte Precision;

    /// <summary>
    /// Creates a fresh Editor over this state and calls its asjm; the editor is not kept, so each
    /// call starts from a new instance.
    /// </summary>
    internal void Flush()
    {
        Editor editor = new Editor(this);
        editor.asjm();
    }

    /// <summary>
    /// Only checks that Blobs exists, so an allocated but empty list still returns true.
    /// </summary>
    internal bool HasEntries()
    {
        return !(this.Blobs == null);
    }

    /// <summary>
    /// Derives the layout bounds from BaseRow and FirstColumn, so both must be assigned first. For
    /// example, BaseRow 2 and FirstColumn 1 give EndRow 15, ColumnWidth 7, ColumnCount 2, and
    /// FrozenRows and ColumnIndex both 3.
    /// </summary>
    private void InitializeLayout()
    {
        this.EndRow = this.BaseRow + 13;
        // The sum passes through a short cast, so in an unchecked context a value above 32767
        // wraps to a negative number.
        this.ColumnWidth = (short)(this.FirstColumn + 6);
        this.ColumnCount = this.FirstColumn + 1;
        this.FrozenRows = this.ColumnIndex = this.BaseRow + 1;
    }

    /// <summary>
    /// Reconciles the stored cell list with a freshly built CellCollection2. Old records whose qdj
    /// key reappears in the new collection are kept, and so are records with qdc true or with qcp
    /// entries. Every other old record is removed from cells and from the category list matching
    /// its qce. New keys with no old match are inserted, and finally every record is renumbered.
    /// </summary>
    internal void LoadFromSource(CellRange4 range)
    {
        // The loop works on a clone because the method removes records from aplk itself while
        // walking the old entries.
        System.Collections.ArrayList previous = (System.Collections.ArrayList)this.CellStore.cells.aplk.Clone();
        int previousCount = previous.Count;
        CellCollection2 collection = new CellCollection2(this, this.Container);
        // Starts with every key of the new collection; keys matched to an old record are removed
        // below, leaving only the ones to insert.
        System.Collections.ArrayList added = new System.Collections.ArrayList();

        for (int index = 0; index < collection.aplo(); index++)
        {
            added.Add(collection.aplp(index).qdj());
        }

        for (int row = 0; row < previousCount; row++)
        {
            bool keep = false;
            for (int other = 0; other < collection.aplo(); other++)
            {
                if (collection.aplp(other).qdj().Equals(((CellRecord9)previous[row]).qdj()))
                {
                    keep = true;
                    // ArrayList.Remove drops only the first equal key, so a key repeated in the
                    // collection can still be inserted again.
                    added.Remove(collection.aplp(other).qdj());
                    break;
                }
            }

            CellRecord9 current = (CellRecord9)previous[row];
            // These checks run after the key match, so they can only turn a drop into a keep,
            // never the reverse.
            if (current.qdc())
            {
                keep = true;
            }
            else if (current.qcp() != null && current.qcp().elk.Count > 0)
            {
                keep = true;
            }

            if (keep)
            {
                continue;
            }

            CellRecord9 removed = (CellRecord9)previous[row];
            this.CellStore.cells.aplk.Remove(removed);
            // A removed record is also taken out of the typed list chosen by its qce. With no
            // matching case, formula entries whose qcc equals it are purged, but only when qdb is
            // true.
            switch (removed.qce)
            {
                case FlagSet.Column:
                    this.CellStore.strings.aplk.Remove(removed);
                    break;
                case FlagSet.Row:
                    this.CellStore.numbers.aplk.Remove(removed);
                    break;
                case FlagSet.Page:
                    this.CellStore.booleans.aplk.Remove(removed);
                    break;
                case FlagSet.Data:
                    this.CellStore.formulas.aplk.Remove(removed);
                    break;
                default:
                    if (removed.qdb())
                    {
                        for (int position = 0; position < this.CellStore.formulas.aplk.Count; position++)
                        {
                            if (((CellRecord9)this.CellStore.formulas.aplk[position]).qcc.Equals(removed))
                            {
                                this.CellStore.formulas.aplk.RemoveAt(position);
                            }
                        }
                    }
                    break;
            }
        }

        foreach (string key in added)
        {
            CellRecord9 record = collection.aplo(key);
            // Each new record goes in at its own qcl position; ArrayList.Insert throws if qcl is
            // negative or greater than the current count.
            this.CellStore.cells.aplk.Insert(record.qcl, record);
        }

        // Renumbering runs after all removals and insertions, so each record's qcu receives its
        // final position.
        for (int position = 0; position < this.CellStore.cells.aplk.Count; position++)
        {
            CellRecord9 record = (CellRecord9)this.CellStore.cells.aplk[position];
            record.qcu(position);
        }
    }

    /// <summary>
    /// Pairs each cache definition in Container.akzw with the field at the same index in Values().
    /// For each field it rebuilds the item list against the definition's values, keeping nvp
    /// settings from matching old items and restoring a Page field's selection. Fields with qdc
    /// true or any qcp are left untouched, and nothing happens without a Container.
    /// </summary>
    internal void RebuildRows()
    {
        if (this.Container == null)
        {
            return;
        }

        for (int index = 0; index < this.Container.akzw.Count; index++)
        {
            object selectedKey = null;
            bool hasSelection = false;
            CellRecord9 field = this.Values().aplp(index);
            if (field.qdc() || field.qcp() != null)
            {
                continue;
            }

            int missingIndex = -1;
            bool missingAdded = false;
            // Saves the selected item's key before the items are rebuilt, so the selection can be
            // found again by key at the end.
            if (field.qce == FlagSet.Page)
            {
                int selectedIndex = field.qem();
                if (selectedIndex >= 0 && selectedIndex < field.qco().qbr())
                {
                    selectedKey = field.qco().qbq(selectedIndex).nwh();
                    hasSelection = true;
                }
            }

            field.qcz();
            // Snapshot of the old items, used later to copy nvp onto new items with the same nwh.
            System.Collections.ArrayList previousItems = (System.Collections.ArrayList)field.qco().qbp.Clone();
            field.qbz = (CacheDefinition)this.Container.akzw[index];
            if (field.qbw == null || field.qbw.qbr() <= 0)
            {
                continue;
            }

            System.Collections.Hashtable positions = new System.Collections.Hashtable();
            if (field.qbz.apge == null)
            {
                continue;
            }

            int valueCount = field.qbz.apge.Count;
            // Maps each non-null cache value to its position and records the position of a null
            // value in missingIndex. Hashtable.Add throws if the same value occurs twice.
            for (int position = 0; position < field.qbz.apge.Count; position++)
            {
                object value = ((CacheValue)field.qbz.apge[position]).lnf;
                if (value == null)
                {
                    missingIndex = position;
                }
                else
                {
                    positions.Add(value, position);
                }
            }

            System.Collections.ArrayList movedItems = new System.Collections.ArrayList();
            // After each qbr(item) call the index steps back, so the next pass reads the same slot
            // again. Entries with nwb true are set aside to be appended last, and their values
            // leave the map so no duplicate item is created for them.
            for (int item = 0; item < field.qbw.qbr(); item++)
            {
                ColumnProperties entry = field.qbw.qbq(item);
                if (entry.nwb())
                {
                    field.qbw.qbr(item--);
                    positions.Remove(entry.nvw);
                    movedItems.Add(entry);
                }
                else if (entry.nvw != null)
                {
                    field.qbw.qbr(item--);
                }
                else if (!field.qbz.apgy() || entry.nvz() < valueCount)
                {
                    field.qbw.qbr(item--);
                }
            }

            if (positions.Count > 0)
            {
                System.Collections.ArrayList order = new System.Collections.ArrayList(positions.Values);
                order.Sort();
                // Creates items in ascending cache position order; the inner scan finds the key
                // with that position, and positions are unique, so it breaks after one match.
                foreach (int target in order)
                {
                    System.Collections.IDictionaryEnumerator entries = positions.GetEnumerator();
                    while (entries.MoveNext())
                    {
                        if ((int)entries.Value != target)
                        {
                            continue;
                        }

                        // Suppose qbr() starts at 0, each qbq call adds one, valueCount is 4 and
                        // the null value sits at position 1. The value at 0 gets nwd(0). The value
                        // at 2 makes qbr() equal missingIndex + 1, so it takes nwd(1) and an extra
                        // item gets nwd(2). The value at 3 gets nwd(3).
                        if (field.qbw.qbr() < valueCount)
                        {
                            ColumnProperties created = new ColumnProperties(field.qbw);
                            field.qbw.qbq(created);
                            if (missingIndex == -1)
                            {
                                created.nwd(field.qbw.qbr() - 1);
                            }
                            else if (field.qbw.qbr() != missingIndex + 1)
                            {
                                created.nwd(field.qbw.qbr() - 1);
                            }
                            else
                            {
                                created.nwd(missingIndex);
                                ColumnProperties extra = new ColumnProperties(field.qbw);
                                field.qbw.qbq(extra);
                                extra.nwd(field.qbw.qbr() - 1);
                                missingAdded = true;
                            }

                            foreach (ColumnProperties old in previousItems)
                            {
                                if (old.nwh() == created.nwh())
                                {
                                    created.nvp = old.nvp;
                                }
                            }
                        }

                        break;
                    }
                }
            }

            // Adds the blank item at missingIndex when the definition's apgy is true and the
            // ordered pass above has not already placed it; nvp is copied from an old item whose
            // nwh is null.
            if (field.qbz.apgy() && !missingAdded && missingIndex < valueCount)
            {
                ColumnProperties blank = new ColumnProperties(field.qbw);
                field.qbw.qbq(blank);
                blank.nwd(missingIndex);
                foreach (ColumnProperties old in previousItems)
                {
                    if (old.nwh() == null)
                    {
                        blank.nvp = old.nvp;
                    }
                }
            }

            // Items set aside earlier are appended after all rebuilt items.
            foreach (ColumnProperties moved in movedItems)
            {
                field.qbw.qbq(moved);
            }

            // Restores the Page selection to whichever new item's nwh equals the saved key; if
            // none matches, qcq is not called.
            if (hasSelection)
            {
                for (int item = 0; item < field.qbw.qbr(); item++)
                {
                    ColumnProperties entry = field.qbw.qbq(item);
                    if (selectedKey.Equals(entry.nwh()))
                    {
                        field.qcq((short)item);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Layout values are set before the helper objects are built, and Container is assigned before
    /// CellStore. With a Consolidation source, fields 0, 1 and 2 become Column, Row and Data axis
    /// fields, and every later field from Values() becomes a Page field.
    /// </summary>
    internal CellState(Workbook3 book, Workbook4 container, int baseRow, short firstColumn, string source)
    {
        this.CurrentIndex = -1;
        this.CanEdit = true;
        this.CanCopy = true;
        this.CanSort = true;
        this.CanFilter = true;
        this.DefaultName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        this.HasValue = true;
        this.IsInitialized = true;
        this.isLoaded = true;
        this.Anchor2 = -1;
        this.Precision = 0x13;
        this.Book = book;
        this.BaseRow = baseRow;
        this.FirstColumn = firstColumn;
        this.InitializeLayout();
        this.Closed = true;
        this.Enabled = true;
        this.Active = true;
        this.Computer = new Computer(this);
        this.Container = container;
        // Each constructed state raises the container's akzv counter by one.
        container.akzv++;
        this.CellStore = new SheetRecord(this, source);
        this.Dependents = new StyleSheet(this);
        this.Activation = new ActivationController(source);
        this.FormulaHost = new FormulaHost();
        // The host is created empty and then handed this state through gcs.
        this.FormulaHost.gcs(this);
        this.FormatRules = new CellFormatter2(this);
        this.Extent = new CellValidator(this);

        if (container.akzk == CacheSourceType.Consolidation)
        {
            this.AddAxisField(FlagSet.Column, 0);
            this.AddAxisField(FlagSet.Row, 1);
            this.AddAxisField(FlagSet.Data, 2);
            for (int index = 3; index < this.Values().aplo(); index++)
            {
                this.AddAxisField(FlagSet.Page, index);
            }
        }
    }

    /// <summary>
    /// Returns the ColumnGroups positions whose first element equals group, offset by ColumnIndex.
    /// For example, with ColumnIndex 5 and matches at positions 0 and 2, the result is [5, 7].
    /// ColumnGroups must not be null.
    /// </summary>
    internal System.Collections.ArrayList CollectRowIndexes(int group)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (int index = 0; index < this.ColumnGroups.Count; index++)
        {
            int[] entry = (int[])this.ColumnGroups[index];
            if (entry[0] == group)
            {
                result.Add(index + this.ColumnIndex);
            }
        }

        return result;
    }

    /// <summary>
    /// Uses a different list and numbering per qce. Row fields return their Rows() position plus
    /// BaseRow + 1, so position 0 with BaseRow 4 gives 5. Column fields return their raw Columns()
    /// position. Any other field is looked up in Names(). Every branch returns -1 when no entry
    /// Equals the field.
    /// </summary>
    internal int IndexOf(CellRecord9 field)
    {
        if (field.qce == FlagSet.Row)
        {
            for (int index = 0; index < this.Rows().aplo(); index++)
            {
                CellRecord9 row = this.Rows().aplp(index);
                if (row.Equals(field))
                {
                    return index + this.BaseRow + 1;
                }
            }

            return -1;
        }

        if (field.qce == FlagSet.Column)
        {
            for (int index = 0; index < this.Columns().aplo(); index++)
            {
                CellRecord9 column = this.Columns().aplp(index);
                if (column.Equals(field))
                {
                    return index;
                }
            }

            return -1;
        }

        for (int index = 0; index < this.Names().aplo(); index++)
        {
            CellRecord9 name = this.Names().aplp(index);
            if (name.Equals(field))
            {
                return index;
            }
        }

        return -1;
    }
}
