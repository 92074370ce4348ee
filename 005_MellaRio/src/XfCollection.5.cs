/*
 * Keeps a workbook's list of CellFormat7 entries together with gri, a dictionary that maps each
 * entry to the instance already stored for an equal entry, so that equal formats can share one
 * slot. Intern, RegisterXf and ReplaceAt add or swap entries and keep gri and the list in step.
 * MergeWith, BuildIndexMap and GetMappedIndex bring in entries from another list: fonts and number
 * formats are mapped first, then each entry is cloned, retargeted and interned, and a map from old
 * to new positions is returned. CompactIndexes removes one slot, folds its children onto existing
 * equal entries and renumbers the rest.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XfCollection :
    CollectionExtended<CellFormat7>,
    MellaRio.Core.ICloneParent
{
    #region Constructors
    internal XfCollection( ParentContainer A_0,object A_1 )
        : base( A_0,A_1 )
    {
        // Starts empty; the methods below read and update gri together with the list, and
        // OnClearComplete empties it whenever the list is cleared.
        gri = new System.Collections.Generic.Dictionary<CellFormat7,CellFormat7>();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Hides the base indexer and adds a bounds check, so any index below 0 or at or above Count
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public new CellFormat7 this[ int index ]
    {
        get
        {
            if( index < 0 || index >= Count )
                throw new System.ArgumentOutOfRangeException( RecordTableEnumerator.b("",14) );
            return InnerList[ index ];
        }
    }

    internal XlsWorkbook Workbook
    {
        get
        {
            // Read from the first entry, so on an empty collection the indexer throws; Intern
            // avoids this by reading the workbook from the incoming format instead.
            return this[0].ᜎ();
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns the instance the caller should use. When gri already holds an equal entry, that
    /// entry is returned and nothing is appended, except in the 97-2003 case below. A new entry is
    /// appended, and the counter in ព keyed by its ᜠ() value starts at 1 or is incremented on each
    /// later call.
    /// </summary>
    public CellFormat7 Intern( CellFormat7 format )
    {
        if( format == null )
        {
            throw new System.ArgumentNullException( RecordTableEnumerator.b("",0) );
        }
        bool addToList = true;
        if( gri.ContainsKey( format ) )
        {
            CellFormat7 original = format;
            format = gri[ format ];
            // For a 97-2003 workbook, when the stored entry's ᜠ() value is between 1 and 14, the
            // incoming instance is kept and appended as well, so equal entries can occupy more
            // than one slot.
            if( Workbook.Version == MellaRio.ExcelVersion.Version97to2003
                && format.ᜠ() != 0 && format.ᜠ() < 15 )
            {
                format = original;
            }
            else
            {
                addToList = false;
            }
        }
        else
        {
            XlsWorkbook workbook = Count > 0 ? Workbook : format.ᜎ();
            // The limit is checked only for formats not yet in gri, and it throws before anything
            // is added, so a full collection still returns existing matches.
            if( Count >= workbook.MaxXFCount )
            {
                throw new System.ApplicationException( RecordTableEnumerator.b("",0) );
            }
            gri.Add( format,format );
        }

        if( addToList )
        {
            // The value passed is the slot the format will take after Add, cut to 16 bits, so a
            // count of 65536 would pass 0.
            format.ᜃ((int)(ushort)List.Count);
            base.Add(format);
            // A key added here returns at once, so its counter starts at 1 and is not incremented
            // in the same call.
            if( !format.ᜎ().ព.ContainsKey( format.ᜠ() ) )
            {
                format.ᜎ().ព.Add( format.ᜠ(), 1 );
                return format;
            }
        }

        int usage;
        // Reached by a reused entry, or by a new one whose key ព already held; either way the
        // counter for that key goes up by one.
        if( format.ᜎ().ព.ContainsKey( format.ᜠ() )
            && format.ᜎ().ព.TryGetValue( format.ᜠ(), out usage ) )
        {
            format.ᜎ().ព[ format.ᜠ() ] = usage + 1;
        }
        return format;
    }

    /// <summary>
    /// Unlike Intern, always appends, even when gri already holds an equal entry, and neither
    /// checks MaxXFCount nor updates ព; gri keeps whichever instance was registered first.
    /// </summary>
    public CellFormat7 RegisterXf(CellFormat7 format)
    {
        if (format == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (!gri.ContainsKey(format))
        {
            gri.Add(format, format);
        }
        format.ᜃ((int)(ushort)List.Count);
        base.Add(format);
        return format;
    }

    /// <summary>
    /// Returns the format's own ᜠ() value when that slot already holds this exact instance.
    /// Otherwise it clones the format for this collection, remaps its ᜯ() value through
    /// parentIndexMap, interns the clone and returns the clone's ᜠ() value.
    /// </summary>
    public int GetMappedIndex( CellFormat7 format, System.Collections.Generic.Dictionary<int, int> parentIndexMap )
    {
        if (format == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (parentIndexMap == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        int index = format.ᜠ();
        if (index < Count && (object)this[index] == (object)format)
        {
            return index;
        }
        CellFormat7 clone = format.ᜀ((object)this);
        int parentIndex = clone.ᜯ();
        // Values missing from parentIndexMap are passed on unchanged; for example, with the map
        // {3: 7}, 3 becomes 7 and 5 stays 5.
        if (parentIndexMap.ContainsKey(parentIndex))
        {
            parentIndex = parentIndexMap[parentIndex];
        }
        clone.ᜄ(parentIndex);
        clone = Intern(clone);
        return clone.ᜠ();
    }

    public System.Collections.Generic.Dictionary<int, int> MergeWith(System.Collections.Generic.IList<CellFormat7> formats, out System.Collections.Generic.Dictionary<int, int> fontIndexMap )
    {
        if (formats == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        fontIndexMap = null;
        // Merging a collection into itself or merging an empty list does nothing and returns null,
        // and fontIndexMap is then null too.
        if ((object)formats == (object)this)
        {
            return null;
        }
        if (formats.Count == 0)
        {
            return null;
        }

        XlsWorkbook sourceBook = formats[0].ᜎ();
        XlsWorkbook book = FindParent(typeof (XlsWorkbook)) as XlsWorkbook;
        if (book == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // Fonts and number formats are mapped first because CopyFormat looks up every copied
        // entry's font in fontIndexMap.
        fontIndexMap = book.InnerFonts.AddRange(sourceBook.InnerFonts);
        System.Collections.Generic.Dictionary<int, int> formatIndexMap = book.InnerFormats.ᜀ(sourceBook.InnerFormats);
        return CopyFormats(formats, fontIndexMap, formatIndexMap);
    }

    /// <summary>
    /// Unlike MergeWith, maps only the fonts and number formats that the given entries use, via
    /// MapFonts and MapNumberFormats, instead of taking the source workbook's whole font and number
    /// format collections.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> BuildIndexMap(System.Collections.Generic.IList<CellFormat7> formats)
    {
        if (formats == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        System.Collections.Generic.Dictionary<int, int> fontIndexMap = MapFonts(formats);
        System.Collections.Generic.Dictionary<int, int> formatIndexMap = MapNumberFormats(formats);
        return CopyFormats(formats, fontIndexMap, formatIndexMap);
    }

    /// <summary>
    /// Walks from slot index up its chain of ᜯ() values for as long as ᝇ() is true, appending each
    /// entry to formats. For example, slot 20 whose ᜯ() is 3 adds 20 and then 3; collected stops
    /// the walk at any slot seen before, which also ends cycles.
    /// </summary>
    public void CollectXfs(System.Collections.Generic.Dictionary<int, object> collected,
        System.Collections.Generic.IList<CellFormat7> formats, int index)
    {
        if (collected == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (formats == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        if (collected.ContainsKey(index))
        {
            return;
        }
        collected.Add(index, null);
        CellFormat7 format = this[index];
        formats.Add(format);
        if (format.ᝇ())
        {
            CollectXfs(collected, formats, format.ᜯ());
        }
    }

    /// <summary>
    /// Builds the result from the entry at formatIndex and copies only the right and bottom edges
    /// (colour and line style) into it from the entry at borderIndex. When that entry's flag is
    /// false the edges come from the entry at its ᜯ() slot instead.
    /// </summary>
    public CellFormat7 MergeBorders( int formatIndex, int borderIndex )
    {
        if( formatIndex >= Count || formatIndex < 0 || borderIndex >= Count || borderIndex < 0 )
            throw new System.ArgumentOutOfRangeException( RecordTableEnumerator.b("",3) );
        // With equal indexes the gov() result of that entry is returned with no border copying.
        if( formatIndex == borderIndex )
            return (CellFormat7)this[formatIndex].gov();
        CellFormat7 source = this[ formatIndex ];
        CellFormat7 borderSource = this[ borderIndex ];
        CellFormat7 result = (CellFormat7)source.gov();

        MellaRio.Core.IBorder right;
        MellaRio.Core.IBorder bottom;
        if (borderSource.__n72e339a6c48df2d7f70e5ceb())
        {
            right = borderSource.ᜪ()[ MellaRio.BordersLineType.EdgeRight];
            bottom = borderSource.ᜪ()[ MellaRio.BordersLineType.EdgeBottom];
        }
        else
        {
            CellFormat7 parent = this[borderSource.ᜯ()];
            right = parent.ᜪ()[ MellaRio.BordersLineType.EdgeRight];
            bottom = parent.ᜪ()[ MellaRio.BordersLineType.EdgeBottom];
        }

        MellaRio.Core.IBorder border;
        border = result.ᜪ()[ MellaRio.BordersLineType.EdgeRight];
        border.OColor.ᜀ(right.OColor, true);
        border.LineStyle = right.LineStyle;
        border = result.ᜪ()[ MellaRio.BordersLineType.EdgeBottom];
        border.OColor.ᜀ(bottom.OColor, true);
        border.LineStyle = bottom.LineStyle;
        return result;
    }

    /// <summary>
    /// Clears slot removedIndex and returns a map from old positions to new ones; the removed slot
    /// and its children map to 0. Children whose ᜯ() equals removedIndex get ᜄ(0) and ᝂ(); a child
    /// that then equals an entry already in gri is dropped and mapped to that entry. Returns null
    /// for a negative index.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> CompactIndexes(int removedIndex)
    {
        int count = Count;
        if (removedIndex < 0 || removedIndex > count)
            return null;

        System.Collections.Generic.SortedList<int, CellFormat7> children = new System.Collections.Generic.SortedList<int, CellFormat7>();
        CellFormat7 format = this[removedIndex];
        // Entries are taken out of gri before their slot or fields change and are re-added
        // afterwards, so equal-entry lookups see them only in their final state.
        gri.Remove(format);
        System.Collections.Generic.Dictionary<int, int> indexMap = new System.Collections.Generic.Dictionary<int, int>();
        InnerList[removedIndex] = null;
        indexMap[removedIndex] = 0;

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null || format.ᜯ() != removedIndex)
                continue;
            gri.Remove(format);
            format.ᜄ(0);
            format.ᝂ();
            // A SortedList keeps children in ascending slot order, so on re-insertion the
            // lowest-numbered child becomes the stored entry that later equal children fold onto.
            children.Add(i, null);
        }

        int childCount = children.Count;
        System.Collections.Generic.IList<int> keys = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int childIndex = keys[i];
            format = this[childIndex];
            if (format == null)
                continue;
            CellFormat7 existing;
            if (!gri.TryGetValue(format, out existing))
            {
                gri.Add(format, format);
                children[childIndex] = format;
            }
            else
            {
                children[childIndex] = existing;
                InnerList[childIndex] = null;
            }
        }

        count = Count;
        int removed = 0;
        // Each surviving slot moves down by the number of empty slots before it: with five slots
        // where 1 and 3 are empty, 0, 2 and 4 become 0, 1 and 2.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                removed++;
                continue;
            }
            int newIndex = i - removed;
            indexMap.Add(i, newIndex);
            format.ᜃ((int)(ushort)newIndex);
        }

        // Runs after renumbering, so each child maps to the new position of the entry it was
        // folded onto, or to its own new position if it survived.
        keys = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int childIndex = keys[i];
            format = children[childIndex];
            indexMap[childIndex] = format.ᜠ();
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;
            int parentIndex = format.ᜯ();
            // ᜯ() values of 4095 are left unchanged.
            if (parentIndex == 4095 || !indexMap.ContainsKey(i))
                continue;
            format.ᜄ((int)(ushort)indexMap[parentIndex]);
        }

        // Stepping i back after RemoveAt checks the entry that has just moved down into slot i.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;
            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return indexMap;
    }
    #endregion
    #region Methods override

    /// <summary>
    /// After the base clone, each entry of the cloned list has its list position passed to ᜃ, and
    /// any entry not already in gri is added to gri.
    /// </summary>
    public override object Clone( object parent )
    {
        if( parent == null )
        {
            throw new System.ArgumentNullException( RecordTableEnumerator.b("",3) );
        }
        XfCollection result = (XfCollection)base.Clone(parent);
        System.Collections.Generic.List<CellFormat7> innerList;
        innerList = result.InnerList;
        for( int i = 0, count = innerList.Count; i < count; i++ )
        {
            CellFormat7 data;
            data = innerList[ i ];
            if( !gri.ContainsKey( data ) )
            {
                gri.Add( data,data );
            }
            data.ᜃ(i);
        }
        return result;
    }

    public void AdjustXfIndexes( int maxCount )
    {
        // Does nothing on an empty collection, which also avoids reading this[0] below.
        if( Count <= 0 )
            return;
        XlsWorkbook xls;
        xls = this[0].ᜎ();
        int maxXFCount;
        maxXFCount = xls.MaxXFCount;
        System.Collections.Generic.List<CellFormat7> list;
        list = InnerList;
        int listCount;
        listCount = list.Count;
        if( listCount >= maxCount )
        {
            // With 10 entries and maxCount 8, this removes 2 entries starting at slot 7.
            list.RemoveRange( maxCount - 1, listCount - maxCount );
        }

        for( int i = 0, count = Count; i < count; ++i )
        {
            CellFormat7 format;
            format = list[ i ];
            // Entries whose ᜯ() equals the workbook's MaxXFCount are pointed at maxCount, and the
            // workbook is then told to update its own indexes to the same value.
            if( format.ᜯ() == maxXFCount )
                format.ᜄ(maxCount);
        }
        xls.UpdateXFIndexes( maxCount );
    }
    #endregion

    /// <summary>
    /// Swaps both the slot and its gri entry but does not set the new format's position. A negative
    /// index throws in the indexer, and gri.Add throws if an equal format is already registered.
    /// </summary>
    internal void ReplaceAt( int index, CellFormat7 format )
    {
        if (index >= Count)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
        }
        if (format == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        CellFormat7 current = this[index];
        gri.Remove(current);
        InnerList[index] = format;
        gri.Add(format, format);
    }

    private System.Collections.Generic.Dictionary<int, int> CopyFormats( System.Collections.Generic.IList<CellFormat7> formats,
        System.Collections.Generic.Dictionary<int, int> fontIndexMap, System.Collections.Generic.Dictionary<int, int> formatIndexMap)
    {
        if( formats == null )
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",15));
        }
        if( fontIndexMap == null )
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",15));
        }
        if( formatIndexMap == null )
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",15));
        }
        int count;
        count = formats.Count;
        System.Collections.Generic.Dictionary<int, int> ret;
        ret = new System.Collections.Generic.Dictionary<int, int>(count);
        // An entry already in ret was copied earlier, possibly as the parent of an entry before
        // it, so each source position is copied and interned only once.
        for (int i = 0; i < count; i++)
        {
            CellFormat7 copied;
            copied = formats[i];
            if (!ret.ContainsKey(copied.ᜠ()))
                CopyFormat(copied, ret, fontIndexMap, formatIndexMap);
        }
        return ret;
    }

    /// <summary>
    /// Copies one entry into this collection and records its old and new position in indexMap. When
    /// ᝇ() is true the parent is copied first, through the source entry's goo() collection, so its
    /// new position exists before this entry is retargeted to it.
    /// </summary>
    private void CopyFormat( CellFormat7 format, System.Collections.Generic.Dictionary<int, int> indexMap,
        System.Collections.Generic.Dictionary<int, int> fontIndexMap, System.Collections.Generic.Dictionary<int, int> formatIndexMap )
    {
        if( format == null )
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",11));
        }
        if( indexMap == null )
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",11));
        }
        XfCollection sourceCollection = format.goo();
        int parentIndex = format.ᜯ();
        if( format.ᝇ() )
        {
            if( !indexMap.ContainsKey( parentIndex ) )
            {
                CopyFormat( sourceCollection[ parentIndex ], indexMap, fontIndexMap, formatIndexMap );
            }
            parentIndex = indexMap[ parentIndex ];
        }

        // The old position is read from the source entry before cloning, because the clone's
        // position is set again when Intern appends it.
        int oldIndex = format.ᜠ();
        CellFormat7 inserted = format.ᜀ((object)this);
        int numberFormatIndex = format.ᜑ().ᜂ();
        int fontIndex = format.ᜑ().ojq();
        if( format.ᝇ() )
        {
            inserted.ᜄ(parentIndex);
        }
        // The font is always remapped, so a font index missing from fontIndexMap throws
        // KeyNotFoundException, while a number format index missing from formatIndexMap is kept
        // unchanged.
        inserted.ᜑ().ᜉ((ushort)fontIndexMap[ fontIndex ]);
        if( formatIndexMap != null && formatIndexMap.ContainsKey( numberFormatIndex ) )
        {
            numberFormatIndex = formatIndexMap[ numberFormatIndex ];
            inserted.ᜑ().ᜈ((ushort)numberFormatIndex);
        }
        inserted = Intern(inserted);
        // Add throws if oldIndex is already present, which CopyFormats prevents by skipping
        // positions already in the map.
        indexMap.Add( oldIndex, inserted.ᜠ() );
    }

    /// <summary>
    /// Collects each distinct goj() value of the entries as a key (the -1 values are never read)
    /// and has this workbook's fonts add those keys from the first entry's workbook, returning the
    /// resulting font index map.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> MapFonts( System.Collections.Generic.IList<CellFormat7> formats )
    {
        if( formats == null )
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",3));
        System.Collections.Generic.Dictionary<int,object> dict;
        dict = new System.Collections.Generic.Dictionary<int,object>();
        for( int i = 0, end = formats.Count; i < end; i++ )
        {
            CellFormat7 copied;
            copied = formats[ i ];
            dict[ copied.goj() ] = -1;
        }
        XlsWorkbook sourceBook = formats[ 0 ].ᜎ();
        XlsWorkbook book = (XlsWorkbook)FindParent( typeof(XlsWorkbook) );
        return book.InnerFonts.AddRange((System.Collections.Generic.ICollection<int>)dict.Keys, sourceBook.InnerFonts);
    }

    protected override void OnClearComplete()
    {
        gri.Clear();
    }

    /// <summary>
    /// Same approach as MapFonts for the entries' ᝊ() values, but returns an empty map at once for
    /// an empty list and hands the dictionary itself, not just its keys, to ᜀ.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> MapNumberFormats(System.Collections.Generic.IList<CellFormat7> source)
    {
        if( source == null )
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",19));
        int count;
        count = source.Count;
        System.Collections.Generic.Dictionary<int, int> dic;
        dic = new System.Collections.Generic.Dictionary<int, int>();
        if( count == 0 )
            return dic;
        for( int i=0;i<count;++i )
            dic[ source[ i ].ᝊ() ] = -1;

        XlsWorkbook sheet;
        sheet = source[0].ᜎ();
        XlsWorkbook book = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
        return book.InnerFormats.ᜀ( (System.Collections.IDictionary)dic, sheet.InnerFormats );
    }
}
