/*
 * Keeps a workbook's ordered list of CellFormat5 entries next to a dictionary keyed by the entries
 * themselves, so an entry equal to a stored one can be reused instead of appended. AddShared is
 * the main way in: it returns the stored equal entry or appends the new one, sets XFIndex to its
 * list position and bumps the workbook's usage count for that index. The merge methods remap fonts
 * and number formats into the current workbook first, then copy entries parent-first through the
 * recursive Add so parent indexes can be rewritten. Compact removes one entry, re-parents its
 * children to index 0, folds duplicates and returns an old-to-new index map.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfCollection : CollectionExtended<CellFormat5>, ICloneParent
{
	internal XfCollection ( ParentContainer list, object parent )
		: base( list, parent )
	{
		// Maps each stored entry to the instance kept for it, so lookups go through CellFormat5's
		// Equals and GetHashCode rather than reference identity.
		m_dict = new Dictionary<CellFormat5, CellFormat5>( );
	}

	public CellFormat5 this[int index]
	{
		get
		{
			if ( index < 0 || index >= Count )
				throw new ArgumentOutOfRangeException( "index" );
			return InnerList[index];
		}
	}

	internal XlsWorkbook GetWorkbook ( )
	{
		// Reads the first entry, so it throws on an empty collection; AddShared uses the incoming
		// entry's workbook when Count is 0.
		CellFormat5 xf = this[0];
		return xf.Workbook;
	}

	public CellFormat5 AddShared ( CellFormat5 xf )
	{
		if ( xf == null )
			throw new ArgumentNullException( "xf" );

		bool shouldAdd = true;
		if ( m_dict.ContainsKey( xf ) )
		{
			CellFormat5 original = xf;
			xf = m_dict[xf];
			// An equal stored entry is reused, except in a 97-2003 workbook when its index is 1
			// through 14; then the new entry is appended anyway. For example, a stored match at 5
			// gives a new append, while a match at 0 or 20 is returned as is.
			if ( GetWorkbook( ).Version == ExcelVersion.Version97to2003 && xf.XFIndex != 0 && xf.XFIndex < 15 )
				xf = original;
			else
				shouldAdd = false;
		}
		else
		{
			XlsWorkbook book = Count > 0 ? GetWorkbook( ) : xf.Workbook;
			// The MaxXFCount limit is checked only on this branch, for entries with no equal
			// stored match.
			if ( Count >= book.MaxXFCount )
				throw new ApplicationException( );
			m_dict.Add( xf, xf );
		}

		int nInitCount;
		if ( shouldAdd )
		{
			// Taking the index before the append makes XFIndex equal the entry's list position.
			xf.XFIndex = (ushort)List.Count;
			base.Add( xf );

			if ( xf.Workbook.m_dtFormatsUsageCount.TryGetValue( xf.XFIndex, out nInitCount ) )
			{
				xf.Workbook.m_dtFormatsUsageCount[xf.XFIndex] = nInitCount + 1;
			}
			else
			{
				xf.Workbook.m_dtFormatsUsageCount.Add( xf.XFIndex, 1 );
			}
		}
		else if ( xf.Workbook.m_dtFormatsUsageCount.TryGetValue( xf.XFIndex, out nInitCount ) )
		{
			xf.Workbook.m_dtFormatsUsageCount[xf.XFIndex] = nInitCount + 1;
		}

		return xf;
	}

	/// <summary>
	/// Appends unconditionally, even when an equal entry is stored, in which case the dictionary
	/// keeps the earlier instance; no usage count or capacity check is done.
	/// </summary>
	public CellFormat5 RegisterItem(CellFormat5 xf)
	{
		if (xf == null)
			throw new ArgumentNullException("xf");

		if (!m_dict.ContainsKey(xf))
		{
			m_dict.Add(xf, xf);
		}
		xf.XFIndex = (ushort)List.Count;
		base.Add(xf);

		return xf;
	}

	public int FindIndexMapped ( CellFormat5 xf, Dictionary<int, int> dicIndexes )
	{
		if ( xf == null )
			throw new ArgumentNullException( "xf" );
		if ( dicIndexes == null )
			throw new ArgumentNullException( "dicIndexes" );

		int index = xf.XFIndex;
		// Returns the entry's own index only when this exact instance sits at that position here;
		// anything else is cloned into this collection.
		if ( Count > index && ReferenceEquals( this[index], xf ) )
			return index;

		CellFormat5 clone = xf.Clone( this );
		int parentIndex = clone.ParentIndex;
		// Parents missing from dicIndexes keep their old index. For example, ParentIndex 2 with
		// dicIndexes {2:7} gives the clone parent 7 before it is shared.
		if ( dicIndexes.ContainsKey( parentIndex ) )
			parentIndex = dicIndexes[parentIndex];
		clone.ParentIndex = parentIndex;

		return AddShared( clone ).XFIndex;
	}

	public Dictionary<int, int> MergeStyles ( IList<CellFormat5> range, out Dictionary<int, int> dicIndexes )
	{
		if ( range == null )
			throw new ArgumentNullException( "range" );

		dicIndexes = null;
		// Merging the collection into itself, or merging an empty range, returns null and leaves
		// dicIndexes null.
		if ( range == this )
			return null;

		int count = range.Count;
		if ( count == 0 )
			return null;

		// Fonts and formats are taken from the workbook of the first entry, and all of them are
		// merged, not just those the range uses.
		XlsWorkbook bookRange = range[0].Workbook;
		XlsWorkbook bookCurrent = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
		if ( bookCurrent == null )
			throw new ArgumentNullException( );

		dicIndexes = bookCurrent.InnerFonts.AddRange( bookRange.InnerFonts );
		Dictionary<int, int> dicFormatIndexes = bookCurrent.InnerFormats.AddRange( bookRange.InnerFormats );
		return Add( range, dicIndexes, dicFormatIndexes );
	}

	public Dictionary<int, int> MergeAll ( IList<CellFormat5> range )
	{
		if ( range == null )
			throw new ArgumentNullException( "range" );

		// Unlike MergeStyles, only the fonts and formats that entries in the range actually use
		// are copied.
		Dictionary<int, int> result = Add( range, AddInternalIndexes( range ), AddInternalFormats( range ) );

		return result;
	}

	public void CollectReferenced ( Dictionary<int, object> indexes, IList<CellFormat5> list, int index )
	{
		if ( indexes == null )
			throw new ArgumentNullException( "indexes" );
		if ( list == null )
			throw new ArgumentNullException( "list" );

		// indexes serves as a visited set, so each entry is listed once and a parent chain that
		// loops back ends. For example, entry 20 with parent 3 adds 20, then 3.
		if ( indexes.ContainsKey( index ) )
			return;

		indexes.Add( index, null );
		CellFormat5 xf = this[index];
		list.Add( xf );

		if ( xf.HasParent )
			CollectReferenced( indexes, list, xf.ParentIndex );
	}

	public CellFormat5 MergeBorders ( int index, int borderIndex )
	{
		if ( index >= Count || index < 0 )
			throw new ArgumentOutOfRangeException( "index" );
		if ( borderIndex >= Count || borderIndex < 0 )
			throw new ArgumentOutOfRangeException( "borderIndex" );

		// Returns a copy of the entry at index with the right and bottom edges from the entry at
		// borderIndex; neither stored entry is changed and the copy is not added.
		if ( index == borderIndex )
			return (CellFormat5)this[index].Clone( );

		CellFormat5 xf = this[index];
		CellFormat5 source = this[borderIndex];
		CellFormat5 result = (CellFormat5)xf.Clone( );

		IBorder right;
		IBorder bottom;
		// When the source carries no borders of its own, its parent supplies them.
		if ( source.IncludeBorder )
		{
			right = source.Borders[BordersLineType.EdgeRight];
			bottom = source.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat5 parent = this[source.ParentIndex];
			right = parent.Borders[BordersLineType.EdgeRight];
			bottom = parent.Borders[BordersLineType.EdgeBottom];
		}

		IBorder border = result.Borders[BordersLineType.EdgeRight];
		border.OColor.CopyFrom( right.OColor, true );
		border.LineStyle = right.LineStyle;

		border = result.Borders[BordersLineType.EdgeBottom];
		border.OColor.CopyFrom( bottom.OColor, true );
		border.LineStyle = bottom.LineStyle;

		return result;
	}

	public Dictionary<int, int> Compact ( int index )
	{
		int count = Count;
		if ( index < 0 || index > count )
			return null;

		SortedList<int, CellFormat5> children = new SortedList<int, CellFormat5>( );
		CellFormat5 removed = this[index];
		m_dict.Remove( removed );
		Dictionary<int, int> result = new Dictionary<int, int>( );
		// The slot is set to null rather than removed, so positions stay fixed until the final
		// pass; the removed index maps to 0.
		InnerList[index] = null;
		result[index] = 0;

		for ( int i = 0; i < count; ++i )
		{
			CellFormat5 xf = this[i];
			if ( xf == null || xf.ParentIndex != index )
				continue;

			// Each child leaves the dictionary before its parent changes and is re-inserted later
			// under its new state.
			m_dict.Remove( xf );
			xf.ParentIndex = 0;
			xf.Refresh( );
			children.Add( i, null );
		}

		int childCount = children.Count;
		IList<int> keys = children.Keys;
		for ( int i = 0; i < childCount; ++i )
		{
			int childIndex = keys[i];
			CellFormat5 xf = this[childIndex];
			if ( xf == null )
				continue;

			CellFormat5 existing;
			// Children are visited in ascending index, so among equal children the lowest
			// survives; later ones have their slot nulled and point at the survivor.
			if ( m_dict.TryGetValue( xf, out existing ) )
			{
				children[childIndex] = existing;
				InnerList[childIndex] = null;
			}
			else
			{
				m_dict.Add( xf, xf );
				children[childIndex] = xf;
			}
		}

		count = Count;
		int removedCount = 0;
		for ( int i = 0; i < count; ++i )
		{
			CellFormat5 xf = this[i];
			if ( xf == null )
			{
				removedCount++;
				continue;
			}

			// The new index is the old one minus the nulls before it. For example, with nulls at 2
			// and 5, entry 6 becomes 4.
			int newIndex = i - removedCount;
			result.Add( i, newIndex );
			xf.XFIndex = (ushort)newIndex;
		}

		keys = children.Keys;
		for ( int i = 0; i < childCount; ++i )
		{
			int childIndex = keys[i];
			CellFormat5 xf = children[childIndex];
			// Dropped children get the survivor's new index; surviving children are set to the
			// value they already had.
			result[childIndex] = xf.XFIndex;
		}

		for ( int i = 0; i < count; ++i )
		{
			CellFormat5 xf = this[i];
			if ( xf == null )
				continue;

			int parentIndex = xf.ParentIndex;
			// Entries whose ParentIndex is 4095 are left unchanged; others are rewritten through
			// the map.
			if ( parentIndex == 4095 || !result.ContainsKey( i ) )
				continue;

			xf.ParentIndex = (ushort)result[parentIndex];
		}

		for ( int i = 0; i < count; ++i )
		{
			if ( this[i] != null )
				continue;

			InnerList.RemoveAt( i );
			count--;
			// Stepping back after RemoveAt makes the element that shifted into slot i get checked
			// too.
			i--;
		}

		return result;
	}

	/// <summary>
	/// Clones collection.
	/// </summary>
	/// <param name="parent">Parent object.</param>
	/// <returns>Cloned object.</returns>
	public override object Clone ( object parent )
	{
		if ( parent == null )
			throw new ArgumentNullException( "parent" );

		XfCollection col = (XfCollection)base.Clone( parent );
		List<CellFormat5> list = col.InnerList;
		// Each copied entry's XFIndex is reset to its position in the copied list.
		for ( int i = 0, length = list.Count; i < length; ++i )
		{
			CellFormat5 xfex = list[i];
			if ( !m_dict.ContainsKey( xfex ) )
				m_dict.Add( xfex, xfex );
			xfex.XFIndex = i;
		}
		return col;
	}

	public void TrimFrom ( int count )
	{
		if ( Count <= 0 )
			return;

		XlsWorkbook book = this[0].Workbook;
		int maxCount = book.MaxXFCount;
		List<CellFormat5> list = InnerList;
		int listCount = list.Count;
		// With 10 entries and count 6, positions 5 to 8 are removed, leaving 6 entries.
		if ( listCount >= count )
			list.RemoveRange( count - 1, listCount - count );

		for ( int i = 0, length = Count; i < length; ++i )
		{
			CellFormat5 xf = list[i];
			// Parents equal to the workbook's MaxXFCount are pointed at count before the workbook
			// renumbers its references.
			if ( xf.ParentIndex == maxCount )
				xf.ParentIndex = count;
		}

		book.UpdateXFIndexes( count );
	}

	#region Internal
	internal void ReplaceAt ( int index, CellFormat5 xf )
	{
		// A negative index is not caught here but fails in the indexer; the new entry keeps its
		// own XFIndex.
		if ( index >= Count )
			throw new ArgumentOutOfRangeException( "index" );
		if ( xf == null )
			throw new ArgumentNullException( "xf" );

		CellFormat5 xfOld = this[index];
		m_dict.Remove( xfOld);

		InnerList[index] = xf;

		// Dictionary.Add throws if an entry equal to xf is already stored.
		m_dict.Add( xf, xf );
	}
	#endregion

	private Dictionary<int, int> Add ( IList<CellFormat5> range, Dictionary<int, int> dicIndexes,
		Dictionary<int, int> dicFormatIndexes )
	{
		if ( range == null )
			throw new ArgumentNullException( "range" );
		if ( dicIndexes == null )
			throw new ArgumentNullException( "dicIndexes" );
		if ( dicFormatIndexes == null )
			throw new ArgumentNullException( "dicFormatIndexes" );

		int count = range.Count;
		Dictionary<int, int> result = new Dictionary<int, int>( count );

		for ( int i = 0; i < count; ++i )
		{
			CellFormat5 xf = range[i];
			// Entries already mapped are skipped, including parents that the recursive Add has
			// already brought in.
			if ( !result.ContainsKey( xf.XFIndex ) )
				Add( xf, result, dicIndexes, dicFormatIndexes );
		}

		return result;
	}

	private void Add ( CellFormat5 xf, Dictionary<int, int>result, Dictionary<int, int>
		dicIndexes, Dictionary<int, int> dicFormatIndexes )
	{
		if ( xf == null )
			throw new ArgumentNullException( "xf" );
		if ( result == null )
			throw new ArgumentNullException( "result" );

		XfCollection parentCollection = xf.ParentCollection;
		int parentIndex = xf.ParentIndex;
		// The parent is added first, from the entry's own collection, so its new index is known
		// before the clone is made.
		if ( xf.HasParent )
		{
			if ( !result.ContainsKey( parentIndex ) )
				Add( parentCollection[parentIndex], result, dicIndexes, dicFormatIndexes );
			parentIndex = result[parentIndex];
		}

		int oldIndex = xf.XFIndex;
		CellFormat5 clone = xf.Clone( this );
		int formatIndex = xf.Record.FormatIndex;
		int fontIndex = xf.Record.FontIndex;

		if ( xf.HasParent )
			clone.ParentIndex = parentIndex;

		// Every font index must be in dicIndexes or the lookup throws; formats are remapped only
		// when present.
		clone.Record.FontIndex = (ushort)dicIndexes[fontIndex];

		if ( dicFormatIndexes != null && dicFormatIndexes.ContainsKey( formatIndex ) )
		{
			formatIndex = dicFormatIndexes[formatIndex];
			clone.Record.FormatIndex = (ushort)formatIndex;
		}

		clone = AddShared( clone );

		// Maps the source XFIndex to the index here, which can be an existing shared entry rather
		// than a new one.
		result.Add( oldIndex, clone.XFIndex );
	}

	/// <summary>
	/// Collects the internal indexes.
	/// </summary>
	/// <param name="range">Collection of items</param>
	/// <returns>Dictionary of fonts</returns>
	private Dictionary<int, int> AddInternalIndexes ( IList<CellFormat5> range )
	{
		if ( range == null )
			throw new ArgumentNullException( "range" );

		// The dictionary is used only as a set of distinct font indexes; its values are ignored.
		Dictionary<int, object> dictIndexes = new Dictionary<int, object>( );
		int count = range.Count;
		for ( int i = 0; i < count; ++i )
		{
			CellFormat5 xf = range[i];
			int index = xf.FontIndex;
			dictIndexes[index] = -1;
		}

		XlsWorkbook bookRange = range[0].Workbook;
		XlsWorkbook bookCurrent = (XlsWorkbook)FindParent( typeof( XlsWorkbook ) );
		XlsFontsCollection fonts = bookCurrent.InnerFonts;
		return fonts.AddRange( dictIndexes.Keys, bookRange.InnerFonts );
	}

	private Dictionary<int, int> AddInternalFormats ( IList<CellFormat5> range )
	{
		if ( range == null )
			throw new ArgumentNullException( "range" );

		int count = range.Count;
		Dictionary<int, int> resultFormat = new Dictionary<int, int>( );
		// An empty range returns an empty map without touching the workbook.
		if ( count == 0 )
			return resultFormat;

		for ( int i = 0; i < count; ++i )
		{
			CellFormat5 xf = range[i];
			resultFormat[xf.FormatIndex] = -1;
		}

		XlsWorkbook bookRange = range[0].Workbook;
		XlsWorkbook bookCurrent = FindParent( typeof( XlsWorkbook ) ) as XlsWorkbook;
		FormatCollection formats = bookCurrent.InnerFormats;
		return formats.AddRange( resultFormat, bookRange.InnerFormats );
	}

	#region Protected
	protected override void OnClearComplete ( )
	{
		// Emptying the dictionary alongside the list keeps it from matching entries that are gone.
		m_dict.Clear( );
	}
	#endregion Protected

	#region Fields
	private Dictionary<CellFormat5, CellFormat5> m_dict;
	#endregion Fields
}
