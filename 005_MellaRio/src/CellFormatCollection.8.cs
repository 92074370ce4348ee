/*
 * Keeps a workbook's cell formats as an indexed list, together with a dictionary that maps each
 * format to the one stored instance equal to it. This lets an equal format added later return the
 * existing entry instead of a duplicate. Each stored format's ExtentionIndex holds its position in
 * the list, and formats refer to their parent style by that position, so adds, removals and merges
 * all keep those numbers in step. Merging from another workbook first copies fonts and number
 * formats, then copies each format after its parent style, rewriting font, number-format and
 * parent indexes through old-to-new maps. Removal compacts the list and returns a map from old to
 * new positions.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellFormatCollection : CollectionExtended<CellFormat>, ICloneParent
{
	#region Constructors
	internal CellFormatCollection ( FontImplementation implementation, object parent )
		: base( implementation, parent )
	{
		// Keys and values are both CellFormat, so lookups depend on CellFormat's equality and hash
		// code; the value is the instance actually kept in the list.
		canonicalItems = new Dictionary<CellFormat, CellFormat>();
	}
	#endregion

	#region Properties
	public new CellFormat this[int index]
	{
		get
		{
			if ( index < 0 || index >= Count )
				throw new ArgumentOutOfRangeException( "index" );
			return InnerList[index];
		}
	}

	/// <summary>
	/// Return parent workbook.
	/// </summary>
	internal XlsWorkbook Workbook
	{
		get
		{
			// Needs at least one stored format, since the indexer throws on an empty collection;
			// AddFormat asks the record for its workbook when Count is 0 for this reason.
			return this[0].GetWorkbook();
		}
	}
	#endregion

	#region Methods
	public CellFormat AddFormat( CellFormat record )
	{
		bool isNew;
		CellFormat oldRecord;
		XlsWorkbook book;

		if ( record == null )
			throw new ArgumentNullException( "record" );

		isNew = true;
		if ( canonicalItems.ContainsKey( record ) )
		{
			oldRecord = record;
			record = canonicalItems[record];

			// In 97-2003 workbooks, when the equal stored format sits at index 1 to 14, the
			// incoming record is appended as a separate entry and is not registered in the
			// dictionary; otherwise the stored instance is returned and nothing is appended.
			if ( Workbook.Version == ExcelVersion.Version97to2003 &&
				 record.ExtentionIndex != 0 && record.ExtentionIndex < 15 )
				record = oldRecord;
			else
				isNew = false;
		}
		else
		{
			if ( Count > 0 )
				book = Workbook;
			else
				book = record.GetWorkbook();

			// The capacity limit is checked only for formats that have no equal entry yet.
			if ( Count >= book.MaxXFCount )
				throw new ApplicationException( "__QWQCB__" );
			canonicalItems.Add( record, record );
		}

		if ( isNew )
		{
			// The index is set before appending, so it equals the position the record takes: with
			// 20 formats stored, the new one gets 20.
			record.ExtentionIndex = (ushort)List.Count;
			base.Add( record );
		}

		return record;
	}

	/// <summary>
	/// Add a new format to the collection; equal formats are registered only once.
	/// </summary>
	public CellFormat AddUnique( CellFormat record )
	{
		if ( record == null )
			throw new ArgumentNullException( "record" );

		// Unlike AddFormat this always appends; when an equal format is already registered, the
		// dictionary keeps pointing to the earlier instance.
		if ( !canonicalItems.ContainsKey( record ) )
			canonicalItems.Add( record, record );

		record.ExtentionIndex = (ushort)List.Count;
		base.Add( record );
		return record;
	}

	public int GetMappedIndex( CellFormat record, Dictionary<int, int> styleIndexes )
	{
		if ( record == null )
			throw new ArgumentNullException( "__QWQCB__" );
		if ( styleIndexes == null )
			throw new ArgumentNullException( "__QWQCB__" );

		int index = record.ExtentionIndex;
		// A record already stored here at its own index is returned as is; any other record is
		// cloned into this collection.
		if ( Count > index && ReferenceEquals( this[index], record ) )
			return index;

		CellFormat clone = record.Clone( this );
		int parentIndex = clone.ParentStyleIndex;
		// Parent indexes that have no entry in styleIndexes are kept unchanged.
		if ( styleIndexes.ContainsKey( parentIndex ) )
			parentIndex = styleIndexes[parentIndex];
		clone.ParentStyleIndex = parentIndex;

		// AddFormat may hand back an existing equal format, so the returned index can be that
		// format's position.
		clone = AddFormat( clone );
		return clone.ExtentionIndex;
	}

	public Dictionary<int, int> MergeExternal( IList<CellFormat> xfs, out Dictionary<int, int> newFontIndexes )
	{
		if ( xfs == null )
			throw new ArgumentNullException( "xfs" );

		newFontIndexes = null;
		// Merging a collection into itself, or merging an empty list, returns null and leaves
		// newFontIndexes null.
		if ( ReferenceEquals( xfs, this ) )
			return null;

		if ( xfs.Count == 0 )
			return null;

		XlsWorkbook parentBook = xfs[0].GetWorkbook();
		XlsWorkbook book = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
		if ( book == null )
			throw new ArgumentNullException( "__QWQCB__" );

		// Unlike Merge, this copies every font and number format of the source workbook, not only
		// those the given formats use.
		newFontIndexes = book.InnerFonts.AddRange( parentBook.InnerFonts );
		Dictionary<int, int> newFormatIndexes = book.InnerFormats.AddRange( parentBook.InnerFormats );

		return AddRange( xfs, newFontIndexes, newFormatIndexes );
	}

	public Dictionary<int, int> Merge( IList<CellFormat> xfs )
	{
		if ( xfs == null )
			throw new ArgumentNullException( "xfs" );

		// Only fonts and number formats referenced by xfs are copied; the source workbook is taken
		// from the first record.
		Dictionary<int, int> fontIndexes = MergeFonts( xfs );
		Dictionary<int, int> formatIndexes = MergeFormats( xfs );
		return AddRange( xfs, fontIndexes, formatIndexes );
	}

	public void AddIndexEntry( Dictionary<int, object> oldIndexes, IList<CellFormat> newXFs, int xfIndex )
	{
		if ( oldIndexes == null )
			throw new ArgumentNullException ("oldIndexes");

		if ( newXFs == null )
			throw new ArgumentNullException ("newXFs");

		// oldIndexes serves as a visited set whose values are unused, so a format shared as a
		// parent is added to newXFs once; recursion then follows the parent chain.
		if ( !oldIndexes.ContainsKey( xfIndex ) )
		{
			oldIndexes.Add( xfIndex, null );
			CellFormat record = this[xfIndex];
			newXFs.Add( record );

			if ( record.HasParent )
				AddIndexEntry( oldIndexes, newXFs, record.ParentStyleIndex );
		}
	}

	/// <summary>
	/// Returns a copy of the format with the right and bottom borders of another format.
	/// </summary>
	public CellFormat CombineBorders( int index, int borderIndex )
	{
		if ( index >= Count || index < 0 )
			throw new ArgumentOutOfRangeException( "__QWQCB__" );
		if ( borderIndex >= Count || borderIndex < 0 )
			throw new ArgumentOutOfRangeException( "__QWQCB__" );

		if ( index == borderIndex )
			return (CellFormat)this[index].Clone();

		CellFormat record = this[index];
		CellFormat borderRecord = this[borderIndex];
		CellFormat result = (CellFormat)record.Clone();

		// When the border format does not carry borders itself, its parent style's borders are
		// read instead.
		if ( !borderRecord.IncludeBorder )
			borderRecord = this[borderRecord.ParentStyleIndex];

		IBorder rightBorder = borderRecord.Borders[BordersLineType.EdgeRight];
		IBorder bottomBorder = borderRecord.Borders[BordersLineType.EdgeBottom];

		// Only the right and bottom edges receive the color and line style; every other edge stays
		// as in the format at index.
		IBorder border = result.Borders[BordersLineType.EdgeRight];
		border.OColor.CopyFrom( rightBorder.OColor, true );
		border.LineStyle = rightBorder.LineStyle;

		border = result.Borders[BordersLineType.EdgeBottom];
		border.OColor.CopyFrom( bottomBorder.OColor, true );
		border.LineStyle = bottomBorder.LineStyle;

		return result;
	}

	/// <summary>
	/// Removes the style at the given index and returns the new index of every remaining format.
	/// </summary>
	public Dictionary<int, int> RemoveUnused( int index )
	{
		int count = Count;
		// An out-of-range index returns null and changes nothing.
		if ( index < 0 || index >= count )
			return null;

		SortedList<int, CellFormat> changed = new SortedList<int, CellFormat>();
		CellFormat record = this[index];
		canonicalItems.Remove( record );
		Dictionary<int, int> newIndexes = new Dictionary<int, int>();
		// The slot is nulled rather than removed so that positions stay valid until the final
		// pass; the removed index maps to 0.
		InnerList[index] = null;
		newIndexes[index] = 0;

		// Formats whose parent was the removed style are reparented to 0 and refreshed; they leave
		// the dictionary first because their content, and so their equality, may change.
		for ( int i = 0; i < count; i++ )
		{
			record = this[i];
			if ( record == null || record.ParentStyleIndex != index )
				continue;

			canonicalItems.Remove( record );
			record.ParentStyleIndex = 0;
			record.UpdateFromParent();
			changed.Add( i, null );
		}

		int changedCount = changed.Count;
		IList<int> keys = changed.Keys;
		// In ascending index order, a changed format that now equals a registered one has its slot
		// nulled and is mapped to that format; otherwise it becomes the registered instance.
		for ( int i = 0; i < changedCount; i++ )
		{
			int key = keys[i];
			record = this[key];
			if ( record == null )
				continue;

			CellFormat existing;
			if ( canonicalItems.TryGetValue( record, out existing ) )
			{
				changed[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				canonicalItems.Add( record, record );
				changed[key] = record;
			}
		}

		count = Count;
		int removed = 0;
		// The new index is i minus the null slots before it: with five formats, slot 2 removed and
		// slot 4 merged into format 1, the result is 0→0, 1→1 and 3→2.
		for ( int i = 0; i < count; i++ )
		{
			record = this[i];
			if ( record == null )
			{
				removed++;
				continue;
			}

			int newIndex = i - removed;
			newIndexes.Add( i, newIndex );
			record.ExtentionIndex = (ushort)newIndex;
		}

		keys = changed.Keys;
		// Changed entries take the index of the instance they were mapped to, so in that example 4
		// maps to 1.
		for ( int i = 0; i < changedCount; i++ )
		{
			int key = keys[i];
			record = changed[key];
			newIndexes[key] = record.ExtentionIndex;
		}

		for ( int i = 0; i < count; i++ )
		{
			record = this[i];
			if ( record == null )
				continue;

			int parentIndex = record.ParentStyleIndex;
			// A parent value of 4095 is left untouched; every other parent is translated through
			// the map.
			if ( parentIndex != 4095 && newIndexes.ContainsKey( i ) )
				record.ParentStyleIndex = (ushort)newIndexes[parentIndex];
		}

		for ( int i = 0; i < count; i++ )
		{
			if ( this[i] == null )
			{
				InnerList.RemoveAt( i );
				count--;
				// Stepping i back makes the loop check the element that shifted into the freed
				// slot.
				i--;
			}
		}

		return newIndexes;
	}

	public void ShiftIndexes( int startIndex )
	{
		if ( Count <= 0 )
			return;

		// Returns early on an empty collection; the workbook is taken from the first format.
		XlsWorkbook book = this[0].GetWorkbook();
		int maxCount = book.MaxXFCount;
		List<CellFormat> list = InnerList;
		int size = list.Count;

		// With 10 formats and startIndex 4, RemoveRange(3, 6) drops positions 3 to 8 and keeps the
		// last one; formats whose parent equals MaxXFCount are then given startIndex, and the
		// workbook updates its own references.
		if ( size >= startIndex )
			list.RemoveRange( startIndex - 1, size - startIndex );

		int count = Count;
		for ( int i = 0; i < count; i++ )
		{
			CellFormat item = list[i];
			if ( item.ParentStyleIndex == maxCount )
				item.ParentStyleIndex = startIndex;
		}

		book.UpdateXFIndexes( startIndex );
	}

	/// <summary>
	/// Replaces the format at the given position.
	/// </summary>
	internal void ReplaceAt( int offset, CellFormat newRecord )
	{
		// Negative offsets are rejected by the indexer.
		if ( offset >= Count )
			throw new ArgumentOutOfRangeException( "__QWQCB__" );
		if ( newRecord == null )
			throw new ArgumentNullException( "__QWQCB__" );

		CellFormat oldRecord = this[offset];
		canonicalItems.Remove( oldRecord );
		InnerList[offset] = newRecord;
		// Dictionary.Add throws if an equal format is already registered; the new record's
		// ExtentionIndex is not changed here.
		canonicalItems.Add( newRecord, newRecord );
	}

	private Dictionary<int, int> AddRange( IList<CellFormat> xfs, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes )
	{
		if ( xfs == null )
			throw new ArgumentNullException( "__QWQCB__" );
		if ( fontIndexes == null )
			throw new ArgumentNullException( "__QWQCB__" );
		if ( formatIndexes == null )
			throw new ArgumentNullException( "__QWQCB__" );

		int count = xfs.Count;
		Dictionary<int, int> xfIndexes = new Dictionary<int, int>( count );

		for ( int i = 0; i < count; i++ )
		{
			CellFormat record = xfs[i];
			int index = record.ExtentionIndex;
			// The map is keyed by source ExtentionIndex, so formats already added, including those
			// added earlier as someone's parent, are skipped.
			if ( !xfIndexes.ContainsKey( index ) )
				AddWithParents( record, xfIndexes, fontIndexes, formatIndexes );
		}

		return xfIndexes;
	}

	private void AddWithParents( CellFormat record, Dictionary<int, int> xfIndexes,
		Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes )
	{
		if ( record == null )
			throw new ArgumentNullException( "record" );
		if ( xfIndexes == null )
			throw new ArgumentNullException( "__QWQCB__" );

		CellFormatCollection source = record.ParentCollection;
		int parentIndex = record.ParentStyleIndex;

		// The parent is added first so its new position is known; parents are read from the
		// record's own ParentCollection.
		if ( record.HasParent )
		{
			if ( !xfIndexes.ContainsKey( parentIndex ) )
				AddWithParents( source[parentIndex], xfIndexes, fontIndexes, formatIndexes );
			parentIndex = xfIndexes[parentIndex];
		}

		int oldIndex = record.ExtentionIndex;
		CellFormat newRecord = record.Clone( this );
		int formatIndex = record.Record.FormatIndex;
		int fontIndex = record.Record.FontIndex;

		if ( record.HasParent )
			newRecord.ParentStyleIndex = parentIndex;

		// Every font index must be present in fontIndexes or the lookup throws; the number-format
		// index is rewritten only when a mapping exists.
		newRecord.Record.FontIndex = (ushort)fontIndexes[fontIndex];

		if ( formatIndexes != null && formatIndexes.ContainsKey( formatIndex ) )
		{
			formatIndex = formatIndexes[formatIndex];
			newRecord.Record.FormatIndex = (ushort)formatIndex;
		}

		// AddFormat may reuse an equal format, so several source indexes can map to the same
		// target.
		newRecord = AddFormat( newRecord );
		xfIndexes.Add( oldIndex, newRecord.ExtentionIndex );
	}

	private Dictionary<int, int> MergeFonts( IList<CellFormat> xfs )
	{
		if ( xfs == null )
			throw new ArgumentNullException( "xfs" );

		if ( xfs.Count == 0 )
			return new Dictionary<int, int>();

		// Used as a set of distinct font indexes; the -1 values are never read.
		Dictionary<int, object> fontIndexes = new Dictionary<int, object>();
		int count = xfs.Count;
		for ( int i = 0; i < count; i++ )
		{
			CellFormat record = xfs[i];
			fontIndexes[record.FontIndex] = -1;
		}

		XlsWorkbook parentBook = xfs[0].GetWorkbook();
		// The cast throws if the parent found is not an XlsWorkbook.
		XlsWorkbook book = (XlsWorkbook)FindParent( typeof( XlsWorkbook ) );
		XlsFontsCollection fonts = book.InnerFonts;

		return fonts.AddRange( fontIndexes.Keys, parentBook.InnerFonts );
	}

	private Dictionary<int, int> MergeFormats( IList<CellFormat> xfs )
	{
		if ( xfs == null )
			throw new ArgumentNullException( "xfs" );

		int size = xfs.Count;
		Dictionary<int, int> formatIndexes = new Dictionary<int, int>();
		if ( size == 0 )
			return formatIndexes;

		int count = xfs.Count;
		for ( int i = 0; i < count; i++ )
		{
			CellFormat record = xfs[i];
			// Collects distinct number-format indexes and passes the whole dictionary to AddRange.
			formatIndexes[record.FormatIndex] = -1;
		}

		XlsWorkbook parentBook = xfs[0].GetWorkbook();
		XlsWorkbook book = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
		FormatCollection formats = book.InnerFormats;

		return formats.AddRange( formatIndexes, parentBook.InnerFormats );
	}

	protected override void OnClearComplete()
	{
		// Clearing keeps the dictionary from holding formats that are no longer in the list.
		canonicalItems.Clear();
	}
	#endregion

	#region ICloneable Members

	public override object Clone( object parent )
	{
		if ( parent == null )
			throw new ArgumentNullException( "__QWQCB__" );

		CellFormatCollection clone = (CellFormatCollection)base.Clone( parent );
		List<CellFormat> records = clone.InnerList;
		int count = records.Count;
		for ( int i = 0; i < count; i++ )
		{
			CellFormat record = records[i];
			if ( !canonicalItems.ContainsKey( record ) )
				canonicalItems.Add( record, record );
			// Each copied record's index is reset to its position in the copy.
			record.ExtentionIndex = i;
		}

		return clone;
	}

	#endregion
}
