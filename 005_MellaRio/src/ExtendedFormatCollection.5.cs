/*
 * Keeps a workbook's list of extended format records and shares equal records, so that adding a
 * format equal to a stored one usually returns the stored one instead of a new slot. A dictionary
 * of stored records finds equal formats, and AddOrShare also updates the workbook's usage count
 * for each index. The merge and import paths first remap fonts and number formats from the source
 * workbook. They then clone each source record through the recursive UpdateXFIndexes, parent
 * first, and return a map from old to new XF indexes. CompactIndexes and ReplaceAt change the list
 * in place and keep the lookup dictionary in step with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal class ExtendedFormatCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{
    /// <summary>
    /// Lookup from a record to the equal record already stored, keyed by ExtendedFormat's own
    /// Equals and GetHashCode, so a new object equal in value finds the stored instance; it must be
    /// updated whenever InnerList entries are added, replaced or removed.
    /// </summary>
    private Dictionary<ExtendedFormat, ExtendedFormat> hashNewRecords;

    #region Constructors
    internal ExtendedFormatCollection( CollectionParent workbook, object parent )
        : base( workbook, parent )
    {
        hashNewRecords = new Dictionary<ExtendedFormat, ExtendedFormat>();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Hides the base indexer to give range checks, with a separate message for negative and for
    /// too-large indexes.
    /// </summary>
    public new ExtendedFormat this[int index]
    {
        get
        {
            if ( index < 0 )
            {
                throw new ArgumentOutOfRangeException( Messages.ArrayIndexCannotBeNegative );
            }

            if ( index >= Count )
            {
                throw new ArgumentOutOfRangeException( Messages.wrongArrayLength );
            }

            return InnerList[index];
        }
    }

    /// <summary>
    /// Taken from the first record, so reading it on an empty collection throws through the
    /// indexer's range check.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            return this[0].Workbook;
        }
    }

    public ExtendedFormat AddOrShare( ExtendedFormat record )
    {
        if ( record == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        // bAdd ends true when the record gets a new slot at the end of the list and false when an
        // equal stored record is returned in its place.
        bool bAdd = true;
        if ( hashNewRecords.ContainsKey( record ) )
        {
            ExtendedFormat newRecord = record;
            record = hashNewRecords[record];
            // An equal record is shared unless the workbook is the 97-2003 version and the match
            // sits at an index from 1 to 14; in that case the incoming record is appended anyway
            // as a separate entry.
            if ( Workbook.Version != ExcelVersion.Version97to2003 ||
                record.Index == 0 || record.Index >= 15 )
            {
                bAdd = false;
            }
            else
            {
                record = newRecord;
            }
        }
        else
        {
            // On an empty collection the workbook comes from the incoming record, since the
            // Workbook property needs element 0.
            XlsWorkbook book = Count > 0 ? Workbook : record.Workbook;
            if ( Count >= book.MaxXFCount )
            {
                throw new ApplicationException( "The maximum number of extended formats is exceeded." );
            }
            // The record is registered as its own canonical instance so later equal records will
            // be shared with it.
            hashNewRecords.Add( record, record );
        }

        if ( bAdd )
        {
            // The new index equals the current count, so index and list position stay the same;
            // for example a fifth record gets index 4.
            record.SetIndex( (ushort)List.Count );
            base.Add( record );
        }

        int nIndex = record.Index;
        int nUsage;
        // Usage rises for both shared and added records; a new entry with count 1 is created only
        // for an added record, so a shared index with no entry stays without one.
        if ( record.Workbook.ExtendedFormatUsage.TryGetValue( nIndex, out nUsage ) )
        {
            record.Workbook.ExtendedFormatUsage[nIndex] = nUsage + 1;
        }
        else if ( bAdd )
        {
            record.Workbook.ExtendedFormatUsage.Add( nIndex, 1 );
        }

        return record;
    }

    public ExtendedFormat Attach( ExtendedFormat record )
    {
        if ( record == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        if ( !hashNewRecords.ContainsKey( record ) )
        {
            hashNewRecords.Add( record, record );
        }

        record.SetIndex( (ushort)List.Count );
        base.Add( record );
        return record;
    }

    public int FindMappedIndex( ExtendedFormat record, Dictionary<int, int> hashIndexes )
    {
        if ( record == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }
        if ( hashIndexes == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        // If the record is already the very instance stored at its own index in this collection,
        // its index is returned with no cloning.
        int nIndex = record.Index;
        if ( nIndex < Count && (object)this[nIndex] == (object)record )
        {
            return nIndex;
        }

        // Otherwise a copy is made under this collection, its parent index is translated through
        // hashIndexes when a mapping exists, and AddOrShare gives the final index, which may be
        // that of an existing equal record.
        ExtendedFormat recordClone = (ExtendedFormat)record.Clone( this );
        int nParentIndex = recordClone.ParentIndex;
        if ( hashIndexes.ContainsKey( nParentIndex ) )
        {
            nParentIndex = hashIndexes[nParentIndex];
        }

        recordClone.ParentIndex = nParentIndex;
        recordClone = AddOrShare( recordClone );
        return recordClone.Index;
    }

    public Dictionary<int, int> MergeFrom( IList<ExtendedFormat> lstRecords,
        out Dictionary<int, int> hashFontIndexes )
    {
        if ( lstRecords == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        hashFontIndexes = null;
        // Merging a collection into itself needs no remapping, so null is returned for both maps.
        if ( lstRecords == this )
        {
            return null;
        }

        int nCount = lstRecords.Count;
        Dictionary<int, int> hashIndexes = null;
        if ( nCount > 0 )
        {
            ExtendedFormat record = lstRecords[0];
            XlsWorkbook workbook = record.Workbook;
            XlsWorkbook myWorkbook = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
            if ( myWorkbook == null )
            {
                throw new ArgumentNullException( Messages.ArgumentNotNull );
            }

            // Fonts and number formats are remapped before the XF records, since UpdateXFIndexes
            // rewrites each cloned record's font and format indexes through these maps.
            hashFontIndexes = myWorkbook.InnerFonts.AddRange( workbook.InnerFonts );
            Dictionary<int, int> hashNumFormats = myWorkbook.InnerFormats.ConvertRecords( workbook.InnerFormats );
            hashIndexes = UpdateXFIndexes( lstRecords, hashFontIndexes, hashNumFormats );
        }

        return hashIndexes;
    }

    public Dictionary<int, int> ImportFormats( IList<ExtendedFormat> lstRecords )
    {
        if ( lstRecords == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        // Unlike MergeFrom, only the fonts and number formats the given records refer to are
        // carried across.
        Dictionary<int, int> hashFontIndexes = ConvertFonts( lstRecords );
        Dictionary<int, int> hashNumFormats = ConvertRecords( lstRecords );

        return UpdateXFIndexes( lstRecords, hashFontIndexes, hashNumFormats );
    }

    /// <summary>
    /// Walks the parent chain from nStartIndex depth first, using the keys of hashIndexes as a
    /// visited set so each record is added to lstRecords once, child before parent; the values are
    /// always null.
    /// </summary>
    public void CollectDependencies( Dictionary<int, object> hashIndexes, IList<ExtendedFormat> lstRecords, int nStartIndex )
    {
        if ( hashIndexes == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }
        if ( lstRecords == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        if ( !hashIndexes.ContainsKey( nStartIndex ) )
        {
            hashIndexes.Add( nStartIndex, null );
            ExtendedFormat record = this[nStartIndex];
            lstRecords.Add( record );

            if ( record.HasParent )
            {
                CollectDependencies( hashIndexes, lstRecords, record.ParentIndex );
            }
        }
    }

    public void RenumberFrom( int nIndex )
    {
        if ( Count <= 0 )
        {
            return;
        }

        XlsWorkbook book = this[0].Workbook;
        int nMaxXFCount = book.MaxXFCount;

        List<ExtendedFormat> lstRecords = this.InnerList;
        int nRecordCount = lstRecords.Count;

        // Records from the given point onward are cut from the list before the remaining records
        // are checked.
        if ( nRecordCount >= nIndex )
        {
            lstRecords.RemoveRange( nIndex - 1, nRecordCount - nIndex );
        }

        for ( int i = 0, nlen = Count; i < nlen; i++ )
        {
            ExtendedFormat recordToChange = lstRecords[i];
            // Any record whose parent index equals the workbook's MaxXFCount is pointed at nIndex,
            // and the workbook then updates its own XF references from nIndex.
            if ( recordToChange.ParentIndex == nMaxXFCount )
            {
                recordToChange.ParentIndex = nIndex;
            }
        }

        book.UpdateXFIndexes( nIndex );
    }

    /// <summary>
    /// Returns a new record that is not added to the collection: a copy of the source format with
    /// its right and bottom edges, both colour and line style, taken from the borders record.
    /// </summary>
    public ExtendedFormat MergeBorders( int sourceIndex, int bordersIndex )
    {
        if ( sourceIndex < 0 || sourceIndex >= Count )
        {
            throw new ArgumentOutOfRangeException( Messages.wrongArrayLength );
        }
        if ( bordersIndex < 0 || bordersIndex >= Count )
        {
            throw new ArgumentOutOfRangeException( Messages.wrongArrayLength );
        }

        if ( sourceIndex == bordersIndex )
        {
            return (ExtendedFormat)this[sourceIndex].Clone();
        }

        ExtendedFormat oldRecord = this[sourceIndex];
        ExtendedFormat bordersRecord = this[bordersIndex];
        ExtendedFormat changedRecord = (ExtendedFormat)oldRecord.Clone();

        IBorder oldBorders;
        IBorder oldBordersb;
        // When the borders record does not carry its own border settings, the edges are read from
        // its parent record instead.
        if ( bordersRecord.IncludeBorder )
        {
            oldBorders = bordersRecord.Borders[BordersLineType.EdgeRight];
            oldBordersb = bordersRecord.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            ExtendedFormat parentRecord = this[bordersRecord.ParentIndex];
            oldBorders = parentRecord.Borders[BordersLineType.EdgeRight];
            oldBordersb = parentRecord.Borders[BordersLineType.EdgeBottom];
        }

        IBorder borders = changedRecord.Borders[BordersLineType.EdgeRight];
        borders.OColor.CopyFrom( oldBorders.OColor, true );
        borders.LineStyle = oldBorders.LineStyle;
        borders = changedRecord.Borders[BordersLineType.EdgeBottom];
        borders.OColor.CopyFrom( oldBordersb.OColor, true );
        borders.LineStyle = oldBordersb.LineStyle;
        return changedRecord;
    }

    /// <summary>
    /// Removes the record at nIndex and returns a map from every old index to its new one; the
    /// removed index maps to 0. For example, with five records, no children and nIndex 2, the map
    /// is 0→0, 1→1, 2→0, 3→2, 4→3.
    /// </summary>
    public Dictionary<int, int> CompactIndexes( int nIndex )
    {
        int nCount = Count;
        if ( nIndex < 0 || nIndex > nCount )
        {
            return null;
        }

        // Keys are the positions of records that lost their parent, kept in ascending order;
        // values later hold the record each position ends up as.
        SortedList<int, ExtendedFormat> hashTemp = new SortedList<int, ExtendedFormat>();

        ExtendedFormat record = this[nIndex];
        // Entries are nulled rather than removed at once so positions stay stable while the index
        // map is built.
        hashNewRecords.Remove( record );
        Dictionary<int, int> hashResult = new Dictionary<int, int>();

        InnerList[nIndex] = null;
        hashResult[nIndex] = 0;

        for ( int i = 0; i < nCount; i++ )
        {
            ExtendedFormat currentRecord = this[i];
            // Children of the removed record are moved onto parent 0 and refreshed from it; they
            // leave the lookup first because the change alters their equality.
            if ( currentRecord != null && currentRecord.ParentIndex == nIndex )
            {
                hashNewRecords.Remove( currentRecord );
                currentRecord.ParentIndex = 0;
                currentRecord.UpdateFromParent();
                hashTemp.Add( i, null );
            }
        }

        int nTempCount = hashTemp.Count;
        IList<int> lstIndexes = hashTemp.Keys;
        for ( int i = 0; i < nTempCount; i++ )
        {
            int nTempIndex = lstIndexes[i];
            record = this[nTempIndex];
            if ( record != null )
            {
                ExtendedFormat existingRecord;
                // A reparented child that now equals a stored record is dropped and mapped to that
                // record; otherwise it becomes the canonical instance. Ascending order means that
                // of two children that become equal, the lower position is kept.
                if ( hashNewRecords.TryGetValue( record, out existingRecord ) )
                {
                    hashTemp[nTempIndex] = existingRecord;
                    InnerList[nTempIndex] = null;
                }
                else
                {
                    hashNewRecords.Add( record, record );
                    hashTemp[nTempIndex] = record;
                }
            }
        }

        nCount = Count;
        int iRemoved = 0;
        // iRemoved counts the nulls seen so far, so each surviving record moves down by that many;
        // it gets a new index, and its old index is mapped to the new one.
        for ( int i = 0; i < nCount; i++ )
        {
            record = this[i];
            if ( record == null )
            {
                iRemoved++;
            }
            else
            {
                int nNewIndex = i - iRemoved;
                hashResult.Add( i, nNewIndex );
                record.SetIndex( (ushort)nNewIndex );
            }
        }

        // Dropped duplicates are mapped to the final index of the record that replaced them, which
        // is known only after renumbering.
        lstIndexes = hashTemp.Keys;
        for ( int i = 0; i < nTempCount; i++ )
        {
            int nTempIndex = lstIndexes[i];
            record = hashTemp[nTempIndex];
            hashResult[nTempIndex] = record.Index;
        }

        for ( int i = 0; i < nCount; i++ )
        {
            record = this[i];
            if ( record != null )
            {
                int nParentIndex = record.ParentIndex;
                // Parent values of 4095 are left as they are; other parents are translated through
                // the map.
                if ( nParentIndex != 4095 && hashResult.ContainsKey( i ) )
                {
                    record.ParentIndex = (ushort)hashResult[nParentIndex];
                }
            }
        }

        for ( int i = 0; i < nCount; i++ )
        {
            if ( this[i] == null )
            {
                InnerList.RemoveAt( i );
                nCount--;
                // Stepping i back rechecks the slot that RemoveAt has just shifted down.
                i--;
            }
        }

        return hashResult;
    }

    /// <summary>
    /// Replaces an entry without renumbering; the old record leaves the lookup and the new one is
    /// registered only if no equal record is already there. A negative index is rejected by the
    /// indexer.
    /// </summary>
    internal void ReplaceAt( int index, ExtendedFormat record )
    {
        if ( index >= Count )
        {
            throw new ArgumentOutOfRangeException( Messages.wrongArrayLength );
        }
        if ( record == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        ExtendedFormat oldRecord = this[index];
        hashNewRecords.Remove( oldRecord );
        InnerList[index] = record;

        if ( !hashNewRecords.ContainsKey( record ) )
        {
            hashNewRecords.Add( record, record );
        }
    }

    private Dictionary<int, int> UpdateXFIndexes( IList<ExtendedFormat> lstRecords, Dictionary<int, int> hashFontIndexes, Dictionary<int, int> hashNumFormats )
    {
        if ( lstRecords == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }
        if ( hashFontIndexes == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }
        if ( hashNumFormats == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        int nCount = lstRecords.Count;
        Dictionary<int, int> hashIndexes = new Dictionary<int, int>( nCount );
        for ( int i = 0; i < nCount; i++ )
        {
            ExtendedFormat record = lstRecords[i];
            int nIndex = record.Index;
            // Records already mapped, for example as the parent of an earlier record, are skipped,
            // so each old index is cloned once.
            if ( !hashIndexes.ContainsKey( nIndex ) )
            {
                UpdateXFIndexes( record, hashIndexes, hashFontIndexes, hashNumFormats );
            }
        }
        return hashIndexes;
    }

    private void UpdateXFIndexes(
                                    ExtendedFormat recordToChange,
                                    Dictionary<int, int> hashIndexes,
                                    Dictionary<int, int> hashFontIndexes,
                                    Dictionary<int, int> hashNumFormats
        )
    {
        if ( recordToChange == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }
        if ( hashIndexes == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        // The parent is read from the record's own source collection and mapped first,
        // recursively, so the clone's ParentIndex can use the parent's new index in this
        // collection.
        ExtendedFormatCollection parentCollection = recordToChange.ParentCollection;
        int nParentIndex = recordToChange.ParentIndex;
        if ( recordToChange.HasParent )
        {
            if ( !hashIndexes.ContainsKey( nParentIndex ) )
            {
                UpdateXFIndexes( parentCollection[nParentIndex], hashIndexes, hashFontIndexes, hashNumFormats );
            }
            nParentIndex = hashIndexes[nParentIndex];
        }

        int nOldIndex = recordToChange.Index;
        ExtendedFormat recordClone = (ExtendedFormat)recordToChange.Clone( this );
        int nFormatIndex = recordToChange.Record.FormatIndex;
        int nFontIndex = recordToChange.Record.FontIndex;

        if ( recordToChange.HasParent )
        {
            recordClone.ParentIndex = nParentIndex;
        }

        // A font index missing from the map makes the dictionary indexer throw
        // KeyNotFoundException; a number format index missing from its map is left unchanged.
        recordClone.Record.FontIndex = (ushort)hashFontIndexes[nFontIndex];

        if ( hashNumFormats != null && hashNumFormats.ContainsKey( nFormatIndex ) )
        {
            recordClone.Record.FormatIndex = (ushort)hashNumFormats[nFormatIndex];
        }

        // The clone may be shared with an equal existing record, so the old index is mapped to
        // whatever index AddOrShare returns.
        recordClone = AddOrShare( recordClone );
        hashIndexes.Add( nOldIndex, recordClone.Index );
    }

    private Dictionary<int, int> ConvertRecords( IList<ExtendedFormat> lstRecords )
    {
        if ( lstRecords == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        int nCount = lstRecords.Count;
        Dictionary<int, int> hashIndexes = new Dictionary<int, int>();
        if ( nCount == 0 )
        {
            return hashIndexes;
        }

        // Only the keys matter here: each number format the records use is entered once with a
        // placeholder value of -1 and handed to the workbook's format collection for conversion.
        for ( int i = 0, nlen = lstRecords.Count; i < nlen; i++ )
            hashIndexes[lstRecords[i].NumberFormatIndex] = -1;

        XlsWorkbook book = lstRecords[0].Workbook;
        XlsWorkbook myWorkbook = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
        NumberFormatCollection myFormats = myWorkbook.InnerFormats;

        return myFormats.ConvertRecords( (IDictionary)hashIndexes, book.InnerFormats );
    }

    private Dictionary<int, int> ConvertFonts( IList<ExtendedFormat> lstRecords )
    {
        if ( lstRecords == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        Dictionary<int, object> hashIndexes = new Dictionary<int, object>();

        // Collects each distinct font index the records use, with -1 as a placeholder value, so
        // AddRange copies only those fonts from the source workbook.
        for ( int i = 0, nlen = lstRecords.Count; i < nlen; i++ )
            hashIndexes[lstRecords[i].FontIndex] = -1;

        XlsWorkbook book = lstRecords[0].Workbook;
        XlsWorkbook myWorkbook = (XlsWorkbook)FindParent( typeof( XlsWorkbook ) );
        XlsFontsCollection myFonts = myWorkbook.InnerFonts;

        return myFonts.AddRange( hashIndexes.Keys, book.InnerFonts );
    }

    /// <summary>
    /// Clearing the list also clears the equality lookup, so no stale record can be shared
    /// afterward.
    /// </summary>
    protected override void OnClearComplete()
    {
        hashNewRecords.Clear();
    }

    #endregion

    #region ICloneable Members
    public override object Clone( object parent )
    {
        if ( parent == null )
        {
            throw new ArgumentNullException( Messages.ArgumentNotNull );
        }

        ExtendedFormatCollection clone = (ExtendedFormatCollection)base.Clone( parent );
        List<ExtendedFormat> lstRecords = clone.InnerList;

        for ( int i = 0, nlen = lstRecords.Count; i < nlen; i++ )
        {
            ExtendedFormat record = lstRecords[i];
            if ( !hashNewRecords.ContainsKey( record ) )
            {
                hashNewRecords.Add( record, record );
            }
            // Each cloned record's index is reset to its position, so indexes match the cloned
            // list.
            record.SetIndex( i );
        }

        return clone;
    }
    #endregion
}
