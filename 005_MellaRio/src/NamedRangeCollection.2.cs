using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Summary description for NameRangeCollection.
/// </summary>
internal partial class NamedRangeCollection : CollectionExtended<INamedRange>, INameRanges {
	private XlsWorkbook m_book;
	private XlsWorksheet m_sheet;
	private Dictionary<string, INamedRange> m_hashNameToRange = new Dictionary<string, INamedRange> ();

	internal NamedRangeCollection( CollectionOwner parent, object owner ) : base( parent, owner ) {
		this.ResolveParent();
	}

	#region Methods

	public void RekeyEntry( INamedRange rng, string name )
	{
		// Remove from old place
		if ( this.Contains( name ) )
		{
			// Use HashTable To Optimize performance.
			this.m_hashNameToRange.Remove( name );

			this.m_hashNameToRange.Add(rng.Name, rng );
		}
	}

	#endregion

	#region IRangeNameCollection

	MellaRio.Core.INamedRange MellaRio.Core.INameRanges.this[ string name ]
	{
		get
		{
			MellaRio.Core.INamedRange rng;
			this.m_hashNameToRange.TryGetValue(name, out rng);
			return rng;
		}
	}

	IWorksheet MellaRio.Core.INameRanges.ParentWorksheet
	{
		get{ return m_sheet; }
	}

	/// <summary>
	/// Creates a new range and adds it to the collection.
	/// </summary>
	/// <param name="name">The name of the range. Case-insensitive</param>
	/// <returns>Added range.</returns>
	public INamedRange Add( string name )
	{
		INamedRange retVal = new XlsName( this.ReservedHandle, this, name,this.Count , true );
		AddNamedRange( retVal );
		return retVal;
	}

	/// <summary>
	/// Creates a new range and adds it to the collection.
	/// </summary>
	/// <param name="name">Name of the range.</param>
	/// <param name="refersToRange">Refers to range.</param>
	/// <returns>Added range.</returns>
	public MellaRio.Core.INamedRange Add( string name, MellaRio.Core.IXLSRange refersToRange )
	{
		XlsName retVal = new XlsName( this.ReservedHandle, this,	name, refersToRange,this.Count , true );

		this.AddNamedRange( retVal );

		return retVal;
	}

	MellaRio.Core.INamedRange MellaRio.Core.INameRanges.Add( MellaRio.Core.INamedRange range )
	{
		return AddInternal( range, true );
	}

	/// <summary>
	/// Adds the namedRange.
	/// </summary>
	/// <param name="range">The rang.</param>
	/// <param name="bGlobal">Whether names used with defined global scope (scope = workbook) or worksheet scope.</param>
	/// <returns></returns>
	public INamedRange AddInternal( INamedRange range, bool bGlobal )
	{
		if( range == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "^ypOnmoXZ[PQo[wdp]SRy`Rp@]SRUvRpBfftuHfhd*g__mrwpSgeaddQlbulb]ulURgg[bXSUToSXRV[hfwttdf\\pHfhSpUTQUQB[t", 0) );

		base.Add( range );

		NamedRangeCollection2 wb = (NamedRangeCollection2)m_book.Names;

		wb.RegisterName( range, bGlobal );

		return range;
	}

	/// <summary>
	/// Removes the range from the collection by specified range name or its reference.
	/// </summary>
	/// <param name="name">Range name.</param>
	public void Remove( string name )
	{
		MellaRio.Core.INamedRange retVal;

		// Use HashTable To Optimize performance.
		if ( this.m_hashNameToRange.TryGetValue(name, out retVal ))
		{
			( m_book.Names as NamedRangeCollection2 ).ReindexEnabled = false;

			this.m_hashNameToRange.Remove( name );

			// Remove from base workbook range collection
			m_book.Names.RemoveAt( retVal.Index );

			// Remove ourself
			base.Remove( retVal );
		}
	}

	/// <summary>
	/// Removes all ranges from the collection.
	/// </summary>
	public void RemoveAllNames()
	{
		for ( int i = Count - 1; i >= 0; i-- )
		{
			Remove( this[i].Name );
		}
	}
	#endregion

	#region Public

	/// <summary>
	/// Checks whether there is named range with specified name.
	/// </summary>
	/// <param name="name">Range name.</param>
	/// <returns>true if name exists, false otherwise.</returns>
	public bool Contains( string name )
	{
		return this.m_hashNameToRange.ContainsKey(name );
	}

	/// <summary>
	/// Gets range by its name from the collection.
	/// </summary>
	/// <param name="name">Range name.</param>
	/// <returns>Range with specified name or null if name is not found.</returns>
	public INamedRange GetByName( string name )
	{
		return FindByName( name );
	}

	#endregion

	#region Protected

	/// <summary>
	/// Adds a range to the collection.
	/// </summary>
	/// <param name="range">Range to add.</param>
	/// <returns>Added range.</returns>
	public INamedRange AppendItem( INamedRange range )
	{
		const int resId = 5;
		if( range == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "\x17_bus+umt!fvv\x13|bb09jj`>xb*imou(pqwftq>om$fc47f", resId ) );

		base.Add( range );
		return range;
	}

	/// <summary>
	/// Adds the name described by a name record.
	/// </summary>
	/// <param name="record">The name record.</param>
	/// <returns>Added range.</returns>
	[CLSCompliant(false)]
	public INamedRange AddRecord( NameRecord2 record )
	{
		return AddRecordAndRegister( record, true );
	}
	/// <summary>
	/// Adds the name described by a name record.
	/// </summary>
	/// <param name="record">The name record.</param>
	/// <param name="bGlobal">Whether names used with defined global scope (scope = workbook) or worksheet scope.</param>
	/// <returns>Added range.</returns>
	[CLSCompliant(false)]
	public INamedRange AddRecordAndRegister( NameRecord2 record, bool bGlobal )
	{
		const int resId = 11;
		if( record == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "\x17_bus+umt!fvv\x13|bb09jj`>xb*imou(pqwftq>om$fc47f", resId ) );

		XlsName range = new XlsName( this.ReservedHandle, this, record.GetName(), this.Count );
		range.ParseRecord( record );
		range.Initialize();
		this.AddInternal( range, bGlobal );

		return range;
	}

	internal void QualifySheetReferences( NameRecord2[] records )
	{
		string SHEET_PREFIX = RecordTableEnumerator.b( "g\x10\x13\x04\x10\x10\b\t\x0e#\n\x11\t", 10 );

		if( records == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "g\x10\x13\x04\x10\x10\b\t\x0e#\n\x11\t", 10 ) );
		string errPrefix = SHEET_PREFIX + m_sheet.Name + RecordTableEnumerator.b( "\x10", 10 );
		FormulaUtil fUtil = m_book.FormulaUtil;

		for( int i = 0, len = records.Length; i < len; ++i )
		{
			NameRecord2 record = records[i];
			string refErr = fUtil.FormulaToString( record.GetFormula(), 0, 0, false, false );

			if( !refErr.StartsWith(errPrefix) )
				continue;

			this.AddRecord( record );
		}
	}

	#endregion

	#region Static
	internal void MergeFrom( NamedRangeCollection source, IDictionary hashSheetNames, IDictionary hashNewIndexes, NamesMergeOptionsType option, Dictionary<int, int> dicSheetIndexes )
	{
		const int resId = 3;

		if( source == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "", resId ) );

		if( dicSheetIndexes == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "", resId ) );

		XlsWorkbook book = source.m_book;

		for( int i = 0, len = source.Count; i < len; ++i )
		{
			XlsName name = (XlsName)source[i];

			// Clone record directly
			NameRecord2 clone = (NameRecord2)name.Record.Clone();

			// Set to new index
			clone.SetIndexOrGlobal( (ushort)(m_sheet.RealIndex + 1 ) );

			// Fixup cell area formula sheetname
			RemapRecordReferences( clone, book, hashSheetNames, dicSheetIndexes, m_book );

			INamedRange rng = this.AddRecord( clone );

			hashNewIndexes.Add(name.Index, rng.Index );
		}
	}

	internal static void RemapRecordReferences( NameRecord2 record, XlsWorkbook sourceBook, IDictionary hashSheetNames, Dictionary<int, int> dicSheetIndexes, XlsWorkbook destBook )
	{
		const int resId = 6;

		if( dicSheetIndexes == null )
			return;

		// Formula 
		Ptg[] ptgs = record.GetFormula();

		if( ptgs == null || ptgs.Length == 0 )
			return;

		if( sourceBook == null )
			throw new ArgumentException( RecordTableEnumerator.b( "IABIO\x16|t", resId ) );

		if( destBook == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "IABIO\x16|t", resId ) );

		// Fixup areas containing sheetIndex or sheetName references
		for( int i = 0, len = ptgs.Length; i < len; ++i )
		{
			PtgReference area = ptgs[i] as PtgReference;

			if( area == null )
				continue;

			int sheetIndex = area.GetSheetIndex();

			if( sheetIndex >= ushort.MaxValue )
				continue;

			string sheetName = sourceBook.GetSheetNameByReference( sheetIndex );

			if( sheetName != null && hashSheetNames.Contains( sheetName ) )
			{
				sheetName = (string)hashSheetNames[sheetName];
			}

			if( sheetName == RecordTableEnumerator.b( "", resId ) )
			{
				if( !dicSheetIndexes.ContainsKey( sheetIndex ) )
					continue;

				int newIndex = dicSheetIndexes[sheetIndex];
				area.SetSheetIndex( (ushort)newIndex );
			}
			else
			{
				int newIndex = destBook.AddSheetReference( sheetName );
				area.SetSheetIndex( (ushort)newIndex );
			}
		}
	}

	public void UpdateSheetIndex( int sheetIndex )
	{
		for( int i = Count - 1; i >= 0; i-- )
		{
			XlsName name = (XlsName)InnerList[i];
			name.SetSheetIndex( sheetIndex );
		}
	}

	internal XlsName GetOrCreate( string name )
	{
		const int resId = 2;
		if( name == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "IABIO\x16|t", resId ) );

		if( name.Length == 0 )
			throw new ArgumentException( RecordTableEnumerator.b( "IABIO\x16|t", resId ) );

		XlsName retVal = this.FindByName( name ) as XlsName;
		if( retVal == null )
			retVal = (XlsName)this.Add( name );

		return retVal;
	}

	internal void ConvertNamesTo( ExcelVersion version )
	{
		for( int i = 0, len = Count; i < len; ++i )
		{
			XlsName name = (XlsName)this[i];
			
			name.ConvertFullRowColumnName( version );
		}
	}

	#endregion

	#region Protected

	/// <summary>
	/// Resolves parent worksheet.
	/// </summary>
	private void ResolveParent()
	{
		const int resId = 6;
		
		m_sheet = FindParent( typeof( XlsWorksheet ) ) as XlsWorksheet;

		if( m_sheet == null )
			throw new ArgumentNullException( RecordTableEnumerator.b( "pqAqs\x15 mB&&$&\x1c1!v\")+0 Ax \x3u2\x368:.8903>464  DKU[^Sf[]Ch]vo|fh`=cdlcxfxcf~~ljf=yeg`~", resId ) );

		m_book = m_sheet.ParentWorkbook;
	}

	protected override void OnInsertComplete( int index, INamedRange value )
	{
		XlsName n = (XlsName)value;

		string name = n.Name;

		if ( !m_book.Loading || ! this.m_hashNameToRange.ContainsKey(name) )
			this.m_hashNameToRange[name] = value;

		base.OnInsertComplete(index,value);
	}
	#endregion
}
