/*
 * Holds the rendering settings for one drawing tied to a worksheet and its row collection: four
 * border shape properties plus an optional diagonal one, a cell list, layout, header, tags, fonts
 * and a packed flags byte. The constructors build the sub-objects. The report-type constructor
 * then calls InitializeColorMode, which seeds the render state with one or two CellKey entries
 * depending on the kind. SetColorMode re-runs that setup and rebinds the existing cells to the new
 * keys. Render rebuilds each cell's entry text, or resolves the caption to a drawing on a named
 * sheet. PrepareFonts walks the elements to assign font indexes into a caller's list. CopyFrom
 * clones another instance, and the export methods hand the object to CellStyleWriter.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRenderer2
{
	internal DrawingContainer DrawingContainer;
	internal ArrayList  Columns;
	/// <summary>
	/// Stays -1 until a setter accepts a value; both setters accept only 1 through 48.
	/// </summary>
	private int index = -1;
	private Hashtable nameTable;
	private OwnerNode viewState;
	private ArrayList pendingList;
	private bool hidden;
	/// <summary>
	/// Stored by SetLicense and passed to the writer only by the parameterless ToBitmap.
	/// </summary>
	private Spire.License.InternalLicense license;
	private string caption;
	private ActiveFilter activeFilter;
	private bool compactMode;
	private RowCollection workbook;
	private WorksheetRecord worksheet;
	private CellList rowRange;
	/// <summary>
	/// Set and read only through the PrintOptions accessors.
	/// </summary>
	private ModeKind2 printOptions;
	/// <summary>
	/// The report-type constructor and SetColorMode overwrite this default; ColorGroup tests on it
	/// decide whether fonts, swatch and highlight are created or kept.
	/// </summary>
	private RecordKind2 colorMode = RecordKind2.Column;
	/// <summary>
	/// Bit 0x2 is read by IsRightAligned and bit 0x4 marks the instance as disabled, so the default
	/// value 2 means right-aligned and enabled.
	/// </summary>
	private byte flags = 2;
	/// <summary>
	/// Replaced wholesale by InitializeColorMode and created empty by the other constructors;
	/// FirstColor, SetRowHeight and CopyFrom assume it is non-null.
	/// </summary>
	internal RenderState renderState;
	private RecordList cells;
	private CellData header;
	private BlobRecord layout;
	private RowCursor rowCursor;
	private ShapeProperties leftBorder;
	private ShapeProperties rightBorder;
	private ShapeProperties topBorder;
	private ShapeProperties bottomBorder;
	private ShapeProperties diagonalBorder;
	private CellFormat5 tags;
	private ColorReference shapes;
	private bool sorted;
	private bool visible = true;
	private bool autoFit = true;
	private bool dirty;
	private ColorSwatch swatch;
	private int defaultWidth = 150;
	private FontStyle2 font;
	private FontStyle2 secondaryFont;
	private bool highlighted;
	/// <summary>
	/// Defaults are overridden per kind in InitializeColorMode, for example Contour sets rowHeight
	/// 0, columnWidth 90 and scale 0.
	/// </summary>
	private int rowHeight = 20;
	private int columnWidth = 15;
	private bool outlineVisible = true;
	private bool labelsVisible = true;
	private short zoomLevel = 100;
	private short scale = 30;
	private int margin = 100;
	/// <summary>
	/// Persists across PrepareFonts calls and holds the Item of each shared font already given an
	/// index.
	/// </summary>
	private ArrayList visitedList;
	/// <summary>
	/// Non-null only while PrepareFonts runs CollectFonts; RegisterUniqueFont iterates it, so it
	/// can only be called from within that pass.
	/// </summary>
	private ArrayList uniqueFonts;
	private CapabilitySource chartMetrics;
	internal int revision;
	private BofType hyperlinkHandler;
	private double offsetX = 1.0;
	private double offsetY = 1.0;
	private ColorPalette palette;

	internal int Index(  )
	{
		return index;
	}

	/// <summary>
	/// Out-of-range values are ignored rather than rejected, so SetIndex(0) on a new instance
	/// leaves index at -1.
	/// </summary>
	internal  void SetIndex( int value )
	{
		if( value < 1 || value > 48 )
		{
			return;
		}

		index = value;
	}

	internal int GetIndex( )
	{
		return index;
	}

	public int Position(  )
	{
		return index;
	}

	/// <summary>
	/// Same 1 to 48 range as SetIndex, but an accepted value also clears the DrawingContainer cache
	/// so that no drawing built for the old position is reused.
	/// </summary>
	public  void SetPosition( int value )
	{
		if( value < 1 || value > 48 )
		{
			return;
		}

		if( DrawingContainer != null )
			DrawingContainer.Cache = null;

		index = value;
	}

	/// <summary>
	/// Created on first call, so this never returns null.
	/// </summary>
	internal Hashtable NameTable(  )
	{
		if( nameTable == null )
			nameTable = new Hashtable(  );

		return nameTable;
	}

	public OwnerNode ViewState(  )
	{
		return viewState;
	}

	internal ArrayList PendingList(  )
	{
		if( pendingList == null )
			pendingList = new ArrayList(  );

		return pendingList;
	}

	/// <summary>
	/// Unlike PendingList this does not create the list and returns null until PendingList has been
	/// called.
	/// </summary>
	internal ArrayList GetPendingList(  )
	{
		return pendingList;
	}

	public bool IsHidden(  )
	{
		return hidden;
	}

	public  void SetHidden( bool value )
	{
		hidden = value;
	}

	public string Caption(  )
	{
		return caption;
	}

	public  void SetCaption( string value )
	{
		caption = value;
	}

	internal bool HasCaption(  )
	{
		// A null and an empty caption both count as no caption, which sends Render down the
		// per-cell path.
		return caption != null && caption != "";
	}

	internal  void SetLabel(  string r )
	{
		caption = r;
	}

	/// <summary>
	/// Without a caption, each cell's category and value cells are rebuilt from their entries,
	/// skipping cells whose text is null or empty; with a caption, only ParseCaption runs.
	/// </summary>
	internal void Render(  )
	{
		if( HasCaption(  ) == false )
		{
			// Computed once before the loop, because it scans every cell and its result applies to
			// each category cell.
			bool rowAbsolute = HasMarkedCells(  );
			for( int i = 0; i < Cells(  ).Count; i++ )
			{
				CellValue2 a = Cells(  ).Get( i );
				if( a.CategoryCell(  ) != null && a.CategoryCell(  ).Text(  ) != null && a.CategoryCell(  ).Text(  ).Length > 0 )
					ApplyCellGrid( rowAbsolute, a.CategoryCell(  ) );

				if( a.ValueCell(  ) != null && a.ValueCell(  ).Text(  ) != null && a.ValueCell(  ).Text(  ).Length > 0 )
					ApplyCellEntries( a.ValueCell(  ) );
			}
		}
		else
		{
			ParseCaption(  );
		}
	}

	/// <summary>
	/// Builds one joined string from the value cell's entries, then splits it back on commas and
	/// stores the pieces. Only Plus, Minus and NumberFormula entries contribute their label; other
	/// kinds contribute the default text fetched just above the test. An empty result stores null
	/// instead of an empty list.
	/// </summary>
	private void ApplyCellEntries( Cell2 a1 )
	{
		bool applyStyles = false;
		StringBuilder sb = new StringBuilder( 50 );
		ArrayList x = a1.GetEntries( true, false, ref applyStyles );

		if( x != null && x.Count > 0 )
		{
			bool first = true;
			for( int xx = 0; xx < x.Count; xx++ )
			{
				CellEntry pp = (CellEntry)x[ xx ];
				// When the right-aligned flag bit is set, only checked entries take part.
				if( IsRightAligned(  ) && pp.Checked == false )
					continue;

				string tx = RecordTableEnumerator.GetString( "", 15 );
				if( pp.Kind == ValueKind5.Plus || pp.Kind == ValueKind5.Minus || pp.Kind == ValueKind5.NumberFormula )
					tx = pp.Label(  );

				// The first kept entry gets no separator prefix; later ones are prefixed with the
				// separator text.
				if( first )
					sb.Append( tx );
				else
					sb.Append( RecordTableEnumerator.GetString( "", 15 ) + tx );

				first = false;
			}

			// Removing trailing commas keeps the later Split from producing empty items at the
			// end.
			TrimTrailing( sb, ',' );
		}

		string ft = sb.ToString(  );
		if( ft.Length > 0 )
		{
			ArrayList al = new ArrayList(  );
			al.AddRange( ft.Split( ',' ) );
			a1.SetEntries( al );
		}
		else
			a1.SetEntries( (ArrayList)null );
	}

	/// <summary>
	/// Builds the category cell's entry text. The mode is passed by reference, and GetEntries may
	/// change it to report the list's shape. When mode stays 1, the list holds CellEntry items and
	/// they are joined in order. Otherwise the list holds rows, each an ArrayList of CellEntry, and
	/// the text is assembled column by column. Entries that are absolute or have an empty
	/// expression contribute empty text in both shapes.
	/// </summary>
	private void ApplyCellGrid( bool b, Cell2 a1 )
	{
		int mode = 1;
		StringBuilder sb = new StringBuilder( 50 );
		ArrayList x = a1.GetEntries( b, false, ref mode );

		if( x != null && x.Count > 0 )
		{
			if( mode == 1 )
			{
				bool first = true;
				for( int xx = 0; xx < x.Count; xx++ )
				{
					CellEntry pp = (CellEntry)x[ xx ];
					if( IsRightAligned(  ) && pp.Checked == false )
						continue;

					string tx = "";
					if( pp.Absolute == false && pp.Expression(  ) != "" )
						tx = pp.Expression(  );

					if( first )
						sb.Append( tx );
					else
						sb.Append( RecordTableEnumerator.GetString( "", 13 ) + tx );

					first = false;
				}

				TrimTrailing( sb, ',' );
			}
			else
			{
				// The column count comes from the first row, and one builder is made for each
				// column.
				int rows = x.Count;
				int cols = ( (ArrayList)x[ 0 ] ).Count;
				ArrayList containser = new ArrayList( cols );

				for( int i = 0; i < cols; i++ )
					containser.Add( new StringBuilder(  ) );

				// Rows are walked from last to first, so each column's text lists the bottom row
				// first; for rows [A,B] and [C,D], column 0 becomes C then A and column 1 becomes
				// D then B.
				for( int c = rows - 1; c >= 0; c-- )
				{
					ArrayList crow = (ArrayList)x[ c ];
					for( int xx = 0; xx < crow.Count; xx++ )
					{
						CellEntry pp = (CellEntry)crow[ xx ];
						string tx = "";
						if( pp.Absolute == false && pp.Expression(  ) != "" )
							tx = pp.Expression(  );

						StringBuilder ft = (StringBuilder)containser[ xx ];
						// The last row is the first one appended, so it alone gets no separator
						// prefix within its column.
						if( c == rows - 1 )
							ft.Append( tx );
						else
							ft.Append( RecordTableEnumerator.GetString( "", 13 ) + tx );
					}
				}

				for( int i = 0; i < cols; i++ )
				{
					StringBuilder ft = (StringBuilder)containser[ i ];
					// Trailing newlines are removed from each column before the columns are
					// joined, with the separator text between them.
					TrimTrailing( ft, '\n' );
					if( i == 0 )
						sb.Append( ft.ToString(  ) );
					else
						sb.Append( RecordTableEnumerator.GetString( "", 13 ) + ft.ToString(  ) );
				}
			}
		}

		string tmp1 = sb.ToString(  );
		if( tmp1.Length > 0 )
		{
			ArrayList al = new ArrayList(  );
			al.AddRange( tmp1.Split( ',' ) );
			a1.SetEntries( al );
		}
		else
			a1.SetEntries( (ArrayList)null );
	}

	/// <summary>
	/// Removes every trailing occurrence, so "a,,," becomes "a"; an empty builder is left
	/// untouched.
	/// </summary>
	private void TrimTrailing( StringBuilder sb, char a1 )
	{
		while( sb.Length > 0 && sb[ sb.Length - 1 ] == a1 )
		{
			sb.Remove( sb.Length - 1, 1 );
		}
	}

	/// <summary>
	/// Returns true at the first value cell that is marked; cells without a value cell are skipped.
	/// </summary>
	private bool HasMarkedCells(  )
	{
		for( int i = 0; i < Cells(  ).Count; i++ )
		{
			CellValue2 a = Cells(  ).Get( i );
			Cell2 b = a.ValueCell(  );

			if( b != null && b.IsMarked(  ) == true )
				return true;
		}

		return false;
	}

	/// <summary>
	/// Accepts forms such as "[book]Sheet!Name", "Sheet!Name" or just "Name". A leading bracket
	/// prefix is dropped up to the last ']'. Text before the last '!' names the sheet, which is
	/// looked up in the workbook; without '!' the renderer's own worksheet is used. The first
	/// drawing whose Source matches the name, ignoring case, gets this renderer appended with the
	/// sheet name, quoted when NeedsQuoting says so. A missing ']', an unknown sheet or no matching
	/// drawing returns without any change.
	/// </summary>
	public void ParseCaption(  )
	{
		CellState fm = null;

		if( caption == null || caption == "" )
			return;

		string name = caption;
		int pos = -1;
		if( name[ 0 ] == '[' )
		{
			pos = name.LastIndexOf( ']' );
			if( pos == -1 )
				return;

			name = name.Substring( pos + 1 );
		}

		pos = name.LastIndexOf( '!' );
		WorksheetRecord doc = worksheet;
		string substr = doc.GetSheetName(  );
		if( pos != -1 )
		{
			substr = name.Substring( 0, pos );
			// A quoted sheet name loses its first and last characters, so "'My Sheet'" becomes "My
			// Sheet" before the lookup.
			if( substr[ 0 ] == '\'' )
				substr = substr.Substring( 1, substr.Length - 2 );

			doc = workbook.FindSheet( substr );
			if( doc == null )
				return;

			name = name.Substring( pos + 1 );
		}

		bool needsQuotes = SpreadsheetMetrics.NeedsQuoting( substr );
		string tmpsheetname = substr;
		if( needsQuotes == true )
			tmpsheetname = "'" + tmpsheetname + "'";

		if( doc.Drawings != null )
		{
			for( int sheetIndex = 0; sheetIndex < doc.Drawings.Count; sheetIndex++ )
			{
				if( string.Compare( doc.Drawings.ItemAt( sheetIndex ).Source(  ), name, true ) == 0 )
				{
					fm = doc.Drawings.ItemAt( sheetIndex );
					break;
				}
			}
		}

		if( fm != null )
			fm.Append( this, tmpsheetname );
	}

	internal byte GetFlags(  )
	{
		return flags;
	}

	internal  void SetFlags( byte value )
	{
		flags = value;
	}

	public ActiveFilter GetActiveFilter(  )
	{
		return activeFilter;
	}

	public  void SetActiveFilter( ActiveFilter value )
	{
		activeFilter = value;
	}

	public bool IsRightAligned(  )
	{
		// Tests bit 0x2 of the flags byte.
		return( ( flags & 0x2 ) != 0 ) ? true : false;
	}

	public  void SetRightAligned( bool value )
	{
		if( value )
			flags |= 0x2;
		else
			flags &= 0xfd;
	}

	public string FullName(  )
	{
		return ViewState(  ).FullName(  );
	}

	public void SetFullName( string value )
	{
		ViewState(  ).SetFullName( value );
	}

	public bool IsEnabled(  )
	{
		// Bit 0x4 set means disabled, so the default flags value of 2 reports enabled.
		return ( GetFlags(  ) & 4 ) == 0;
	}

	public void SetEnabled( bool value )
	{
		// Clearing bit 0x4 enables, setting it disables; other bits are kept.
		if( value )
			SetFlags( (byte)( GetFlags(  ) & 0xfb ) );
		else
			SetFlags( (byte)( GetFlags(  ) | 0x4 ) );
	}

	internal bool IsCompactMode(  )
	{
		return compactMode;
	}

	internal  void SetCompactMode( bool value )
	{
		compactMode = value;
	}

	/// <summary>
	/// Only this constructor initializes the layout, sets the right border's shadow to auto and
	/// gives the top and bottom borders UnitKind High. colorMode must be assigned before
	/// InitializeColorMode, because that method reads it and creates renderState.
	/// </summary>
	internal SheetRenderer2( WorksheetRecord a1, RecordKind2 reportType )
	{
		workbook = a1.GetRows(  );
		worksheet = a1;
		// compactMode is the inverse of the workbook's strict option.
		compactMode = !a1.GetRows(  ).Options(  ).IsStrict(  );

		viewState = new OwnerNode( a1.GetSorter(  ), this );
		cells = new RecordList( this );
		rowCursor = new RowCursor( this );
		layout = new BlobRecord( this );
		layout.Initialize(  );

		leftBorder =
			new ShapeProperties(
			ShapeKind.Category, true, this );
		rightBorder =
			new ShapeProperties(
			ShapeKind.Value, true, this );
		rightBorder.Shadow.SetAuto( true );
		topBorder =
			new ShapeProperties(
			ShapeKind.Value, false, this );
		bottomBorder =
			new ShapeProperties(
			ShapeKind.Category, false, this );
		topBorder.UnitKind = Alignment2.High;
		bottomBorder.UnitKind = Alignment2.High;

		colorMode = reportType;
		InitializeColorMode(  );
	}

	/// <summary>
	/// Builds the sub-objects and an empty RenderState without calling InitializeColorMode, so no
	/// CellKey is added and colorMode keeps its Column default.
	/// </summary>
	internal SheetRenderer2( WorksheetRecord a1 )
	{
		workbook = a1.GetRows(  );
		worksheet = a1;
		compactMode = !a1.GetRows(  ).Options(  ).IsStrict(  );

		viewState = new OwnerNode( a1.GetSorter(  ), this );
		cells = new RecordList( this );
		rowCursor = new RowCursor( this );
		layout = new BlobRecord( this );

		leftBorder =
			new ShapeProperties(
			ShapeKind.Category, true, this );
		rightBorder =
			new ShapeProperties(
			ShapeKind.Value, true, this );
		topBorder =
			new ShapeProperties(
			ShapeKind.Value, false, this );
		bottomBorder =
			new ShapeProperties(
			ShapeKind.Category, false, this );

		renderState = new RenderState( this );
	}

	/// <summary>
	/// Same as the single-argument constructor, except the view state is owned by the given list
	/// instead of the sheet's sorter.
	/// </summary>
	internal SheetRenderer2( WorksheetRecord a1, CellList parent )
	{
		workbook = a1.GetRows(  );
		worksheet = a1;
		compactMode = !a1.GetRows(  ).Options(  ).IsStrict(  );

		viewState = new OwnerNode( parent, this );
		cells = new RecordList( this );
		rowCursor = new RowCursor( this );
		layout = new BlobRecord( this );

		leftBorder =
			new ShapeProperties(
			ShapeKind.Category, true, this );
		rightBorder =
			new ShapeProperties(
			ShapeKind.Value, true, this );
		topBorder =
			new ShapeProperties(
			ShapeKind.Value, false, this );
		bottomBorder =
			new ShapeProperties(
			ShapeKind.Category, false, this );

		renderState = new RenderState( this );
	}

	/// <summary>
	/// Applies the defaults that depend on the kind. It may set the disabled bit, configures the
	/// layout or font, adjusts the per-kind fields, and then replaces renderState with a new one
	/// holding the kind's CellKeys. Because renderState is replaced, keys from an earlier call are
	/// discarded. The disabled bit is only ever set here, never cleared.
	/// </summary>
	private void InitializeColorMode(  )
	{
		if( worksheet.GetVisibility(  ) == ReadState.Loaded )
			flags |= 4;

		// Plain kinds turn off the layout binding's auto setting and remove link alignment; 3D
		// kinds without a floor get a font up front.
		if( ColorGroup.IsPlain( colorMode ) )
		{
			layout.EnsureBinding(  ).SetAuto( false );
			layout.EnsureLink(  ).Assign( AlignmentKind2.None );
		}
		else if( ColorGroup.IsThreeD( colorMode ) && !ColorGroup.IsFloorless( colorMode ) )
		{
			font = new FontStyle2( this );
		}

		switch( colorMode )
		{
			case RecordKind2.Doughnut:
			case RecordKind2.PieExploded3D:
				rowHeight = 0;
				outlineVisible = false;
				break;
			case RecordKind2.Area3D:
			case RecordKind2.Pie3D:
			case RecordKind2.Surface3D:
			case RecordKind2.SurfaceWireframe3D:
				outlineVisible = false;
				break;
			case RecordKind2.Contour:
			case RecordKind2.ContourWireframe:
				outlineVisible = false;
				columnWidth = 90;
				rowHeight = 0;
				scale = 0;
				break;
		}

		renderState = new RenderState( this );

		CellKey tmp = null;
		// Stock kinds are drawn with Line keys that have high-low lines. The open variants also
		// get up-down bars. The volume variants put a Column key at index 0 and the Line key at
		// index 1, which SetColorMode relies on when binding cells.
		switch( colorMode )
		{
			case RecordKind2.StockHighLowClose:
				tmp = new CellKey( renderState, RecordKind2.Line, false );
				tmp.SetHighLowLines( true );
				renderState.Add( tmp );
				break;

			case RecordKind2.StockOpenHighLowClose:
				tmp = new CellKey( renderState, RecordKind2.Line, false );
				tmp.SetHighLowLines( true );
				tmp.SetUpDownBars( true );
				renderState.Add( tmp );
				break;

			case RecordKind2.StockVolumeHighLowClose:
				TopBorder(  ).IsAltered = true;
				tmp = new CellKey( renderState, RecordKind2.Column, false );
				renderState.Add( tmp );
				tmp = new CellKey( renderState, RecordKind2.Line, true );
				tmp.SetHighLowLines( true );
				renderState.Add( tmp );
				break;

			case RecordKind2.StockVolumeOpenHighLowClose:
				TopBorder(  ).IsAltered = true;
				tmp = new CellKey( renderState, RecordKind2.Column, false );
				renderState.Add( tmp );
				tmp = new CellKey( renderState, RecordKind2.Line, true );
				tmp.SetHighLowLines( true );
				// Only the volume open-high-low-close Line key gets an explicit gap width of 100.
				tmp.SetGapWidth( 100 );
				tmp.SetUpDownBars( true );
				renderState.Add( tmp );
				break;

			default:
				// Every other kind gets a single key of its own kind at index 0.
				tmp = new CellKey( renderState, colorMode, false );
				renderState.Add( tmp );
				break;
		}
	}

	internal RowCollection WorkbookInfoValue(  )
	{
		return workbook;
	}

	internal WorksheetRecord Book(  )
	{
		return worksheet;
	}

	internal ColorGroup Settings(  )
	{
		return worksheet.GetFormulas(  );
	}

	/// <summary>
	/// Created on first access with index -1 and the workbook root, so this never returns null;
	/// RowRangeField returns the field without creating it.
	/// </summary>
	public CellList RowRangeValue(  )
	{
		if( rowRange == null )
			rowRange = new CellList( workbook, worksheet, workbook.Root(  ), this, -1 );

		return rowRange;
	}

	internal CellList RowRangeField(  )
	{
		return rowRange;
	}

	internal  void SetRowRange( CellList value )
	{
		rowRange = value;
	}

	public ModeKind2 PrintOptions(  )
	{
		return printOptions;
	}

	public void SetPrintOptions( ModeKind2 value )
	{
		printOptions = value;
	}

	public RecordKind2 ColorModeValue(  )
	{
		return colorMode;
	}

	/// <summary>
	/// Setting the current value does nothing. Otherwise tags are detached, InitializeColorMode
	/// rebuilds the render state, and the cells are rebound to the new keys. Stock kinds need an
	/// exact cell count of 3, 4, 4 and 5 respectively and throw FormulaException otherwise. That
	/// check runs after colorMode and the render state have already been changed.
	/// </summary>
	public void SetColorMode( RecordKind2 value )
	{
		if( colorMode == value )
			return;

		colorMode = value;
		if( tags != null && tags.Source(  ) != null )
			tags.Detach(  );

		InitializeColorMode(  );

		switch( colorMode )
		{
			case RecordKind2.StockHighLowClose:
				if( cells.Count != 3 )
					throw new FormulaException( ErrorCode3.General, RecordTableEnumerator.GetString( "", 17 ) );

				for( int i = 0; i < 3; i++ )
				{
					cells.Get( i ).Border(  ).SetAuto( false );
					cells.Get( i ).Apply( renderState.ItemAt( 0 ) );
				}

				// The third cell of high-low-close gets no line and black colors.
				cells.Get( 2 ).Apply( LineStyle2.None );
				cells.Get( 2 ).Apply( Color.Black );
				cells.Get( 2 ).ApplyValue( Color.Black );
				break;

			case RecordKind2.StockOpenHighLowClose:
				if( cells.Count != 4 )
					throw new FormulaException( ErrorCode3.General, RecordTableEnumerator.GetString( "", 17 ) );

				for( int i = 0; i < 4; i++ )
				{
					cells.Get( i ).Border(  ).SetAuto( false );
					cells.Get( i ).Apply( renderState.ItemAt( 0 ) );
				}
				break;

			case RecordKind2.StockVolumeHighLowClose:
				if( cells.Count != 4 )
					throw new FormulaException( ErrorCode3.General, RecordTableEnumerator.GetString( "", 17 ) );

				// For StockVolumeHighLowClose with 4 cells, cell 0 binds to the Column key, cells
				// 1 to 3 bind to the Line key, and cell 3 alone gets no line and black colors.
				cells.Get( 0 ).Apply( renderState.ItemAt( 0 ) );
				for( int i = 1; i < 4; i++ )
				{
					cells.Get( i ).Border(  ).SetAuto( false );
					cells.Get( i ).Apply( renderState.ItemAt( 1 ) );
				}

				cells.Get( 3 ).Apply( LineStyle2.None );
				cells.Get( 3 ).Apply( Color.Black );
				cells.Get( 3 ).ApplyValue( Color.Black );
				break;

			case RecordKind2.StockVolumeOpenHighLowClose:
				if( cells.Count != 5 )
					throw new FormulaException( ErrorCode3.General, RecordTableEnumerator.GetString( "", 17 ) );

				cells.Get( 0 ).Apply( renderState.ItemAt( 0 ) );
				for( int i = 1; i < 5; i++ )
				{
					cells.Get( i ).Border(  ).SetAuto( false );
					cells.Get( i ).Apply( renderState.ItemAt( 1 ) );
				}
				break;

			default:
				// Every cell is bound to the single key at index 0 and then refreshed.
				foreach( CellValue2 item in cells )
				{
					item.Apply( renderState.ItemAt( 0 ) );
					item.Node(  );
					item.Refresh(  );
				}
				break;
		}
	}

	internal RenderState RenderStateValue(  )
	{
		return renderState;
	}

	/// <summary>
	/// Only stores the kind; unlike SetColorMode it neither rebuilds the render state nor rebinds
	/// cells.
	/// </summary>
	internal void ApplyColorMode( RecordKind2 value )
	{
		colorMode = value;
	}

	public void SetMargins( int left, int top, int right, int bottom )
	{
		viewState.SetBounds( left, top, right, bottom );
	}

	public RecordList Cells(  )
	{
		return cells;
	}

	/// <summary>
	/// Created on first access with binding auto off and no link alignment, the same settings
	/// InitializeColorMode gives the layout for plain kinds.
	/// </summary>
	public CellData Header(  )
	{
		if( header == null )
		{
			header = new CellData( this );
			header.EnsureBinding(  ).SetAuto( false );
			header.EnsureLink(  ).Assign( AlignmentKind2.None );
		}

		return header;
	}

	internal CellData HeaderField(  )
	{
		return header;
	}

	/// <summary>
	/// Each call returns a new ElementState carrying the layout's current bounds.
	/// </summary>
	public ElementState Snapshot(  )
	{
		ElementState state = new ElementState( this );
		state.SetBounds( layout.Left(  ), layout.Top(  ), layout.Width(  ), layout.Height(  ) );
		return state;
	}

	public BlobRecord Layout(  )
	{
		return layout;
	}

	public RowCursor RowCursorValue(  )
	{
		return rowCursor;
	}

	public ShapeProperties LeftBorder(  )
	{
		return leftBorder;
	}

	public ShapeProperties RightBorder(  )
	{
		return rightBorder;
	}

	public ShapeProperties TopBorder(  )
	{
		return topBorder;
	}

	public ShapeProperties BottomBorder(  )
	{
		return bottomBorder;
	}

	/// <summary>
	/// Created on first access as a Series-kind border; DiagonalBorderField returns null until
	/// then.
	/// </summary>
	public ShapeProperties DiagonalBorder(  )
	{
		if( diagonalBorder == null )
			diagonalBorder = new ShapeProperties( ShapeKind.Series, true, this );

		return diagonalBorder;
	}

	internal ShapeProperties DiagonalBorderField(  )
	{
		return diagonalBorder;
	}

	/// <summary>
	/// Routes by the border's Kind. On the secondary side Category replaces the bottom border and
	/// Value the top border, and any other kind is ignored. On the primary side Category, Value and
	/// Series replace the left, right and diagonal borders.
	/// </summary>
	internal void SetBorder( bool secondary, ShapeProperties value )
	{
		if( secondary )
		{
			switch( value.Kind )
			{
				case ShapeKind.Category:
					bottomBorder = value;
					break;
				case ShapeKind.Value:
					topBorder = value;
					break;
			}
		}
		else
		{
			switch( value.Kind )
			{
				case ShapeKind.Category:
					leftBorder = value;
					break;
				case ShapeKind.Value:
					rightBorder = value;
					break;
				case ShapeKind.Series:
					diagonalBorder = value;
					break;
			}
		}
	}

	public CellFormat5 Tags(  )
	{
		if( tags == null )
			tags = new CellFormat5( this );

		return tags;
	}

	internal CellFormat5 TagsField(  )
	{
		return tags;
	}

	public ColorReference Shapes(  )
	{
		if( shapes == null )
			shapes = new ColorReference( this );

		return shapes;
	}

	internal ColorReference ShapesField(  )
	{
		return shapes;
	}

	public bool IsVisible(  )
	{
		return visible;
	}

	public  void SetVisible( bool value )
	{
		visible = value;
	}

	/// <summary>
	/// Reads and writes the same visible field as IsVisible and SetVisible.
	/// </summary>
	public bool IsGridVisibleValue(  )
	{
		return visible;
	}

	public  void SetGridVisible( bool value )
	{
		visible = value;
	}

	public bool IsAutoFit(  )
	{
		return autoFit;
	}

	public  void SetAutoFit( bool value )
	{
		autoFit = value;
	}

	public bool IsSorted(  )
	{
		return sorted;
	}

	public  void SetSorted( bool value )
	{
		sorted = value;
	}

	/// <summary>
	/// Reads and writes the same sorted field as IsSorted and SetSorted.
	/// </summary>
	public bool IsShown(  )
	{
		return sorted;
	}

	public void SetShown( bool value )
	{
		sorted = value;
	}

	public int FirstColor(  )
	{
		// Reads the first CellKey in the render state, so at least one key must exist.
		return renderState.ItemAt( 0 ).FirstAngle(  );
	}

	public void SetFirstColor( int value )
	{
		// Accepts 0 through 360 inclusive; other values throw ArgumentException.
		if( value > 360 )
		{
			throw new System.ArgumentException( RecordTableEnumerator.GetString( "", 7 ) );
		}
		if( value < 0 )
		{
			throw new System.ArgumentException( RecordTableEnumerator.GetString( "", 7 ) );
		}

		renderState.ItemAt( 0 ).SetFirstAngle( value );
	}

	public int GetRowHeight(  )
	{
		// This is the gap width of the first CellKey, not the rowHeight field that RowHeight and
		// SetRowHeightValue use.
		return renderState.ItemAt( 0 ).GapWidth(  );
	}

	public  void SetRowHeight( int value )
	{
		// Accepts 0 through 500 inclusive.
		if( value > 500 )
		{
			throw new System.ArgumentException( RecordTableEnumerator.GetString( "", 10 ) );
		}
		if( value < 0 )
		{
			throw new System.ArgumentException( RecordTableEnumerator.GetString( "", 10 ) );
		}

		renderState.ItemAt( 0 ).SetGapWidth( value );
	}

	public int DefaultWidth(  )
	{
		return defaultWidth;
	}

	public void SetDefaultWidth( int value )
	{
		// Accepts 0 through 500 inclusive.
		if( value > 500 )
		{
			throw new System.ArgumentException( RecordTableEnumerator.GetString( "", 1 ) );
		}
		if( value < 0 )
		{
			throw new System.ArgumentException( RecordTableEnumerator.GetString( "", 1 ) );
		}

		defaultWidth = value;
	}

	public  void ResetState(  )
	{
		Refresh( true, false );
	}

	internal  void SetDirty( bool value )
	{
		dirty = value;
	}

	internal  void Refresh( bool a1, bool convert )
	{
	}

	internal  void Reset(  )
	{
	}

	/// <summary>
	/// Copies another renderer's settings into this one. The first call for a context builds its
	/// sheet map, and later calls with that context reuse the map. Optional parts are copied when
	/// the source has them and are otherwise set to null. Tags are the exception: they are left as
	/// they are when the source has none. scale, defaultWidth, compactMode, secondaryFont, palette
	/// and the view state are not copied.
	/// </summary>
	internal void CopyFrom( SheetRenderer2 source, CopyContext context )
	{
		if( context.SheetMap == null )
		{
			Hashtable sheetMap = new Hashtable(  );
			WorksheetRecord sourceSheet = source.Book(  );
			// Every registry id of the source sheet maps to the single id registered for this
			// sheet.
			int[] sourceIds = sourceSheet.GetRows(  ).Registry(  ).Find( sourceSheet.GetRows(  ).Id(  ), sourceSheet.GetItemCountValue(  ) );
			int targetId = WorkbookInfoValue(  ).Registry(  ).Register( WorkbookInfoValue(  ).Id(  ), Book(  ).GetItemCountValue(  ) );
			for( int i = 0; i < sourceIds.Length; i++ )
				sheetMap.Add( sourceIds[ i ], targetId );

			// Find returns -1 when no entry with both values 65535 exists yet, and only then is
			// one registered.
			int placeholder = WorkbookInfoValue(  ).Registry(  ).Find( WorkbookInfoValue(  ).Id(  ), 65535, 65535 );
			if( placeholder == -1 )
				WorkbookInfoValue(  ).Registry(  ).Register( (ushort)WorkbookInfoValue(  ).Id(  ), (ushort)65535, (ushort)65535 );

			context.SheetMap = sheetMap;
			context.NameMap = new Hashtable(  );

			// When the workbooks differ and the context spans workbooks, the other source sheets
			// are also mapped to same-named sheets in the target workbook; sheets with no match
			// are skipped.
			if( workbook != sourceSheet.GetRows(  ) && context.SpansWorkbooks(  ) )
			{
				for( int i = 0; i < sourceSheet.GetRows(  ).Count; i++ )
				{
					WorksheetRecord sheet = sourceSheet.GetRows(  ).SheetAt( i );
					if( sheet == sourceSheet )
						continue;

					WorksheetRecord target = workbook.FindSheet( sheet.GetSheetName(  ) );
					if( target == null )
						continue;

					sourceIds = sourceSheet.GetRows(  ).Registry(  ).Find( sourceSheet.GetRows(  ).Id(  ), sheet.GetItemCountValue(  ) );
					targetId = WorkbookInfoValue(  ).Registry(  ).Register( WorkbookInfoValue(  ).Id(  ), target.GetItemCountValue(  ) );
					for( int j = 0; j < sourceIds.Length; j++ )
						sheetMap[ sourceIds[ j ] ] = targetId;
				}
			}
		}

		autoFit = source.autoFit;
		revision = source.revision;
		leftBorder.CopyFrom( source.leftBorder, context );
		rightBorder.CopyFrom( source.rightBorder, context );
		bottomBorder.CopyFrom( source.bottomBorder, context );
		topBorder.CopyFrom( source.topBorder, context );
		index = source.index;

		if( source.DrawingContainer != null && source.DrawingContainer.Cache != null )
		{
			// The new container is given the source container's Cache value; a source without a
			// cache leaves DrawingContainer as it was.
			DrawingContainer = new DrawingContainer(  );
			DrawingContainer.Cache = source.DrawingContainer.Cache;
		}

		if( source.renderState != null )
		{
			// Keys are cloned into the existing render state, so renderState must already exist,
			// which every constructor ensures.
			renderState.Clear(  );
			foreach( CellKey key in source.renderState )
			{
				CellKey copy = new CellKey( renderState );
				copy.CopyFrom( key );
				renderState.Add( copy );
			}
		}

		if( source.diagonalBorder != null )
			DiagonalBorder(  ).CopyFrom( source.diagonalBorder, context );
		else
			diagonalBorder = null;

		rowCursor.CopyFrom( source.rowCursor );
		sorted = source.sorted;
		visible = source.visible;

		if( source.tags != null )
		{
			if( tags == null )
				tags = new CellFormat5( this );

			tags.CopyFrom( source.tags );
		}

		colorMode = source.colorMode;

		if( source.shapes != null )
		{
			shapes = new ColorReference( this );
			shapes.CopyFrom( source.shapes );
		}
		else
			shapes = null;

		if( source.header != null )
		{
			if( header == null )
				header = new CellData( this );

			header.CopyFrom( source.header, context );
		}
		else
			header = null;

		layout.CopyFrom( source.layout );
		cells.CopyFrom( source.cells, context );
		rowHeight = source.rowHeight;
		margin = source.margin;
		highlighted = source.highlighted;
		outlineVisible = source.outlineVisible;
		labelsVisible = source.labelsVisible;
		columnWidth = source.columnWidth;
		zoomLevel = source.zoomLevel;

		if( source.font != null )
		{
			font = new FontStyle2( this );
			font.CopyFrom( source.font );
		}
		else
			font = null;

		if( source.swatch != null )
		{
			swatch = new ColorSwatch( this );
			swatch.Assign( (AreaFill)source.swatch );
		}
		else
			swatch = null;

		flags = source.flags;

		// Cleared first so that an empty source range leaves no row range here; a non-empty one is
		// recreated through RowRangeValue and then copied.
		rowRange = null;
		if( source.rowRange != null && source.rowRange.Count != 0 )
			RowRangeValue(  ).CopyFrom( source.RowRangeValue(  ), context );

		chartMetrics = null;
		// Recreated and initialized through ChartMetricsValue before copying.
		if( source.chartMetrics != null )
			ChartMetricsValue(  ).CopyFrom( source.chartMetrics, context );

		caption = source.caption;
		hidden = source.hidden;
		offsetX = source.offsetX;
		offsetY = source.offsetY;
	}

	/// <summary>
	/// Created on demand only for 3D kinds; for other kinds this returns null unless a swatch
	/// already exists. EnsureSwatch creates one regardless of kind.
	/// </summary>
	public ColorSwatch Swatch(  )
	{
		if( ColorGroup.IsThreeD( colorMode ) && swatch == null )
			swatch = new ColorSwatch( this );

		return swatch;
	}

	internal ColorSwatch EnsureSwatch(  )
	{
		if( swatch == null )
			swatch = new ColorSwatch( this );

		return swatch;
	}

	internal ColorSwatch SwatchField(  )
	{
		return swatch;
	}

	/// <summary>
	/// Created on demand only for 3D kinds, otherwise it may return null; EnsureFont and
	/// GetOrCreateFont create one for any kind.
	/// </summary>
	public FontStyle2 Font(  )
	{
		if( ColorGroup.IsThreeD( colorMode ) && font == null )
			font = new FontStyle2( this );

		return font;
	}

	internal FontStyle2 ColorFont(  )
	{
		if( ColorGroup.IsThreeD( colorMode ) && font == null )
			font = new FontStyle2( this );

		return font;
	}

	internal FontStyle2 SecondaryFont(  )
	{
		if( ColorGroup.IsThreeD( colorMode ) && secondaryFont == null )
			secondaryFont = new FontStyle2( this );

		return secondaryFont;
	}

	internal FontStyle2 FontField(  )
	{
		return font;
	}

	internal FontStyle2 GetFontField(  )
	{
		return font;
	}

	internal FontStyle2 EnsureFont(  )
	{
		if( font == null )
			font = new FontStyle2( this );

		return font;
	}

	internal FontStyle2 SecondaryFontField(  )
	{
		return secondaryFont;
	}

	internal FontStyle2 EnsureSecondaryFont(  )
	{
		if( secondaryFont == null )
			secondaryFont = new FontStyle2( this );

		return secondaryFont;
	}

	internal FontStyle2 GetOrCreateFont(  )
	{
		if( font == null )
			font = new FontStyle2( this );

		return font;
	}

	/// <summary>
	/// Reading this for a non-3D kind also clears the stored value.
	/// </summary>
	public bool IsHighlighted(  )
	{
		if( !ColorGroup.IsThreeD( colorMode ) )
			highlighted = false;

		return highlighted;
	}

	public void SetHighlighted( bool value )
	{
		// Ignored for non-3D kinds.
		if( ColorGroup.IsThreeD( colorMode ) )
			highlighted = value;
	}

	public int RowHeight(  )
	{
		return rowHeight;
	}

	/// <summary>
	/// The 3D bar kinds accept 0 through 44 and every other kind 0 through 360; for example 50
	/// throws on Bar3D but is accepted on Pie3D.
	/// </summary>
	public void SetRowHeightValue( int value )
	{
		if( colorMode == RecordKind2.BarPercent3D || colorMode == RecordKind2.Bar3D || colorMode == RecordKind2.BarStacked3D )
		{
			if( value < 0 || value > 44 )
				throw new ArgumentException(  );
		}
		else if( value < 0 || value > 360 )
		{
			throw new ArgumentException(  );
		}

		rowHeight = value;
	}

	public int RowHeightValue(  )
	{
		return rowHeight;
	}

	public void ApplyRowHeight( int value )
	{
		SetRowHeightValue( value );
	}

	public int ColumnWidth(  )
	{
		return columnWidth;
	}

	/// <summary>
	/// The 3D bar kinds accept 0 through 44 and every other kind -90 through 90.
	/// </summary>
	public void SetColumnWidth( int value )
	{
		if( colorMode == RecordKind2.BarPercent3D || colorMode == RecordKind2.Bar3D || colorMode == RecordKind2.BarStacked3D )
		{
			if( value < 0 || value > 44 )
				throw new ArgumentException(  );
		}
		else if( value < -90 || value > 90 )
		{
			throw new ArgumentException(  );
		}

		columnWidth = value;
	}

	public bool IsOutlineVisible(  )
	{
		return outlineVisible;
	}

	public void SetOutlineVisible( bool value )
	{
		outlineVisible = value;
	}

	public bool AreLabelsVisible(  )
	{
		return labelsVisible;
	}

	public void SetLabelsVisible( bool value )
	{
		labelsVisible = value;
	}

	public short ZoomLevel(  )
	{
		return zoomLevel;
	}

	public void SetZoomLevel( short value )
	{
		// Accepts 5 through 500 inclusive.
		if( value < 5 || value > 500 )
			throw new FormulaException( ErrorCode3.General, RecordTableEnumerator.GetString( "", 18 ) );

		zoomLevel = value;
	}

	public short Scale(  )
	{
		return scale;
	}

	public void SetScale( short value )
	{
		// Accepts 0 through 100 inclusive.
		if( value < 0 || value > 100 )
			throw new FormulaException( ErrorCode3.General, RecordTableEnumerator.GetString( "", 13 ) );

		scale = value;
	}

	public bool IsColorful(  )
	{
		return ColorGroup.IsThreeD( colorMode );
	}

	public int Margin(  )
	{
		return margin;
	}

	public void SetMargin( int value )
	{
		// Accepts 20 through 2000 inclusive; ArgumentException carries no message.
		if( value < 20 || value > 2000 )
			throw new ArgumentException(  );

		margin = value;
	}

	internal void SetLicense( Spire.License.InternalLicense value )
	{
		license = value;
	}

	public Bitmap ToBitmap(  )
	{
		// Each export builds its own writer and disposes it before returning; this overload alone
		// hands the stored license to the writer.
		using( CellStyleWriter writer = new CellStyleWriter( null ) )
		{
			writer.SetLicense( license );
			return writer.ToBitmap( this );
		}
	}

	public void SaveToFile( string fileName )
	{
		using( CellStyleWriter writer = new CellStyleWriter( null ) )
		{
			writer.Save( fileName, this );
		}
	}

	public void SaveToFile( string fileName, ImageFormat format )
	{
		using( CellStyleWriter writer = new CellStyleWriter( null ) )
		{
			writer.Save( fileName, format, this );
		}
	}

	public void SaveToFile( string fileName, long quality )
	{
		using( CellStyleWriter writer = new CellStyleWriter( null ) )
		{
			writer.Save( fileName, quality, this );
		}
	}

	public void SaveToStream( Stream stream, long quality )
	{
		using( CellStyleWriter writer = new CellStyleWriter( null ) )
		{
			writer.Save( stream, quality, this );
		}
	}

	public void SaveToStream( Stream stream, ImageFormat format )
	{
		// When any effect intensity is non-zero the save is forced to the raster format; otherwise
		// the default settings are used.
		ConverterSetting setting = new ConverterSetting(  );
		if( HasEffects(  ) )
			setting.SaveFormat = TokenKind2.Raster;

		using( CellStyleWriter writer = new CellStyleWriter( setting ) )
		{
			writer.Save( stream, format, this );
		}
	}

	public Bitmap ToBitmap( ConverterSetting setting )
	{
		using( CellStyleWriter writer = new CellStyleWriter( setting ) )
		{
			return writer.ToBitmap( this );
		}
	}

	public void SaveToFile( string fileName, ConverterSetting setting )
	{
		using( CellStyleWriter writer = new CellStyleWriter( setting ) )
		{
			writer.Save( fileName, this );
		}
	}

	public void SaveToStream( Stream stream, ConverterSetting setting )
	{
		// The image format comes from the settings, and the writer gets an extra true argument
		// that the other stream overloads do not pass.
		ImageFormat format = setting.ImageFormat;
		using( CellStyleWriter writer = new CellStyleWriter( setting ) )
		{
			writer.Save( stream, format, this, true );
		}
	}

	internal DrawingGroup ToMetafile(  )
	{
		using( CellStyleWriter writer = new CellStyleWriter( null ) )
		{
			return writer.ToMetafile( this );
		}
	}

	internal ArrayList VisitedList(  )
	{
		if( visitedList == null )
			visitedList = new ArrayList(  );

		return visitedList;
	}

	internal void RegisterFonts( FontInfo2 font, ArrayList list )
	{
		// Indexed fonts go through the shared Item matching; all others go through the unique-font
		// search.
		if( font.IsIndexed(  ) )
			RegisterSharedFont( font, list );
		else
			RegisterUniqueFont( font, list );
	}

	/// <summary>
	/// Does nothing in strict mode. Otherwise it opens a font pass: uniqueFonts exists only for the
	/// duration of CollectFonts, while visitedList is kept and reused by later calls. Afterwards
	/// the row range, if any, is refreshed.
	/// </summary>
	internal void PrepareFonts( ArrayList list )
	{
		if( WorkbookInfoValue(  ).Options(  ).IsStrict(  ) )
			return;

		uniqueFonts = new ArrayList(  );
		if( visitedList == null )
			visitedList = new ArrayList(  );

		CollectFonts( list );
		uniqueFonts = null;

		if( rowRange != null )
			rowRange.Refresh(  );
	}

	/// <summary>
	/// Reuses the index of a visited Item that matches; otherwise it appends the font and uses the
	/// new list count as its index, which is one-based. For example, with three fonts in the list
	/// the new font gets index 4, and its Item is recorded in visitedList with that index. A font
	/// without an Item is skipped.
	/// </summary>
	internal void RegisterSharedFont( FontInfo2 font, ArrayList list )
	{
		Item item = (Item)font.Item(  );
		if( item == null )
			return;

		foreach( Item visited in visitedList )
		{
			if( visited.Matches( item, font ) )
			{
				font.SetIndex( visited.Index );
				item.Index = font.Index(  );
				return;
			}
		}

		list.Add( font );
		font.SetIndex( list.Count );
		Item added = (Item)font.Item(  );
		visitedList.Add( added );
		added.Index = font.Index(  );
	}

	/// <summary>
	/// Scans from start for a matching font, skipping a candidate that shares the same Item when
	/// both are indexed. A match copies the candidate's index and returns its position with added
	/// false. With no match the font is appended and added is set true; for a list of 5, the return
	/// value is 5 and the new index is 6.
	/// </summary>
	internal int FindOrAddFont( FontInfo2 font, ArrayList list, int start, ref bool added )
	{
		added = false;
		int position = start;
		for( ; position < list.Count; position++ )
		{
			FontInfo2 candidate = (FontInfo2)list[ position ];
			if( font.IsIndexed(  ) && candidate.IsIndexed(  ) && font.Item(  ) == candidate.Item(  ) )
				continue;

			if( font.Matches( candidate ) )
			{
				font.SetIndex( candidate.Index(  ) );
				return position;
			}
		}

		list.Add( font );
		font.SetIndex( list.Count );
		added = true;
		return position;
	}

	/// <summary>
	/// A font already settled in this pass reuses that font's index. Otherwise matches are searched
	/// in the list. A match whose index belongs to a visited shared Item is passed over and the
	/// search resumes after it. The loop ends at the first free match or when the font is appended.
	/// </summary>
	internal void RegisterUniqueFont( FontInfo2 font, ArrayList list )
	{
		foreach( FontInfo2 known in uniqueFonts )
		{
			if( known.Matches( font ) )
			{
				font.SetIndex( known.Index(  ) );
				return;
			}
		}

		int position = -1;
		bool added = false;
		while( true )
		{
			position = FindOrAddFont( font, list, position + 1, ref added );
			if( added )
			{
				uniqueFonts.Add( font );
				return;
			}

			bool used = false;
			foreach( Item item in visitedList )
			{
				if( item.Index == font.Index(  ) )
				{
					used = true;
					break;
				}
			}

			if( !used )
			{
				uniqueFonts.Add( font );
				return;
			}
		}
	}

	/// <summary>
	/// Returns null when no pass has created visitedList or when no Item has that index.
	/// </summary>
	internal Item FindItem( int value )
	{
		if( visitedList == null )
			return null;

		foreach( Item item in visitedList )
		{
			if( item.Index == value )
				return item;
		}

		return null;
	}

	internal void RegisterCursorFonts( ArrayList list )
	{
		// Skipped when the font mode is Preserve and the cursor has no resolved surface, or when
		// it has no surface but already holds both a resource index and an anchor.
		if( workbook.Options(  ).FontMode(  ) == BreakKind.Preserve && rowCursor.ResolveSurface(  ) == null )
			return;

		if( rowCursor.ResolveSurface(  ) == null && rowCursor.GetResourceIndex(  ) != -1 && rowCursor.Anchor(  ) != -1 )
			return;

		// For a visible cursor, the surface font and a copy of its Item with Order 0 are both
		// registered as shared. Their Items are then moved to the front of visitedList, so later
		// matching checks them first.
		if( rowCursor.IsVisible(  ) )
		{
			FontInfo2 a = rowCursor.BuildSurface(  );
			RegisterSharedFont( a, list );
			VisitedList(  ).Remove( a.Item(  ) );
			VisitedList(  ).Insert( 0, a.Item(  ) );

			Item b = new Item( this, 0, false );
			b.CopyFrom( (Item)a.Item(  ) );
			b.Order = 0;

			FontInfo2 c = new FontInfo2( WorkbookInfoValue(  ), (object)b, true );
			c.Add( a );
			c.Add( (object)b );
			RegisterSharedFont( c, list );
			VisitedList(  ).Remove( c.Item(  ) );
			VisitedList(  ).Insert( 0, c.Item(  ) );

			rowCursor.SetResourceIndex( rowCursor.BuildSurface(  ).Index(  ) );
		}
		else
		{
			RegisterFonts( rowCursor.BuildSurface(  ), list );
			rowCursor.SetResourceIndex( rowCursor.BuildSurface(  ).Index(  ) );
		}

		// The anchor is reset after each registration, so the second skip test above cannot repeat
		// from it.
		rowCursor.SetAnchor( -1 );
	}

	/// <summary>
	/// Registers fonts in a fixed order: cursor, shapes, header, tags and their range labels, the
	/// four borders, the shared value-axis fonts, the diagonal border, then each cell with its grid
	/// and frames. New fonts get the list count as their index, so changing this order changes the
	/// indexes assigned.
	/// </summary>
	internal void CollectFonts( ArrayList list )
	{
		RegisterCursorFonts( list );

		// Shapes count only when the sorted flag is set, and range labels only when visible is
		// set.
		if( sorted && shapes != null && shapes.Source(  ) != null )
			RegisterFonts( shapes.Source(  ), list );

		RegisterFonts( header, list );

		if( tags != null )
		{
			RegisterFonts( (ElementState)tags, list );
			if( visible && tags.Source(  ) != null )
			{
				PageRange ranges = tags.Ranges(  );
				for( int i = 0; i < ranges.Count; i++ )
				{
					CellInfo info = ranges.ItemAt( i );
					if( info != null && info.Label(  ) != null )
						RegisterFonts( info.Label(  ), list );
				}
			}
		}

		RegisterFonts( leftBorder, list );
		RegisterFonts( rightBorder, list );
		RegisterFonts( topBorder, list );
		RegisterFonts( BottomBorder(  ), list );
		RegisterSharedFonts( rightBorder, TopBorder(  ), list );

		if( DiagonalBorderField(  ) != null )
			RegisterFonts( DiagonalBorderField(  ), list );

		for( int i = 0; i < cells.Count; i++ )
		{
			CellValue2 cell = cells.Get( i );
			RegisterFonts( (ElementState)cell.Node(  ), list );

			if( cell.ChartData(  ) != null )
			{
				GridSpec grid = cell.Grid(  );
				for( int j = 0; j < grid.ItemCount(  ); j++ )
					RegisterFonts( (ElementState)grid.ItemAt( j ).Node(  ), list );
			}

			if( cell.FrameSource(  ) != null && cell.Frames(  ).Count != 0 )
			{
				for( int j = 0; j < cell.Frames(  ).Count; j++ )
				{
					FrameInfo frame = cell.Frames(  ).ItemAt( j );
					RegisterFonts( (ElementState)frame.Node(  ), list );
				}
			}
		}
	}

	/// <summary>
	/// A null element is ignored. A resolved surface is registered and its index stored back. When
	/// runs exist, the base surface is also registered if it is unresolved and has no resource
	/// index yet, and then each run's font is registered.
	/// </summary>
	internal void RegisterFonts( CellData data, ArrayList list )
	{
		if( data == null )
			return;

		if( data.ResolveSurface(  ) != null )
		{
			RegisterFonts( data.BuildSurface(  ), list );
			data.SetResourceIndex( data.BuildSurface(  ).Index(  ) );
		}

		if( data.Runs(  ) == null )
			return;

		if( data.ResolveSurface(  ) == null && data.GetResourceIndex(  ) == -1 )
			RegisterFonts( data.BuildSurface(  ), list );

		foreach( RichTextRun run in data.Runs(  ) )
		{
			if( run.Font(  ) != null )
				RegisterFonts( run.Font(  ), list );
		}
	}

	internal void RegisterFonts( ElementState state, ArrayList list )
	{
		// Skipped when the element is null or its surface does not resolve.
		if( state == null || state.ResolveSurface(  ) == null )
			return;

		RegisterFonts( state.BuildSurface(  ), list );
		state.SetResourceIndex( state.BuildSurface(  ).Index(  ) );
	}

	/// <summary>
	/// Registers the child font, the data binding surface and the drawing of a border, each only
	/// when present and resolved.
	/// </summary>
	internal void RegisterFonts( ShapeProperties border, ArrayList list )
	{
		if( border == null )
			return;

		if( border.PeekChildren(  ) != null && border.Children.ResolvedFont(  ) != null )
		{
			RegisterFonts( border.Children.Font(  ), list );
			border.Children.SetFontIndex( border.Children.Font(  ).Index(  ) );
		}

		if( border.PeekDataBinding(  ) != null && border.PeekDataBinding(  ).ResolveSurface(  ) != null )
		{
			RegisterFonts( border.DataBinding.BuildSurface(  ), list );
			border.DataBinding.SetResourceIndex( border.DataBinding.BuildSurface(  ).Index(  ) );
		}

		RegisterFonts( border.PeekDrawing(  ), list );
	}

	/// <summary>
	/// Each border qualifies only when it is Value kind, has a target and is visible. Its binding
	/// surface is registered, and its index is written into the binding and, when the binding is
	/// visible, into the surface's Item.
	/// </summary>
	internal void RegisterSharedFonts( ShapeProperties first, ShapeProperties second, ArrayList list )
	{
		bool shared = first.Kind == ShapeKind.Value && first.Target != TargetKind.None && first.IsVisible;
		FontInfo2 surface = null;
		if( shared )
		{
			surface = first.DataBinding.BuildSurface(  );
			RegisterFonts( surface, list );
			if( first.DataBinding.IsVisible(  ) )
				( (Item)surface.Item(  ) ).Index = surface.Index(  );

			first.DataBinding.SetResourceIndex( surface.Index(  ) );
		}

		shared = second.Kind == ShapeKind.Value && second.Target != TargetKind.None && second.IsVisible;
		if( shared )
		{
			surface = second.DataBinding.BuildSurface(  );
			RegisterFonts( surface, list );
			if( second.DataBinding.IsVisible(  ) )
				( (Item)surface.Item(  ) ).Index = surface.Index(  );

			second.DataBinding.SetResourceIndex( surface.Index(  ) );
		}
	}

	/// <summary>
	/// Resolves references through the workbook for the child readers of the five borders and for
	/// the cell and chart-record nodes that carry formulas. References already resolved are left as
	/// they are.
	/// </summary>
	internal void ApplyFormats(  )
	{
		CellValueReader reader = leftBorder.PeekChildren(  );
		if( reader != null && reader.Reference(  ) != null && !reader.IsResolved(  ) )
			reader.SetReference( workbook.ResolveReference( reader.Reference(  ) ) );

		reader = rightBorder.PeekChildren(  );
		if( reader != null && reader.Reference(  ) != null && !reader.IsResolved(  ) )
			reader.SetReference( workbook.ResolveReference( reader.Reference(  ) ) );

		reader = TopBorder(  ).PeekChildren(  );
		if( reader != null && reader.Reference(  ) != null && !reader.IsResolved(  ) )
			reader.SetReference( workbook.ResolveReference( reader.Reference(  ) ) );

		if( DiagonalBorderField(  ) != null )
		{
			reader = DiagonalBorderField(  ).PeekChildren(  );
			if( reader != null && reader.Reference(  ) != null && !reader.IsResolved(  ) )
				reader.SetReference( workbook.ResolveReference( reader.Reference(  ) ) );
		}

		reader = BottomBorder(  ).PeekChildren(  );
		if( reader != null && reader.Reference(  ) != null && !reader.IsResolved(  ) )
			reader.SetReference( workbook.ResolveReference( reader.Reference(  ) ) );

		foreach( CellValue2 cell in cells )
		{
			ChartNode node = null;
			if( cell.ChartData(  ) != null )
			{
				ArrayList records = cell.ChartData(  ).Records;
				foreach( CellRecord3 record in records )
				{
					if( record.Node(  ) != null && record.Node(  ).HasFormula(  ) )
					{
						node = record.Node(  );
						if( !node.IsResolved(  ) && node.Reference(  ) != null )
							node.SetReference( workbook.ResolveReference( node.Reference(  ) ) );
					}
				}
			}

			node = cell.Node(  );
			if( node != null && node.HasFormula(  ) && !node.IsResolved(  ) && node.Reference(  ) != null )
				node.SetReference( workbook.ResolveReference( node.Reference(  ) ) );
		}
	}

	public Alignment TextAlignment(  )
	{
		return ViewState(  ).Alignment(  );
	}

	public void SetTextAlignment( Alignment value )
	{
		ViewState(  ).SetAlignment( value );
	}

	public CapabilitySource ChartMetricsValue(  )
	{
		if( chartMetrics == null )
		{
			chartMetrics = new CapabilitySource( worksheet );
			chartMetrics.Initialize(  );
		}

		return chartMetrics;
	}

	internal double OffsetX(  )
	{
		return offsetX;
	}

	internal  void SetOffsetX( double value )
	{
		offsetX = value;
	}

	internal double OffsetY(  )
	{
		return offsetY;
	}

	internal  void SetOffsetY( double value )
	{
		offsetY = value;
	}

	/// <summary>
	/// Compresses stored byte data in the row range, the header, the left and right border
	/// drawings, cell raw data and chart-record nodes, and converts each cell's category, value and
	/// name cells and format targets. Those cell objects must be FallbackObjectWriter instances, or
	/// the casts throw InvalidCastException.
	/// </summary>
	internal void ApplyRowFormats(  )
	{
		if( RowRangeField(  ) != null && RowRangeField(  ).Count > 0 )
			RowRangeValue(  ).CompressAll(  );

		CellData data = HeaderField(  );
		if( data != null && data.Data != null )
			data.Data = Compressor.Compress( data.Data, -1, 0, 0, false );

		data = leftBorder.PeekDrawing(  );
		if( data != null && data.Data != null )
			data.Data = Compressor.Compress( data.Data, -1, 0, 0, false );

		data = rightBorder.PeekDrawing(  );
		if( data != null && data.Data != null )
			data.Data = Compressor.Compress( data.Data, -1, 0, 0, false );

		for( int i = 0; i < cells.Count; i++ )
		{
			CellValue2 p = cells.Get( i );
			object raw = p.RawData(  );

			// Only raw data that is a byte array is compressed; other raw values stay as they are.
			if( raw is byte[] )
				p.Apply( (object)Compressor.Compress( (byte[])raw, -1, 0, 0, false ) );

			if( p.CategoryCell(  ) != null )
				p.Apply( (Cell2)( (FallbackObjectWriter)(object)p.CategoryCell(  ) ).Convert(  ) );

			if( p.ValueCell(  ) != null )
				p.ApplyValue( (Cell2)( (FallbackObjectWriter)(object)p.ValueCell(  ) ).Convert(  ) );

			if( p.NameCell(  ) != null )
				p.ApplyName( (Cell2)( (FallbackObjectWriter)(object)p.NameCell(  ) ).Convert(  ) );

			CellFormatRecord format = p.PrimaryFormat(  );
			if( format != null )
			{
				if( format.Target(  ) != null )
					format.SetTarget( (Cell2)( (FallbackObjectWriter)(object)format.Target(  ) ).Convert(  ) );

				if( format.Source(  ) != null )
					format.SetSource( (Cell2)( (FallbackObjectWriter)(object)format.Source(  ) ).Convert(  ) );
			}

			format = p.SecondaryFormat(  );
			if( format != null )
			{
				if( format.Target(  ) != null )
					format.SetTarget( (Cell2)( (FallbackObjectWriter)(object)format.Target(  ) ).Convert(  ) );

				if( format.Source(  ) != null )
					format.SetSource( (Cell2)( (FallbackObjectWriter)(object)format.Source(  ) ).Convert(  ) );
			}

			if( p.ChartData(  ) != null )
			{
				ArrayList records = p.ChartData(  ).Records;
				for( int n = 0; n < records.Count; n++ )
				{
					CellRecord3 record = (CellRecord3)records[ n ];
					ChartNode node = record.Node(  );
					if( node != null && node.Data != null )
						node.Data = Compressor.Compress( node.Data, -1, 0, 0, false );
				}
			}
		}
	}

	/// <summary>
	/// Mirrors ApplyRowFormats with SegmentCodec encoding and NativeObjectWriter conversion, over
	/// the same set of parts.
	/// </summary>
	internal void ApplyColumnFormats(  )
	{
		if( RowRangeField(  ) != null && RowRangeField(  ).Count > 0 )
			RowRangeValue(  ).EncodeAll(  );

		CellData data = HeaderField(  );
		if( data != null && data.Data != null )
			data.Data = SegmentCodec.EncodeBlock( data.Data, -1 );

		data = leftBorder.PeekDrawing(  );
		if( data != null && data.Data != null )
			data.Data = SegmentCodec.EncodeBlock( data.Data, -1 );

		data = rightBorder.PeekDrawing(  );
		if( data != null && data.Data != null )
			data.Data = SegmentCodec.EncodeBlock( data.Data, -1 );

		for( int i = 0; i < cells.Count; i++ )
		{
			CellValue2 p = cells.Get( i );
			object raw = p.RawData(  );

			if( raw is byte[] )
				p.Apply( (object)SegmentCodec.EncodeBlock( (byte[])raw, -1 ) );

			if( p.CategoryCell(  ) != null )
				p.Apply( (Cell2)( (NativeObjectWriter)(object)p.CategoryCell(  ) ).Convert(  ) );

			if( p.ValueCell(  ) != null )
				p.ApplyValue( (Cell2)( (NativeObjectWriter)(object)p.ValueCell(  ) ).Convert(  ) );

			if( p.NameCell(  ) != null )
				p.ApplyName( (Cell2)( (NativeObjectWriter)(object)p.NameCell(  ) ).Convert(  ) );

			CellFormatRecord format = p.PrimaryFormat(  );
			if( format != null )
			{
				if( format.Target(  ) != null )
					format.SetTarget( (Cell2)( (NativeObjectWriter)(object)format.Target(  ) ).Convert(  ) );

				if( format.Source(  ) != null )
					format.SetSource( (Cell2)( (NativeObjectWriter)(object)format.Source(  ) ).Convert(  ) );
			}

			format = p.SecondaryFormat(  );
			if( format != null )
			{
				if( format.Target(  ) != null )
					format.SetTarget( (Cell2)( (NativeObjectWriter)(object)format.Target(  ) ).Convert(  ) );

				if( format.Source(  ) != null )
					format.SetSource( (Cell2)( (NativeObjectWriter)(object)format.Source(  ) ).Convert(  ) );
			}

			if( p.ChartData(  ) != null )
			{
				ArrayList records = p.ChartData(  ).Records;
				for( int n = 0; n < records.Count; n++ )
				{
					CellRecord3 record = (CellRecord3)records[ n ];
					ChartNode node = record.Node(  );
					if( node != null && node.Data != null )
						node.Data = SegmentCodec.EncodeBlock( node.Data, -1 );
				}
			}
		}
	}

	/// <summary>
	/// Writes the metrics as a fixed byte sequence; the order written here is the output layout, so
	/// reordering changes the output. Without metrics only a fixed default sequence is written.
	/// Otherwise the properties are written when present, then the key and value tables, then two
	/// flag entries of two header bytes and one value byte. After those come up to four doubles, a
	/// title block when a title exists, and always a final extra block.
	/// </summary>
	internal void WriteSettings( BinaryRecordWriter buffer )
	{
		if( chartMetrics == null )
		{
			buffer.Write( 0x0014 );
			buffer.Write( 0x0015 );
			buffer.Write( 0x20083 );
			buffer.WriteByte( 0x0 );
			buffer.Write( 0x20084 );
			buffer.WriteByte( 0x0 );
			return;
		}

		if( chartMetrics.Properties(  ) != null && chartMetrics.Properties(  ).Count > 0 )
		{
			PropertyList vgx = new PropertyList(  );
			vgx.Load( chartMetrics.Properties(  ) );
			vgx.WriteTo( buffer );
		}

		StringTableRecord tmp = new StringTableRecord( true );
		tmp.WriteStringTable( chartMetrics.Keys );
		tmp.WriteTo( buffer );

		StringTableRecord tmp1 = new StringTableRecord( false );
		tmp1.WriteStringTable( chartMetrics.Values );
		tmp1.WriteTo( buffer );

		buffer.WriteByte( 0x83 );
		buffer.WriteByte( 0x2 );

		if( chartMetrics.IsAuto(  ) == true )
			buffer.WriteByte( 0x1 );
		else
			buffer.WriteByte( 0x0 );

		buffer.WriteByte( 0x84 );
		buffer.WriteByte( 0x2 );

		if( chartMetrics.IsLocked(  ) == true )
			buffer.WriteByte( 0x1 );
		else
			buffer.WriteByte( 0x0 );

		// Each double is written only when its getter is zero or more, so a negative value leaves
		// that entry out.
		if( chartMetrics.Minimum(  ) >= 0.0 )
		{
			buffer.WriteByte( 0x26 );
			buffer.WriteByte( 0x8 );
			buffer.Write( chartMetrics.MinimumValue(  ) );
		}

		if( chartMetrics.Maximum(  ) >= 0.0 )
		{
			buffer.WriteByte( 0x27 );
			buffer.WriteByte( 0x8 );
			buffer.Write( chartMetrics.MaximumValue(  ) );
		}

		if( chartMetrics.Major(  ) >= 0.0 )
		{
			buffer.WriteByte( 0x28 );
			buffer.WriteByte( 0x8 );
			buffer.Write( chartMetrics.MajorValue(  ) );
		}

		if( chartMetrics.Minor(  ) >= 0.0 )
		{
			buffer.WriteByte( 0x29 );
			buffer.WriteByte( 0x8 );
			buffer.Write( chartMetrics.MinorValue(  ) );
		}

		if( chartMetrics.Title(  ) != null )
		{
			StringBlock tmp11 = new StringBlock(  );
			tmp11.Set( chartMetrics.Title(  ) );
			tmp11.WriteTo( buffer );
		}

		ExtraBlock tmp2 = new ExtraBlock(  );
		tmp2.Set( chartMetrics.Extra(  ) );
		tmp2.WriteTo( buffer );
	}

	internal BofType HyperlinkHandlerValue(  )
	{
		return hyperlinkHandler;
	}

	internal  void SetHyperlinkHandler( BofType value )
	{
		hyperlinkHandler = value;
	}

	internal ColorPalette PaletteValue(  )
	{
		return palette;
	}

	internal  void SetPalette( ColorPalette value )
	{
		palette = value;
	}

	/// <summary>
	/// Reports whether any layout, cell, font, swatch, tags or header link has a non-zero
	/// intensity. Tags() and Header() create those objects when absent, and ColorFont() and
	/// Swatch() do so for 3D kinds, so calling this can add objects to the renderer.
	/// </summary>
	private bool HasEffects(  )
	{
		if( Layout(  ) != null && Layout(  ).EnsureLink(  ) != null && Layout(  ).EnsureLink(  ).Intensity(  ) != 0.0 )
			return true;

		for( int i = 0; i < Cells(  ).Count; i++ )
		{
			CellValue2 scj = Cells(  ).Get( i );

			if( scj.Effects(  ) != null && scj.Effects(  ).Intensity(  ) != 0.0 )
				return true;
		}

		if( ColorFont(  ) != null && ColorFont(  ).Intensity(  ) != 0.0 )
			return true;

		if( Swatch(  ) != null && Swatch(  ).Intensity(  ) != 0.0 )
			return true;

		if( Tags(  ) != null && Tags(  ).EnsureLink(  ) != null && Tags(  ).EnsureLink(  ).Intensity(  ) != 0.0 )
			return true;

		if( Header(  ) != null && Header(  ).EnsureLink(  ) != null && Header(  ).EnsureLink(  ).Intensity(  ) != 0.0 )
			return true;

		return false;
	}
}
