/*
 * Holds the state for one rendered sheet element of a given FormatCode kind (column, stock, pie,
 * surface and others) and drives its setup, copying, export and record output. The constructors
 * build the fixed parts: page setup, the cell/series collection, the selection, the page layout
 * and four border nodes. Optional parts are created lazily, and Peek methods return them without
 * creating them. Changing ShapeKind reruns InitializeDefaults, which rebuilds drawingObjects, and
 * then reattaches every series to the new groups. FlushPending walks all parts in a fixed order
 * and numbers their canvases into a shared list; the pendingSheets and pendingNodes lists collapse
 * duplicates onto one number.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRenderer
{
	#region fields

	/// <summary>
	/// Only its ovz value is read here; CurrentIndex clears it, and CopyFrom shares it.
	/// </summary>
	internal CellDataStore									sheetData;
	internal ArrayList										shapeList;
	private Hashtable										nameTable;
	private PageSetupSettings								pageSetup;
	/// <summary>
	/// Created by the PendingItems getter, so PeekPendingItems returns null until that getter runs.
	/// </summary>
	private ArrayList										pendingItems;
	private bool											isSaved;
	private InternalLicense									license;
	private string											pageName;
	private DataFormatInfo									dataFormat;
	private bool											isWritable;
	private Workbook2										formulaContext;
	private Workbook4										workbook;
	private CellFormatSet									cellFormat;
	private RenderOptions2									renderOptions;
	/// <summary>
	/// Replaced by each call to InitializeDefaults, so any reference to an earlier group no longer
	/// points into this collection.
	/// </summary>
	internal ColumnCollection								drawingObjects;
	private CellCollection									cellCollection;
	private BoundsSource									tableStyle;
	private PageLayoutSettings								pageLayout;
	private ReportNode										selection;
	private ElementNode										leftBorder;
	private ElementNode										topBorder;
	private ElementNode										rightBorder;
	private ElementNode										bottomBorder;
	private ElementNode										diagonalBorder;
	private AutoFilterInfo									autoFilter;
	private ConditionalFormatCollection						conditionalFormats;
	private bool											isAutoFit;
	private bool											isLocked;
	private RichTextInfo									richText;
	private HeaderFooterSettings							headerFooter;
	private HeaderFooterSettings							printOptions;
	private bool											isPrintGridlines;
	/// <summary>
	/// Node keys already numbered into the flush list. It survives across flushes, so keys
	/// collected once are matched again later.
	/// </summary>
	private ArrayList										pendingSheets;
	/// <summary>
	/// Canvases handled by ProcessChildren in the current flush only; FlushPending sets it to a new
	/// list before WriteRows and to null afterwards.
	/// </summary>
	private ArrayList										pendingNodes;
	private CellFormat2										dataTable;
	internal int											sheetIndex;
	private PageLayout										recordWriter;
	private ExportContext									exportContext;
	/// <summary>
	/// -1 means unset; both index setters accept only 1 to 48.
	/// </summary>
	private int												styleIndex = -1;
	/// <summary>
	/// Bit value 2 is IsAutoUpdate and bit value 4 hides the element, so the default 2 starts with
	/// auto-update on and the element visible.
	/// </summary>
	private byte											flags = 2;
	private FormatCode										shapeKind = FormatCode.ColumnClustered;
	private bool											showGridlines = true;
	private bool											showHeaders = true;
	private int												defaultWidth = 150;
	/// <summary>
	/// Rotation and elevation defaults; InitializeDefaults overrides them for the pie and contour
	/// kinds.
	/// </summary>
	private int												rotation = 20;
	private int												elevation = 15;
	private bool											isAutoScale = true;
	private bool											isBorderVisible = true;
	private short											zoom = 100;
	private short											transparency = 30;
	private int												scale = 100;
	private double											horizontalScale = 1d;
	private double											verticalScale = 1d;

	#endregion

	#region constructor

	/// <summary>
	/// Only this constructor sets a kind and calls InitializeDefaults, which creates drawingObjects
	/// and its first series groups. For this reason it never assigns drawingObjects directly. The
	/// right and bottom borders are marked Secondary here and the top border's tom() part is
	/// switched on.
	/// </summary>
	internal SheetRenderer(Workbook4 book, FormatCode kind)
	{
		formulaContext = book.lfl();
		workbook = book;
		// Writing is allowed only while the workbook context's srs().aeoa() is false; FlushPending
		// checks the same flag.
		isWritable = !book.lfl().srs().aeoa();
		pageSetup = new PageSetupSettings(book.lht(), this);
		cellCollection = new CellCollection(this);
		selection = new ReportNode(this);
		pageLayout = new PageLayoutSettings(this);
		pageLayout.aaes();
		leftBorder = new ElementNode(BorderEdge.Category, true, this);
		topBorder = new ElementNode(BorderEdge.Value, true, this);
		topBorder.tom().apyz(true);
		rightBorder = new ElementNode(BorderEdge.Value, false, this);
		bottomBorder = new ElementNode(BorderEdge.Category, false, this);
		rightBorder.tmy(CellDataType2.Secondary);
		bottomBorder.tmy(CellDataType2.Secondary);
		shapeKind = kind;
		InitializeDefaults();
	}

	/// <summary>
	/// Keeps the default ColumnClustered kind without running InitializeDefaults, so drawingObjects
	/// starts empty and no series group is added.
	/// </summary>
	internal SheetRenderer(Workbook4 book)
	{
		formulaContext = book.lfl();
		workbook = book;
		isWritable = !book.lfl().srs().aeoa();
		pageSetup = new PageSetupSettings(book.lht(), this);
		cellCollection = new CellCollection(this);
		selection = new ReportNode(this);
		pageLayout = new PageLayoutSettings(this);
		leftBorder = new ElementNode(BorderEdge.Category, true, this);
		topBorder = new ElementNode(BorderEdge.Value, true, this);
		rightBorder = new ElementNode(BorderEdge.Value, false, this);
		bottomBorder = new ElementNode(BorderEdge.Category, false, this);
		drawingObjects = new ColumnCollection(this);
	}

	/// <summary>
	/// Same as the previous constructor, except that the page setup is built from the given format
	/// instead of book.lht().
	/// </summary>
	internal SheetRenderer(Workbook4 book, CellFormatSet format)
	{
		formulaContext = book.lfl();
		workbook = book;
		isWritable = !book.lfl().srs().aeoa();
		pageSetup = new PageSetupSettings(format, this);
		cellCollection = new CellCollection(this);
		selection = new ReportNode(this);
		pageLayout = new PageLayoutSettings(this);
		leftBorder = new ElementNode(BorderEdge.Category, true, this);
		topBorder = new ElementNode(BorderEdge.Value, true, this);
		rightBorder = new ElementNode(BorderEdge.Value, false, this);
		bottomBorder = new ElementNode(BorderEdge.Category, false, this);
		drawingObjects = new ColumnCollection(this);
	}

	#endregion

	#region properties

	internal int Index
	{
		get { return styleIndex; }
		set
		{
			// Values outside 1 to 48 are ignored silently instead of throwing, so a caller cannot
			// reset the index to -1 through this setter.
			if (value < 1 || value > 48) return;
			styleIndex = value;
		}
	}

	internal int GetIndex()
	{
		return styleIndex;
	}

	public int CurrentIndex
	{
		get { return styleIndex; }
		set
		{
			if (value < 1 || value > 48) return;
			styleIndex = value;
			// Clears the cached ovz value so it no longer reflects the old index; Index does not
			// do this.
			if (sheetData != null)
				sheetData.ovz = null;
		}
	}

	internal Hashtable NameTable
	{
		get
		{
			if (nameTable == null)
				nameTable = new Hashtable();
			return nameTable;
		}
	}

	public PageSetupSettings PageSetup
	{
		get { return pageSetup; }
	}

	internal ArrayList PendingItems
	{
		get
		{
			if (pendingItems == null)
				pendingItems = new ArrayList();
			return pendingItems;
		}
	}

	internal ArrayList PeekPendingItems()
	{
		return pendingItems;
	}

	public bool IsSaved
	{
		get { return isSaved; }
		set { isSaved = value; }
	}

	public string PageName
	{
		get { return pageName; }
		set { pageName = value; }
	}

	/// <summary>
	/// True only for a non-null, non-empty name. ApplyCellFormats uses it to pick ParseReference
	/// over rebuilding values.
	/// </summary>
	internal bool HasPageName()
	{
		if (pageName != null)
			return pageName != "";
		return false;
	}

	internal void AssignPageName(string value)
	{
		pageName = value;
	}

	internal byte Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public DataFormatInfo DataFormat
	{
		get { return dataFormat; }
		set { dataFormat = value; }
	}

	public bool IsAutoUpdate
	{
		get { return (flags & 2) != 0; }
		set
		{
			// 253 is every bit except 2 within a byte, so clearing leaves the hidden bit (4) as it
			// was.
			if (value)
				flags |= 2;
			else
				flags &= 253;
		}
	}

	public string GetSourceName()
	{
		return PageSetup.fqs();
	}

	public string SourceName
	{
		set { PageSetup.fqt(value); }
	}

	public bool IsVisible
	{
		// The bit value 4 marks the element hidden; the default flags of 2 leave it clear, so a
		// new instance reads as visible.
		get { return (Flags & 4) == 0; }
	}

	public void SetVisible(bool value)
	{
		// 251 clears only bit value 4; the bit is then set again only when hiding, so other flags
		// keep their values.
		Flags = (byte)(Flags & 251);
		if (!value)
			Flags = (byte)(Flags | 4);
	}

	internal bool IsWritable
	{
		get { return isWritable; }
		set { isWritable = value; }
	}

	internal Workbook2 FormulaContext
	{
		get { return formulaContext; }
	}

	internal Workbook4 GetWorkbook()
	{
		return workbook;
	}

	internal FlagChecker Settings
	{
		get { return workbook.lgu(); }
	}

	public CellFormatSet CellFormat
	{
		get
		{
			// Built against the workbook context and this renderer with index -1.
			if (cellFormat == null)
				cellFormat = new CellFormatSet(formulaContext, workbook, formulaContext.suc(), this, -1);
			return cellFormat;
		}
		internal set { cellFormat = value; }
	}

	internal CellFormatSet PeekCellFormat()
	{
		return cellFormat;
	}

	public RenderOptions2 RenderOptions
	{
		get { return renderOptions; }
		set { renderOptions = value; }
	}

	public FormatCode ShapeKind
	{
		get { return shapeKind; }
		set
		{
			// Setting the same kind again returns here, so no defaults are reset and no series are
			// reassigned.
			if (shapeKind == value) return;
			shapeKind = value;
			if (autoFilter != null && autoFilter.aagb() != null)
				autoFilter.aagd();
			// InitializeDefaults replaces drawingObjects, so every series below must be pointed at
			// the new groups with mbv(0) or mbv(1).
			InitializeDefaults();
			switch (shapeKind)
			{
				case FormatCode.StockHighLowClose:
					// Each stock kind needs an exact series count: 3 for high-low-close, 4 for
					// open-high-low-close, 4 for volume-high-low-close and 5 for
					// volume-open-high-low-close. On a wrong count it throws after the kind and
					// defaults have already been replaced.
					if (cellCollection.Count != 3)
						throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.b("", 6));
					for (int i = 0; i < 3; i++)
					{
						cellCollection.ajoy(i).atbd().apyz(false);
						cellCollection.ajoy(i).atay(drawingObjects.mbv(0));
					}
					// The third series (index 2) also gets a solid black style from the two
					// Color.Black calls.
					cellCollection.ajoy(2).atay(CellKind.Solid);
					cellCollection.ajoy(2).atay(Color.Black);
					cellCollection.ajoy(2).atbu(Color.Black);
					return;
				case FormatCode.StockOpenHighLowClose:
					if (cellCollection.Count != 4)
						throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.b("", 6));
					for (int i = 0; i < 4; i++)
					{
						cellCollection.ajoy(i).atbd().apyz(false);
						cellCollection.ajoy(i).atay(drawingObjects.mbv(0));
					}
					return;
				case FormatCode.StockVolumeHighLowClose:
					if (cellCollection.Count != 4)
						throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.b("", 6));
					// With volume, series 0 joins group 0, the column group built by
					// InitializeDefaults, and the rest join group 1, the line group. With 4
					// series, series 1, 2 and 3 go to the line group and series 3 is styled solid
					// black.
					cellCollection.ajoy(0).atay(drawingObjects.mbv(0));
					for (int i = 1; i < 4; i++)
					{
						cellCollection.ajoy(i).atbd().apyz(false);
						cellCollection.ajoy(i).atay(drawingObjects.mbv(1));
					}
					cellCollection.ajoy(3).atay(CellKind.Solid);
					cellCollection.ajoy(3).atay(Color.Black);
					cellCollection.ajoy(3).atbu(Color.Black);
					return;
				case FormatCode.StockVolumeOpenHighLowClose:
					if (cellCollection.Count != 5)
						throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.b("", 6));
					cellCollection.ajoy(0).atay(drawingObjects.mbv(0));
					for (int i = 1; i < 5; i++)
					{
						cellCollection.ajoy(i).atbd().apyz(false);
						cellCollection.ajoy(i).atay(drawingObjects.mbv(1));
					}
					return;
				default:
					// Every other kind has one group, so each series is attached to group 0 and
					// refreshed through atci and atba.
					foreach (RecordSource source in cellCollection)
					{
						source.atay(drawingObjects.mbv(0));
						source.atci();
						source.atba();
					}
					break;
			}
		}
	}

	internal ColumnCollection DrawingObjects
	{
		get { return drawingObjects; }
	}

	/// <summary>
	/// Sets the kind without InitializeDefaults or reassigning series, so drawingObjects keeps the
	/// groups built for the previous kind.
	/// </summary>
	internal void SetShapeKindRaw(FormatCode kind)
	{
		shapeKind = kind;
	}

	public void SetBounds(int x, int y, int width, int height)
	{
		pageSetup.fqn(x, y, width, height);
	}

	public CellCollection CellCollection
	{
		get { return cellCollection; }
	}

	public BoundsSource TableStyle
	{
		get
		{
			// Created on first read with its presenter off and a transparent fill. Any read,
			// including the one in HasTransparency, therefore makes the object exist.
			if (tableStyle == null)
			{
				tableStyle = new BoundsSource(this);
				tableStyle.GetPresenter().apyz(false);
				tableStyle.GetRenderer().ohp(FillMode2.Transparent);
			}
			return tableStyle;
		}
	}

	internal BoundsSource PeekTableStyle()
	{
		return tableStyle;
	}

	public ViewItem CreateSnapshot()
	{
		ViewItem item = new ViewItem(this);
		// The snapshot's bounds are the page layout's four current values, read at this moment.
		item.AssignBounds(pageLayout.aaet(), pageLayout.aaeu(), pageLayout.aaew(), pageLayout.__nef2d127de37b942baad06145());
		return item;
	}

	public PageLayoutSettings PageLayout
	{
		get { return pageLayout; }
	}

	public ReportNode Selection
	{
		get { return selection; }
	}

	public ElementNode LeftBorder
	{
		get { return leftBorder; }
	}

	public ElementNode TopBorder
	{
		get { return topBorder; }
	}

	public ElementNode RightBorder
	{
		get { return rightBorder; }
	}

	public ElementNode BottomBorder
	{
		get { return bottomBorder; }
	}

	public ElementNode DiagonalBorder
	{
		get
		{
			// Created on first read with the Series edge as a primary node, so PeekDiagonalBorder
			// is what tells whether one exists.
			if (diagonalBorder == null)
				diagonalBorder = new ElementNode(BorderEdge.Series, true, this);
			return diagonalBorder;
		}
	}

	internal ElementNode PeekDiagonalBorder()
	{
		return diagonalBorder;
	}

	internal void SetBorder(bool secondary, ElementNode border)
	{
		// In secondary mode a Category edge becomes the bottom border and a Value edge the right
		// border. Any other edge, Series included, leaves all borders unchanged.
		if (secondary)
		{
			switch (border.tmp())
			{
				case BorderEdge.Category:
					bottomBorder = border;
					break;
				case BorderEdge.Value:
					rightBorder = border;
					break;
			}
			return;
		}
		// In primary mode a Category edge goes to left, Value to top and Series to diagonal.
		switch (border.tmp())
		{
			case BorderEdge.Category:
				leftBorder = border;
				break;
			case BorderEdge.Value:
				topBorder = border;
				break;
			case BorderEdge.Series:
				diagonalBorder = border;
				break;
		}
	}

	public AutoFilterInfo AutoFilter
	{
		get
		{
			if (autoFilter == null)
				autoFilter = new AutoFilterInfo(this);
			return autoFilter;
		}
	}

	internal AutoFilterInfo PeekAutoFilter()
	{
		return autoFilter;
	}

	public ConditionalFormatCollection ConditionalFormats
	{
		get
		{
			if (conditionalFormats == null)
				conditionalFormats = new ConditionalFormatCollection(this);
			return conditionalFormats;
		}
	}

	internal ConditionalFormatCollection PeekConditionalFormats()
	{
		return conditionalFormats;
	}

	public bool ShowGridlines
	{
		get { return showGridlines; }
		set { showGridlines = value; }
	}

	public bool IsGridlinesShown()
	{
		return showGridlines;
	}

	public void SetGridlines(bool value)
	{
		showGridlines = value;
	}

	public bool ShowHeaders
	{
		get { return showHeaders; }
		set { showHeaders = value; }
	}

	public bool IsAutoFit
	{
		get { return isAutoFit; }
		set { isAutoFit = value; }
	}

	public bool IsAutoFitEnabled()
	{
		return isAutoFit;
	}

	public void SetAutoFitFlag(bool value)
	{
		isAutoFit = value;
	}

	public int ShapeRotation
	{
		// Reads and writes group 0 of drawingObjects, so at least one group must exist. The
		// two-argument and three-argument constructors leave the collection empty.
		get { return drawingObjects.mbv(0).ajrv(); }
		set
		{
			// Accepts 0 to 360 inclusive; anything else throws before group 0 is touched.
			if (value < 0 || value > 360)
				throw new ArgumentException(RecordTableEnumerator.b("", 16));
			drawingObjects.mbv(0).ajqs(value);
		}
	}

	public int ShapeTop
	{
		get { return drawingObjects.mbv(0).ajrt(); }
		set
		{
			// Accepts 0 to 500 inclusive.
			if (value < 0 || value > 500)
				throw new ArgumentException(RecordTableEnumerator.b("", 11));
			drawingObjects.mbv(0).ajru(value);
		}
	}

	public int DefaultWidth
	{
		get { return defaultWidth; }
		set
		{
			if (value < 0 || value > 500)
				throw new ArgumentException(RecordTableEnumerator.b("", 1));
			defaultWidth = value;
		}
	}

	internal bool IsLocked
	{
		set { isLocked = value; }
	}

	public RichTextInfo RichText
	{
		get
		{
			// Creates the object only when aljq accepts the current kind. For any other kind this
			// returns whatever is stored, which can be null.
			if (FlagChecker.aljq(shapeKind) && richText == null)
				richText = new RichTextInfo(this);
			return richText;
		}
	}

	internal RichTextInfo EnsureRichText()
	{
		// Creates the object without the kind check, unlike the RichText getter.
		if (richText == null)
			richText = new RichTextInfo(this);
		return richText;
	}

	internal RichTextInfo PeekRichText()
	{
		return richText;
	}

	public HeaderFooterSettings HeaderFooter
	{
		get
		{
			if (FlagChecker.aljq(shapeKind) && headerFooter == null)
				headerFooter = new HeaderFooterSettings(this);
			return headerFooter;
		}
	}

	internal HeaderFooterSettings EnsureHeaderFooter()
	{
		// Same kind check as HeaderFooter, so the result can be null for kinds that aljq rejects.
		if (FlagChecker.aljq(shapeKind) && headerFooter == null)
			headerFooter = new HeaderFooterSettings(this);
		return headerFooter;
	}

	internal HeaderFooterSettings EnsurePrintOptions()
	{
		if (FlagChecker.aljq(shapeKind) && printOptions == null)
			printOptions = new HeaderFooterSettings(this);
		return printOptions;
	}

	internal HeaderFooterSettings PeekHeaderFooter()
	{
		return headerFooter;
	}

	internal HeaderFooterSettings PeekHeaderFooterAlt()
	{
		return headerFooter;
	}

	internal HeaderFooterSettings HeaderFooterLazy
	{
		get
		{
			// Creates the object whatever the kind.
			if (headerFooter == null)
				headerFooter = new HeaderFooterSettings(this);
			return headerFooter;
		}
	}

	internal HeaderFooterSettings PeekPrintOptions()
	{
		return printOptions;
	}

	internal HeaderFooterSettings EnsurePrintSetup()
	{
		// Creates the print options object without the kind check, unlike EnsurePrintOptions.
		if (printOptions == null)
			printOptions = new HeaderFooterSettings(this);
		return printOptions;
	}

	internal HeaderFooterSettings EnsureHeaderFooterSimple()
	{
		if (headerFooter == null)
			headerFooter = new HeaderFooterSettings(this);
		return headerFooter;
	}

	public bool IsPrintGridlines
	{
		get
		{
			// For kinds that aljq rejects, reading forces the stored value to false and the setter
			// ignores writes. A later change to an accepted kind therefore starts from false.
			if (!FlagChecker.aljq(shapeKind))
				isPrintGridlines = false;
			return isPrintGridlines;
		}
		set
		{
			if (FlagChecker.aljq(shapeKind))
				isPrintGridlines = value;
		}
	}

	public int RotationValue
	{
		get { return rotation; }
	}

	public int Rotation
	{
		get { return rotation; }
		set
		{
			// The three 3D bar kinds allow only 0 to 44; every other kind allows 0 to 360. The
			// check uses the current kind, so set ShapeKind before Rotation.
			if (shapeKind == FormatCode.Bar3D100PercentStacked || shapeKind == FormatCode.Bar3DClustered || shapeKind == FormatCode.Bar3DStacked)
			{
				if (value < 0 || value > 44)
					throw new ArgumentException();
				rotation = value;
				return;
			}
			if (value < 0 || value > 360)
				throw new ArgumentException();
			rotation = value;
		}
	}

	public void SetRotation(int value)
	{
		Rotation = value;
	}

	public int Elevation
	{
		get { return elevation; }
		set
		{
			// Like Rotation, the 3D bar kinds allow 0 to 44; other kinds allow -90 to 90.
			if (shapeKind == FormatCode.Bar3D100PercentStacked || shapeKind == FormatCode.Bar3DClustered || shapeKind == FormatCode.Bar3DStacked)
			{
				if (value < 0 || value > 44)
					throw new ArgumentException();
				elevation = value;
				return;
			}
			if (value < -90 || value > 90)
				throw new ArgumentException();
			elevation = value;
		}
	}

	public bool IsAutoScale
	{
		get { return isAutoScale; }
		set { isAutoScale = value; }
	}

	public bool IsBorderVisible
	{
		get { return isBorderVisible; }
		set { isBorderVisible = value; }
	}

	public short Zoom
	{
		get { return zoom; }
		set
		{
			// Accepts 5 to 500 inclusive.
			if (value < 5 || value > 500)
				throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.b("", 4));
			zoom = value;
		}
	}

	public short Transparency
	{
		get { return transparency; }
		set
		{
			// Accepts 0 to 100 inclusive.
			if (value < 0 || value > 100)
				throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.b("", 6));
			transparency = value;
		}
	}

	public bool IsRenderable()
	{
		return FlagChecker.aljq(shapeKind);
	}

	public int Scale
	{
		get { return scale; }
		set
		{
			// Accepts 20 to 2000 inclusive.
			if (value < 20 || value > 2000)
				throw new ArgumentException();
			scale = value;
		}
	}

	internal InternalLicense License
	{
		set { license = value; }
	}

	internal ArrayList PendingSheets
	{
		get
		{
			if (pendingSheets == null)
				pendingSheets = new ArrayList();
			return pendingSheets;
		}
	}

	public ShapeKind2 TextFormat
	{
		get { return PageSetup.fsu(); }
		set { PageSetup.fqq(value); }
	}

	public CellFormat2 DataTable
	{
		get
		{
			if (dataTable == null)
			{
				dataTable = new CellFormat2(workbook);
				// vly runs once, when the table is first created.
				dataTable.vly();
			}
			return dataTable;
		}
	}

	internal double HorizontalScale
	{
		get { return horizontalScale; }
		set { horizontalScale = value; }
	}

	internal double VerticalScale
	{
		get { return verticalScale; }
		set { verticalScale = value; }
	}

	internal PageLayout RecordWriter
	{
		get { return recordWriter; }
		set { recordWriter = value; }
	}

	internal ExportContext ExportContext
	{
		get { return exportContext; }
		set { exportContext = value; }
	}

	#endregion

	#region methods

	internal void ApplyCellFormats()
	{
		// A non-empty page name means the data comes from a named reference, so ParseReference
		// handles it and no cached values are rebuilt.
		if (HasPageName())
		{
			ParseReference();
			return;
		}
		// Computed once before the loop, so every series' matrix is rebuilt with the same
		// active-only choice.
		bool hasActiveValues = HasActiveValues();
		for (int i = 0; i < CellCollection.Count; i++)
		{
			RecordSource source = CellCollection.ajoy(i);
			// A series is rebuilt only where its archive has a non-empty array; an empty or
			// missing one is left as it was.
			if (source.atbw() != null && source.atbw().__n4b227777d4dd1fc61c6f884f() != null && source.atbw().__n4b227777d4dd1fc61c6f884f().Length > 0)
				FormatSeriesMatrix(hasActiveValues, source.atbw());
			if (source.atbt() != null && source.atbt().__n4b227777d4dd1fc61c6f884f() != null && source.atbt().__n4b227777d4dd1fc61c6f884f().Length > 0)
				FormatSeriesValues(source.atbt());
		}
	}

	private void FormatSeriesValues(Archive archive)
	{
		bool flag = false;
		StringBuilder builder = new StringBuilder(50);
		// The first argument asks for active values only, and the ref flag is filled in by the
		// call but not read afterwards.
		ArrayList values = archive.__n5feceb66ffc86f38d952786c(true, false, ref flag);
		if (values != null && values.Count != 0)
		{
			bool first = true;
			for (int i = 0; i < values.Count; i++)
			{
				CellValue2 value = (CellValue2)values[i];
				// With auto-update on, values whose hbl is false are skipped entirely and add no
				// separator.
				if (IsAutoUpdate && !value.hbl)
					continue;
				string text = RecordTableEnumerator.b("", 1);
				// Only Boolean, Text and Number values use their own text; other kinds use a fixed
				// string from RecordTableEnumerator.
				if (value.hbo == ValueKind6.Boolean || value.hbo == ValueKind6.Text || value.hbo == ValueKind6.Number)
					text = value.hbq();
				if (first)
					builder.Append(text);
				else
					builder.Append(RecordTableEnumerator.b("", 1) + text);
				first = false;
			}
			// Trailing commas are cut before splitting, so empty entries at the end do not become
			// empty parts.
			TrimTrailing(builder, ',');
		}
		string result = builder.ToString();
		// An empty result clears the archive's list with null instead of storing a list with one
		// empty string.
		if (result.Length == 0)
		{
			archive.__n5feceb66ffc86f38d952786c((ArrayList)null);
			return;
		}
		ArrayList parts = new ArrayList();
		// The split is on commas, so a value whose text contains a comma becomes more than one
		// part.
		parts.AddRange(result.Split(new char[] { ',' }));
		archive.__n5feceb66ffc86f38d952786c(parts);
	}

	private void FormatSeriesMatrix(bool activeOnly, Archive archive)
	{
		int kind = 1;
		StringBuilder builder = new StringBuilder(50);
		// kind is filled in by the call: 1 means a flat list of values, and any other result means
		// a list of rows, each an ArrayList of cells.
		ArrayList values = archive.__n5feceb66ffc86f38d952786c(activeOnly, false, ref kind);
		if (values != null && values.Count != 0)
		{
			if (kind == 1)
			{
				bool first = true;
				for (int i = 0; i < values.Count; i++)
				{
					CellValue2 value = (CellValue2)values[i];
					if (IsAutoUpdate && !value.hbl)
						continue;
					string text = "";
					// Cells with hbm set, or with empty text, add only a separator, which keeps
					// the positions of the other values.
					if (!value.hbm && value.hbp() != "")
						text = value.hbp();
					if (first)
						builder.Append(text);
					else
						builder.Append(RecordTableEnumerator.b("", 18) + text);
					first = false;
				}
				TrimTrailing(builder, ',');
			}
			else
			{
				int rowCount = values.Count;
				// The number of columns is taken from the first row.
				int columnCount = ((ArrayList)values[0]).Count;
				ArrayList columns = new ArrayList(columnCount);
				for (int i = 0; i < columnCount; i++)
					columns.Add(new StringBuilder());
				// Rows are walked from last to first, so each column lists its cells bottom-up.
				// For rows [[a,b],[c,d]] with separator S, column 0 becomes "cSa" and column 1
				// "dSb", and the columns are then joined with S. The last row is appended first,
				// without a leading separator.
				for (int row = rowCount - 1; row >= 0; row--)
				{
					ArrayList cells = (ArrayList)values[row];
					for (int column = 0; column < cells.Count; column++)
					{
						CellValue2 cell = (CellValue2)cells[column];
						string text = "";
						if (!cell.hbm && cell.hbp() != "")
							text = cell.hbp();
						StringBuilder columnBuilder = (StringBuilder)columns[column];
						if (row != rowCount - 1)
							columnBuilder.Append(RecordTableEnumerator.b("", 18) + text);
						else
							columnBuilder.Append(text);
					}
				}
				for (int i = 0; i < columnCount; i++)
				{
					StringBuilder columnBuilder = (StringBuilder)columns[i];
					// Each column drops its trailing newlines before the columns are joined.
					TrimTrailing(columnBuilder, '\n');
					if (i != 0)
						builder.Append(RecordTableEnumerator.b("", 18) + columnBuilder.ToString());
					else
						builder.Append(columnBuilder.ToString());
				}
			}
		}
		string result = builder.ToString();
		if (result.Length == 0)
		{
			archive.__n5feceb66ffc86f38d952786c((ArrayList)null);
			return;
		}
		ArrayList parts = new ArrayList();
		parts.AddRange(result.Split(new char[] { ',' }));
		archive.__n5feceb66ffc86f38d952786c(parts);
	}

	/// <summary>
	/// Removes every trailing copy of the character, not only one; for example "a,b,," with ','
	/// becomes "a,b". An empty builder is left as it is.
	/// </summary>
	private void TrimTrailing(StringBuilder builder, char character)
	{
		while (builder.Length > 0 && builder[builder.Length - 1] == character)
			builder.Remove(builder.Length - 1, 1);
	}

	/// <summary>
	/// Returns true at the first series whose atbt archive reports true, and false when the
	/// collection is empty.
	/// </summary>
	private bool HasActiveValues()
	{
		for (int i = 0; i < CellCollection.Count; i++)
		{
			Archive values = CellCollection.ajoy(i).atbt();
			if (values != null && values.__nd4735e3a265e16eee03f5971())
				return true;
		}
		return false;
	}

	public void ParseReference()
	{
		CellRef target = null;
		if (pageName == null || pageName == "") return;
		string reference = pageName;
		int index;
		// A leading bracketed part is dropped up to the last ']'; with no ']' the method returns
		// and changes nothing.
		if (reference[0] == '[')
		{
			index = reference.LastIndexOf(']');
			if (index == -1) return;
			reference = reference.Substring(index + 1);
		}
		// The last '!' splits the sheet name from the name being looked up. Without one, the
		// lookup uses this workbook and its own name, lfv().
		index = reference.LastIndexOf('!');
		Workbook4 sheet = workbook;
		string sheetName = sheet.lfv();
		if (index != -1)
		{
			sheetName = reference.Substring(0, index);
			// A name starting with a single quote loses its first and last characters, so "'My
			// Sheet'!Total" gives the sheet "My Sheet" and the reference "Total".
			if (sheetName[0] == '\'')
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
			sheet = formulaContext.sru(sheetName);
			// An unknown sheet name ends the method without applying anything.
			if (sheet == null) return;
			reference = reference.Substring(index + 1);
		}
		string quotedName = sheetName;
		// When AddressValidator.azzs accepts the name, it is wrapped in single quotes before being
		// passed on.
		if (AddressValidator.azzs(sheetName))
			quotedName = "'" + quotedName + "'";
		if (sheet.ldu != null)
		{
			for (int i = 0; i < sheet.ldu.Count; i++)
			{
				// Matching ignores case, and the first match wins; when nothing matches, fzn is
				// never called.
				if (string.Compare(sheet.ldu.szp(i).gch(), reference, true) == 0)
				{
					target = sheet.ldu.szp(i);
					break;
				}
			}
		}
		if (target != null)
			target.fzn(this, quotedName);
	}

	private void InitializeDefaults()
	{
		// In an Embedded workbook, bit value 4 is set, so the element reads as hidden.
		if (workbook.lfu() == CellKind3.Embedded)
			flags |= 4;
		// Kinds accepted by aljr get a page layout with no presenter and a transparent fill. Kinds
		// accepted by aljq but not aljt get a new header/footer object, which replaces any
		// existing one.
		if (FlagChecker.aljr(shapeKind))
		{
			pageLayout.GetPresenter().apyz(false);
			pageLayout.GetRenderer().ohp(FillMode2.Transparent);
		}
		else if (FlagChecker.aljq(shapeKind) && !FlagChecker.aljt(shapeKind))
		{
			headerFooter = new HeaderFooterSettings(this);
		}
		// The switch only sets values for the listed kinds. Kinds that are not listed keep
		// whatever auto-scale, rotation, elevation and transparency were already stored.
		switch (shapeKind)
		{
			case FormatCode.Column3D:
			case FormatCode.Line3D:
			case FormatCode.Surface3D:
			case FormatCode.Surface3DNoColor:
				isAutoScale = false;
				break;
			case FormatCode.Pie3D:
			case FormatCode.Pie3DExploded:
				rotation = 0;
				isAutoScale = false;
				break;
			case FormatCode.SurfaceContour:
			case FormatCode.SurfaceContourNoColor:
				isAutoScale = false;
				elevation = 90;
				rotation = 0;
				transparency = 0;
				break;
		}
		// Starts a new group collection; callers that already hold series must reattach them, as
		// the ShapeKind setter does.
		drawingObjects = new ColumnCollection(this);
		CellRecord4 series = null;
		switch (shapeKind)
		{
			// Stock kinds return from inside their cases, each building its own groups.
			// High-low-close gets one Line group with ajrf set, and open-high-low-close also sets
			// ajrn.
			case FormatCode.StockHighLowClose:
				series = new CellRecord4(drawingObjects, FormatCode.Line, false);
				series.ajrf(true);
				drawingObjects.mbw(series);
				return;
			case FormatCode.StockOpenHighLowClose:
				series = new CellRecord4(drawingObjects, FormatCode.Line, false);
				series.ajrf(true);
				series.ajrn(true);
				drawingObjects.mbw(series);
				return;
			case FormatCode.StockVolumeHighLowClose:
				// Volume kinds turn on tnh for the right border and build two groups: a
				// ColumnClustered group at index 0 and a Line group at index 1. This matches the
				// mbv(0)/mbv(1) assignments in the ShapeKind setter.
				RightBorder.tnh(true);
				series = new CellRecord4(drawingObjects, FormatCode.ColumnClustered, false);
				drawingObjects.mbw(series);
				series = new CellRecord4(drawingObjects, FormatCode.Line, true);
				series.ajrf(true);
				drawingObjects.mbw(series);
				return;
			case FormatCode.StockVolumeOpenHighLowClose:
				RightBorder.tnh(true);
				series = new CellRecord4(drawingObjects, FormatCode.ColumnClustered, false);
				drawingObjects.mbw(series);
				series = new CellRecord4(drawingObjects, FormatCode.Line, true);
				series.ajrf(true);
				series.ajru(100);
				series.ajrn(true);
				drawingObjects.mbw(series);
				return;
			default:
				// Every other kind gets a single group of its own kind at index 0.
				series = new CellRecord4(drawingObjects, shapeKind, false);
				drawingObjects.mbw(series);
				break;
		}
	}

	public void ApplyDefaults()
	{
		ApplyFlags(true, false);
	}

	internal void ApplyFlags(bool first, bool second)
	{
	}

	internal void Refresh()
	{
	}

	internal void CopyFrom(SheetRenderer source, CellRange3 range)
	{
		// The index map is built only once per range object, so repeated copies that share one
		// range reuse the first map.
		if (range.abdv == null)
		{
			Hashtable indexMap = new Hashtable();
			Workbook4 sourceBook = source.GetWorkbook();
			// Every index lwg returns for the source sheet maps to the single index lwf gives for
			// this sheet. Hashtable.Add throws if the same key comes back twice.
			int[] sourceIndexes = sourceBook.lfl().ssb().lwg(sourceBook.lfl().ssf(), sourceBook.lhw());
			int targetIndex = FormulaContext.ssb().lwf(FormulaContext.ssf(), GetWorkbook().lhw());
			for (int i = 0; i < sourceIndexes.Length; i++)
				indexMap.Add(sourceIndexes[i], targetIndex);
			// Makes sure an entry for 65535, 65535 exists in this context, adding it only when lwg
			// reports -1.
			if (FormulaContext.ssb().lwg(FormulaContext.ssf(), 65535, 65535) == -1)
				FormulaContext.ssb().lwf((ushort)FormulaContext.ssf(), (ushort)65535, (ushort)65535);
			range.abdv = indexMap;
			range.abdw = new Hashtable();
			// Only when copying between different workbook contexts and range.abec() is true, the
			// indexes of the source book's other sheets are also mapped. The mapping goes by sheet
			// name to the same-named sheet here, and sheets with no match are skipped.
			if (!object.ReferenceEquals(formulaContext, sourceBook.lfl()) && range.abec())
			{
				for (int i = 0; i < sourceBook.lfl().Count; i++)
				{
					Workbook4 sheet = sourceBook.lfl().srt(i);
					if (object.ReferenceEquals(sheet, sourceBook)) continue;
					Workbook4 target = formulaContext.sru(sheet.lfv());
					if (target == null) continue;
					sourceIndexes = sourceBook.lfl().ssb().lwg(sourceBook.lfl().ssf(), sheet.lhw());
					targetIndex = FormulaContext.ssb().lwf(FormulaContext.ssf(), target.lhw());
					// The indexer overwrites existing keys, so a later sheet's mapping wins over
					// an earlier one.
					for (int j = 0; j < sourceIndexes.Length; j++)
						indexMap[sourceIndexes[j]] = targetIndex;
				}
			}
		}
		showHeaders = source.showHeaders;
		sheetIndex = source.sheetIndex;
		// Borders copy through tmq with the range, so their references go through the index map
		// built above.
		leftBorder.tmq(source.leftBorder, range);
		topBorder.tmq(source.topBorder, range);
		bottomBorder.tmq(source.bottomBorder, range);
		rightBorder.tmq(source.rightBorder, range);
		styleIndex = source.styleIndex;
		if (source.sheetData != null && source.sheetData.ovz != null)
		{
			// A new store is made, but its ovz value is the source's object itself.
			sheetData = new CellDataStore();
			sheetData.ovz = source.sheetData.ovz;
		}
		if (source.drawingObjects != null)
		{
			// Existing groups are cleared and each source group is copied into a new CellRecord4.
			// This happens before the cell collection copy, which may refer to these groups.
			drawingObjects.Clear();
			foreach (CellRecord4 item in source.drawingObjects)
			{
				CellRecord4 copy = new CellRecord4(drawingObjects);
				copy.ajqs(item);
				drawingObjects.mbw(copy);
			}
		}
		// Optional parts follow the source: a part the source lacks is set to null here, and a
		// part the source has is created if needed and then copied.
		if (source.diagonalBorder == null)
			diagonalBorder = null;
		else
			DiagonalBorder.tmq(source.diagonalBorder, range);
		selection.AttachTo(source.selection);
		isAutoFit = source.isAutoFit;
		showGridlines = source.showGridlines;
		if (source.autoFilter != null)
		{
			if (autoFilter == null)
				autoFilter = new AutoFilterInfo(this);
			autoFilter.aafy(source.autoFilter);
		}
		shapeKind = source.shapeKind;
		if (source.conditionalFormats == null)
		{
			conditionalFormats = null;
		}
		else
		{
			conditionalFormats = new ConditionalFormatCollection(this);
			conditionalFormats.xas(source.conditionalFormats);
		}
		if (source.tableStyle == null)
		{
			tableStyle = null;
		}
		else
		{
			if (tableStyle == null)
				tableStyle = new BoundsSource(this);
			tableStyle.acwh(source.tableStyle, range);
		}
		pageLayout.aaeu(source.pageLayout);
		cellCollection.ajoy(source.cellCollection, range);
		rotation = source.rotation;
		scale = source.scale;
		isPrintGridlines = source.isPrintGridlines;
		isAutoScale = source.isAutoScale;
		isBorderVisible = source.isBorderVisible;
		elevation = source.elevation;
		zoom = source.zoom;
		if (source.headerFooter == null)
		{
			headerFooter = null;
		}
		else
		{
			headerFooter = new HeaderFooterSettings(this);
			headerFooter.oib(source.headerFooter);
		}
		if (source.richText == null)
		{
			richText = null;
		}
		else
		{
			richText = new RichTextInfo(this);
			richText.ohp((BaseShape)source.richText);
		}
		flags = source.flags;
		// Reset first, so a source without formats leaves this instance with none. The getter then
		// builds a new set only when the source's set has entries.
		cellFormat = null;
		if (source.cellFormat != null && source.cellFormat.Count != 0)
			CellFormat.vco(source.CellFormat, range);
		// Reset first; the DataTable getter then creates a table and runs vly before vko copies
		// the source into it.
		dataTable = null;
		if (source.dataTable != null)
			DataTable.vko(source.dataTable, range);
		pageName = source.pageName;
		isSaved = source.isSaved;
		horizontalScale = source.horizontalScale;
		verticalScale = source.verticalScale;
	}

	#endregion

	#region export

	public Bitmap ToBitmap()
	{
		using (SheetExporter exporter = new SheetExporter(null))
		{
			// The stored license is passed only on this path; the other export methods pass none.
			exporter.SetLicense(license);
			// The bitmap is returned from inside the using block, so the exporter is disposed
			// after rendering and before the caller gets the result.
			return exporter.RenderBitmap(this);
		}
	}

	public void SaveToFile(string fileName)
	{
		using (SheetExporter exporter = new SheetExporter(null))
		{
			exporter.SaveByExtension(fileName, this);
		}
	}

	public void SaveToImage(string fileName, ImageFormat format)
	{
		using (SheetExporter exporter = new SheetExporter(null))
		{
			exporter.SaveImageToFile(fileName, format, this);
		}
	}

	public void SaveToFileScaled(string fileName, long quality)
	{
		using (SheetExporter exporter = new SheetExporter(null))
		{
			exporter.SaveAsJpeg(fileName, quality, this);
		}
	}

	public void SaveToStream(Stream stream, long quality)
	{
		using (SheetExporter exporter = new SheetExporter(null))
		{
			exporter.WriteJpeg(stream, quality, this);
		}
	}

	public void SaveToStreamFormat(Stream stream, ImageFormat format)
	{
		ConverterSetting setting = new ConverterSetting();
		// When any part has a non-zero ohv() value, the setting's save format becomes Png before
		// export.
		if (HasTransparency())
			setting.SaveFormat = ElementKind.Png;
		using (SheetExporter exporter = new SheetExporter(setting))
		{
			exporter.WriteImage(stream, format, this);
		}
	}

	public Bitmap ToBitmapWithSettings(ConverterSetting setting)
	{
		using (SheetExporter exporter = new SheetExporter(setting))
		{
			return exporter.RenderBitmap(this);
		}
	}

	public void SaveToFileWithSettings(string fileName, ConverterSetting setting)
	{
		using (SheetExporter exporter = new SheetExporter(setting))
		{
			exporter.SaveByExtension(fileName, this);
		}
	}

	public void SaveToStreamWithSettings(Stream stream, ConverterSetting setting)
	{
		// The image format comes from the setting, and the last argument passed to
		// WriteImageOptions is true.
		ImageFormat format = setting.ImageFormat;
		using (SheetExporter exporter = new SheetExporter(setting))
		{
			exporter.WriteImageOptions(stream, format, this, true);
		}
	}

	internal ImageBytes RenderPreview()
	{
		using (SheetExporter exporter = new SheetExporter(null))
		{
			return exporter.RenderImageData(this);
		}
	}

	private bool HasTransparency()
	{
		// Checks in order: page layout, each series, header/footer, rich text, auto filter and
		// table style. It returns at the first part whose ohv() is not zero.
		if (PageLayout != null && PageLayout.GetRenderer() != null && PageLayout.GetRenderer().ohv() != 0d)
			return true;
		for (int i = 0; i < CellCollection.Count; i++)
		{
			RecordSource source = CellCollection.ajoy(i);
			if (source.atbb() != null && source.atbb().ohv() != 0d)
				return true;
		}
		// EnsureHeaderFooter, RichText, AutoFilter and TableStyle all create their parts on
		// demand. AutoFilter and TableStyle do so whatever the kind, so this check makes them
		// exist.
		if (EnsureHeaderFooter() != null && EnsureHeaderFooter().ohv() != 0d)
			return true;
		if (RichText != null && RichText.ohv() != 0d)
			return true;
		if (AutoFilter != null && AutoFilter.GetRenderer() != null && AutoFilter.GetRenderer().ohv() != 0d)
			return true;
		if (TableStyle != null && TableStyle.GetRenderer() != null && TableStyle.GetRenderer().ohv() != 0d)
			return true;
		return false;
	}

	#endregion

	#region links

	internal void ProcessNode(Canvas node, ArrayList list)
	{
		// Canvases for which wug() is true are matched by their Node key through CollectNode; all
		// others are matched against earlier canvases through ProcessChildren.
		if (node.wug())
		{
			CollectNode(node, list);
			return;
		}
		ProcessChildren(node, list);
	}

	internal void FlushPending(ArrayList list)
	{
		// When the context's aeoa() is true, nothing is numbered or written.
		if (FormulaContext.srs().aeoa()) return;
		pendingNodes = new ArrayList();
		if (pendingSheets == null)
			pendingSheets = new ArrayList();
		// pendingNodes must be a list while WriteRows runs, because ProcessChildren walks it. It
		// is dropped afterwards so the next flush starts fresh.
		WriteRows(list);
		pendingNodes = null;
		if (cellFormat != null)
			cellFormat.vcp();
	}

	internal void CollectNode(Canvas node, ArrayList list)
	{
		Node key = (Node)node.wuf();
		if (key == null) return;
		foreach (Node entry in pendingSheets)
		{
			// When an already collected key matches, the canvas reuses that key's number and
			// nothing is added to the list.
			if (entry.adcs(key, node))
			{
				node.wuj(entry.adcp);
				key.adcp = node.wvb();
				return;
			}
		}
		list.Add(node);
		// The number is the list count after adding, so it is 1-based: adding to a list of 3 gives
		// the canvas number 4.
		node.wuj(list.Count);
		Node added = (Node)node.wuf();
		pendingSheets.Add(added);
		added.adcp = node.wvb();
	}

	internal int FindOrAddNode(Canvas node, ArrayList list, int start, ref bool added)
	{
		added = false;
		int index;
		for (index = start; index < list.Count; index++)
		{
			Canvas candidate = (Canvas)list[index];
			// Two keyed canvases with the same wuf key are never treated as a match here;
			// CollectNode handles those.
			if (node.wug() && candidate.wug() && node.wuf() == candidate.wuf())
				continue;
			if (node.wuj(candidate))
			{
				// On a match the canvas takes the candidate's number, and the candidate's 0-based
				// position is returned.
				node.wuj(candidate.wvb());
				return index;
			}
		}
		list.Add(node);
		// When nothing matches, the canvas is appended with a 1-based number. The return value is
		// the old count, which is the new item's 0-based position.
		node.wuj(list.Count);
		added = true;
		return index;
	}

	internal void ProcessChildren(Canvas node, ArrayList list)
	{
		foreach (Canvas existing in pendingNodes)
		{
			if (existing.wuj(node))
			{
				node.wuj(existing.wvb());
				return;
			}
		}
		int index = -1;
		bool added = false;
		bool found = false;
		while (true)
		{
			// Each round searches after the previous match. A match whose number already belongs
			// to a collected key is rejected and the search goes on. The loop ends when a usable
			// match is found or the canvas is appended.
			index = FindOrAddNode(node, list, index + 1, ref added);
			if (added)
			{
				pendingNodes.Add(node);
				return;
			}
			foreach (Node entry in pendingSheets)
			{
				if (entry.adcp == node.wvb())
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				pendingNodes.Add(node);
				return;
			}
			found = false;
		}
	}

	internal Node GetPendingEntry(int index)
	{
		// Returns null when no flush has created the list yet or when no key carries that number.
		if (pendingSheets == null) return null;
		foreach (Node entry in pendingSheets)
		{
			if (entry.adcp == index)
				return entry;
		}
		return null;
	}

	internal void RebuildLinks(ArrayList list)
	{
		// Nothing is done while the context is in its Reading phase and the selection has no
		// surface yet. It also does nothing when there is no surface but an index and offset are
		// already assigned.
		if (formulaContext.srs().aeny() == Phase.Reading && selection.PeekSurface() == null) return;
		if (selection.PeekSurface() == null && selection.GetIndex() != -1 && selection.Offset() != -1) return;
		if (selection.IsActive())
		{
			Canvas surface = selection.CreateSurface();
			CollectNode(surface, list);
			// The surface's key moves to the front of PendingSheets, and the group key is inserted
			// in front of it afterwards. The group ends at position 0 and the surface at 1.
			PendingSheets.Remove(surface.wuf());
			PendingSheets.Insert(0, surface.wuf());
			// The link node wraps the surface's key with adco set to 0; the group canvas then
			// holds both the surface and this link.
			Node link = new Node(this, 0, false);
			link.adcs((Node)surface.wuf());
			link.adco = 0;
			Canvas group = new Canvas(FormulaContext, (object)link, true);
			group.wud(surface);
			group.wud((object)link);
			CollectNode(group, list);
			PendingSheets.Remove(group.wuf());
			PendingSheets.Insert(0, group.wuf());
			selection.SetIndex(selection.CreateSurface().wvb());
		}
		else
		{
			ProcessNode(selection.CreateSurface(), list);
			selection.SetIndex(selection.CreateSurface().wvb());
		}
		// The offset is reset to -1 on every path that gets this far.
		selection.Offset(-1);
	}

	internal void WriteRows(ArrayList list)
	{
		// The order of these calls fixes which numbers each part receives in the list. Reordering
		// them changes the numbers written for every later part.
		RebuildLinks(list);
		// Conditional formats are written only when isAutoFit is true, and the autofilter's column
		// entries only when showGridlines is true.
		if (isAutoFit && conditionalFormats != null && conditionalFormats.xau() != null)
			WriteSnapshot(conditionalFormats.xau(), list);
		WriteTableStyle(tableStyle, list);
		if (autoFilter != null)
		{
			WriteSnapshot((ViewItem)autoFilter, list);
			if (showGridlines && autoFilter.aagb() != null)
			{
				RowInfo rows = autoFilter.aafz();
				for (int i = 0; i < rows.Count; i++)
				{
					ColumnDefinition2 column = rows.qwp(i);
					if (column != null && column.tja() != null)
						WriteSnapshot(column.tja(), list);
				}
			}
		}
		WriteBorder(leftBorder, list);
		WriteBorder(topBorder, list);
		WriteBorder(rightBorder, list);
		WriteBorder(BottomBorder, list);
		// Runs after the four single borders. It numbers the tnv parts of top and right again,
		// when they qualify under WriteBorderPair's checks.
		WriteBorderPair(topBorder, RightBorder, list);
		if (PeekDiagonalBorder() != null)
			WriteBorder(PeekDiagonalBorder(), list);
		for (int i = 0; i < cellCollection.Count; i++)
		{
			RecordSource source = cellCollection.ajoy(i);
			WriteSnapshot((ViewItem)source.atci(), list);
			if (source.ataz() != null)
			{
				ElementList elements = source.atav();
				for (int j = 0; j < elements.jyk(); j++)
					WriteSnapshot((ViewItem)elements.jyg(j).aahy(), list);
			}
			if (source.atca() != null && source.atbz().Count != 0)
			{
				for (int j = 0; j < source.atbz().Count; j++)
				{
					CellRecord6 record = source.atbz().hah(j);
					WriteSnapshot((ViewItem)record.aszd(), list);
				}
			}
		}
	}

	internal void WriteTableStyle(BoundsSource style, ArrayList list)
	{
		if (style == null) return;
		// An existing surface is numbered and its number stored in the style.
		if (style.PeekSurface() != null)
		{
			ProcessNode(style.CreateSurface(), list);
			style.SetIndex(style.CreateSurface().wvb());
		}
		if (style.acwn() == null) return;
		// Without an existing surface or stored index, a new surface is numbered, but its number
		// is not stored back here.
		if (style.PeekSurface() == null && style.GetIndex() == -1)
			ProcessNode(style.CreateSurface(), list);
		foreach (HyperlinkRecord link in style.acwn())
		{
			if (link.alhl() != null)
				WriteSnapshot(link.alhl(), list);
		}
	}

	internal void WriteSnapshot(ViewItem item, ArrayList list)
	{
		// Only items whose surface already exists are numbered; Peek avoids creating one.
		if (item == null || item.PeekSurface() == null) return;
		ProcessNode(item.CreateSurface(), list);
		item.SetIndex(item.CreateSurface().wvb());
	}

	internal void WriteBorder(ElementNode border, ArrayList list)
	{
		if (border == null) return;
		if (border.tny() != null && border.tmy().ajoh() != null)
		{
			ProcessNode(border.tmy().ajog(), list);
			border.tmy().ajoj(border.tmy().ajog().wvb());
		}
		if (border.tmw() != null && border.tmw().PeekSurface() != null)
		{
			ProcessNode(border.tnv().CreateSurface(), list);
			border.tnv().SetIndex(border.tnv().CreateSurface().wvb());
		}
		WriteTableStyle(border.toe(), list);
	}

	internal void WriteBorderPair(ElementNode first, ElementNode second, ArrayList list)
	{
		Canvas surface = null;
		// Only a Value edge with non-zero toc() and tod() true is numbered. When its tnv part is
		// active, the key's adcp also takes the canvas number.
		bool include = first.tmp() == BorderEdge.Value && first.toc() != 0 && first.tod();
		if (include)
		{
			surface = first.tnv().CreateSurface();
			ProcessNode(surface, list);
			if (first.tnv().IsActive())
				((Node)surface.wuf()).adcp = surface.wvb();
			first.tnv().SetIndex(surface.wvb());
		}
		include = second.tmp() == BorderEdge.Value && second.toc() != 0 && second.tod();
		if (include)
		{
			surface = second.tnv().CreateSurface();
			ProcessNode(surface, list);
			if (second.tnv().IsActive())
				((Node)surface.wuf()).adcp = surface.wvb();
			second.tnv().SetIndex(surface.wvb());
		}
	}

	#endregion

	#region records

	internal void WriteRecords()
	{
		CellFormatReader format = leftBorder.tny();
		// Each border format with ajol set and ajor false gets ajop from the context's ssg lookup
		// of ajol. The borders run in the order left, top, right, diagonal, bottom.
		if (format != null && format.ajol() != null && !format.ajor())
			format.ajop(formulaContext.ssg(format.ajol()));
		format = topBorder.tny();
		if (format != null && format.ajol() != null && !format.ajor())
			format.ajop(formulaContext.ssg(format.ajol()));
		format = RightBorder.tny();
		if (format != null && format.ajol() != null && !format.ajor())
			format.ajop(formulaContext.ssg(format.ajol()));
		if (PeekDiagonalBorder() != null)
		{
			format = PeekDiagonalBorder().tny();
			if (format != null && format.ajol() != null && !format.ajor())
				format.ajop(formulaContext.ssg(format.ajol()));
		}
		format = BottomBorder.tny();
		if (format != null && format.ajol() != null && !format.ajor())
			format.ajop(formulaContext.ssg(format.ajol()));
		foreach (RecordSource source in cellCollection)
		{
			CellRecord2 record;
			if (source.ataz() != null)
			{
				ArrayList elements = source.ataz().jyd;
				foreach (CellElement element in elements)
				{
					// Element records are updated only when adbq is true, adbg is false and adbe
					// is set; the series' own atci record follows the same rule below.
					if (element.aahy() != null && element.aahy().adbq())
					{
						record = element.aahy();
						if (!record.adbg() && record.adbe() != null)
							record.adau(formulaContext.ssg(record.adbe()));
					}
				}
			}
			record = source.atci();
			if (record != null && record.adbq() && !record.adbg() && record.adbe() != null)
				record.adau(formulaContext.ssg(record.adbe()));
		}
	}

	internal void RenderCells()
	{
		// RenderCells and RenderRows touch the same set of payloads in the same order. This one
		// uses ByteEncoder.qrd and ValueHolder.qwl; the other uses RecordPacker.BuildPayload and
		// ValueBox.asxv.
		if (PeekCellFormat() != null && PeekCellFormat().Count > 0)
			CellFormat.vdb();
		BoundsSource style = PeekTableStyle();
		if (style != null && style.acwc != null)
			style.acwc = ByteEncoder.qrd(style.acwc, -1, 0, 0, false);
		style = leftBorder.toe();
		if (style != null && style.acwc != null)
			style.acwc = ByteEncoder.qrd(style.acwc, -1, 0, 0, false);
		style = topBorder.toe();
		if (style != null && style.acwc != null)
			style.acwc = ByteEncoder.qrd(style.acwc, -1, 0, 0, false);
		for (int i = 0; i < cellCollection.Count; i++)
		{
			RecordSource source = cellCollection.ajoy(i);
			object data = source.atbn();
			// Only byte-array data is re-encoded; other objects stored in atbn are left as they
			// are.
			if (data != null && data is byte[])
			{
				byte[] bytes = (byte[])data;
				source.atay((object)ByteEncoder.qrd(bytes, -1, 0, 0, false));
			}
			// Each archive is cast to ValueHolder and replaced by what qwl returns, so it must be
			// that type at runtime.
			if (source.atbw() != null)
				source.atay((Archive)((ValueHolder)(object)source.atbw()).qwl());
			if (source.atbt() != null)
				source.atbu((Archive)((ValueHolder)(object)source.atbt()).qwl());
			if (source.atby() != null)
				source.atbs((Archive)((ValueHolder)(object)source.atby()).qwl());
			if (source.atcx() != null)
			{
				FormulaRecord4 formula = source.atcx();
				if (formula.apzz() != null)
					formula.apzs((Archive)((ValueHolder)(object)formula.apzz()).qwl());
				if (formula.apzx() != null)
					formula.apzp((Archive)((ValueHolder)(object)formula.apzx()).qwl());
			}
			if (source.atcz() != null)
			{
				FormulaRecord4 formula = source.atcz();
				if (formula.apzz() != null)
					formula.apzs((Archive)((ValueHolder)(object)formula.apzz()).qwl());
				if (formula.apzx() != null)
					formula.apzp((Archive)((ValueHolder)(object)formula.apzx()).qwl());
			}
			if (source.ataz() != null)
			{
				// Each element's aczd payload is re-encoded in place; elements without a record
				// are skipped.
				ArrayList elements = source.ataz().jyd;
				for (int j = 0; j < elements.Count; j++)
				{
					CellElement element = (CellElement)elements[j];
					if (element.aahy() == null) continue;
					CellRecord2 record = element.aahy();
					if (record.aczd != null)
						record.aczd = ByteEncoder.qrd(record.aczd, -1, 0, 0, false);
				}
			}
		}
	}

	internal void RenderRows()
	{
		if (PeekCellFormat() != null && PeekCellFormat().Count > 0)
			CellFormat.vda();
		BoundsSource style = PeekTableStyle();
		if (style != null && style.acwc != null)
			style.acwc = RecordPacker.BuildPayload(style.acwc, -1);
		style = leftBorder.toe();
		if (style != null && style.acwc != null)
			style.acwc = RecordPacker.BuildPayload(style.acwc, -1);
		style = topBorder.toe();
		if (style != null && style.acwc != null)
			style.acwc = RecordPacker.BuildPayload(style.acwc, -1);
		for (int i = 0; i < cellCollection.Count; i++)
		{
			RecordSource source = cellCollection.ajoy(i);
			object data = source.atbn();
			if (data != null && data is byte[])
			{
				byte[] bytes = (byte[])data;
				source.atay((object)RecordPacker.BuildPayload(bytes, -1));
			}
			// Each archive is cast to ValueBox and replaced by what asxv returns.
			if (source.atbw() != null)
				source.atay((Archive)((ValueBox)(object)source.atbw()).asxv());
			if (source.atbt() != null)
				source.atbu((Archive)((ValueBox)(object)source.atbt()).asxv());
			if (source.atby() != null)
				source.atbs((Archive)((ValueBox)(object)source.atby()).asxv());
			if (source.atcx() != null)
			{
				FormulaRecord4 formula = source.atcx();
				if (formula.apzz() != null)
					formula.apzs((Archive)((ValueBox)(object)formula.apzz()).asxv());
				if (formula.apzx() != null)
					formula.apzp((Archive)((ValueBox)(object)formula.apzx()).asxv());
			}
			if (source.atcz() != null)
			{
				FormulaRecord4 formula = source.atcz();
				if (formula.apzz() != null)
					formula.apzs((Archive)((ValueBox)(object)formula.apzz()).asxv());
				if (formula.apzx() != null)
					formula.apzp((Archive)((ValueBox)(object)formula.apzx()).asxv());
			}
			if (source.ataz() != null)
			{
				ArrayList elements = source.ataz().jyd;
				for (int j = 0; j < elements.Count; j++)
				{
					CellElement element = (CellElement)elements[j];
					if (element.aahy() == null) continue;
					CellRecord2 record = element.aahy();
					if (record.aczd != null)
						record.aczd = RecordPacker.BuildPayload(record.aczd, -1);
				}
			}
		}
	}

	internal void WriteChartRecords(BinaryStreamWriter writer)
	{
		// Without a data table, a fixed sequence of values is written and nothing else.
		if (dataTable == null)
		{
			writer.Write(20);
			writer.Write(21);
			writer.Write(131203);
			writer.WriteInt16(0);
			writer.Write(131204);
			writer.WriteInt16(0);
			return;
		}
		if (dataTable.vmr() != null && dataTable.vmr().Count != 0)
		{
			// Picture records are written only when vmr() has entries.
			PictureBuilder pictures = new PictureBuilder();
			pictures.xmn(dataTable.vmr());
			pictures.xmp(writer);
		}
		BorderWriter2 horizontal = new BorderWriter2(true);
		horizontal.xmu(dataTable.vkc);
		horizontal.__n5feceb66ffc86f38d952786c(writer);
		BorderWriter2 vertical = new BorderWriter2(false);
		vertical.xmu(dataTable.vkd);
		vertical.__n5feceb66ffc86f38d952786c(writer);
		// Records 131 and 132 are each written as an id, the length 2 and then 1 or 0 from vla()
		// and vlb().
		writer.WriteInt16(131);
		writer.WriteInt16(2);
		writer.WriteInt16(dataTable.vla() ? 1 : 0);
		writer.WriteInt16(132);
		writer.WriteInt16(2);
		writer.WriteInt16(dataTable.vlb() ? 1 : 0);
		// Each of records 38 to 41 is written only when its gate value is zero or more. It is
		// written as an id, the length 8 and then the value.
		if (dataTable.vlm() >= 0d)
		{
			writer.WriteInt16(38);
			writer.WriteInt16(8);
			writer.Write(dataTable.vln());
		}
		if (dataTable.vlo() >= 0d)
		{
			writer.WriteInt16(39);
			writer.WriteInt16(8);
			writer.Write(dataTable.vlq());
		}
		if (dataTable.vlr() >= 0d)
		{
			writer.WriteInt16(40);
			writer.WriteInt16(8);
			writer.Write(dataTable.vli());
		}
		if (dataTable.vls() >= 0d)
		{
			writer.WriteInt16(41);
			writer.WriteInt16(8);
			writer.Write(dataTable.vlt());
		}
		// The formula record is written only when vll() is set; the FormulaBuilder output always
		// follows last.
		if (dataTable.vll() != null)
		{
			FormulaRecord3 formula = new FormulaRecord3();
			formula.adwi(dataTable.vll());
			formula.__n5feceb66ffc86f38d952786c(writer);
		}
		FormulaBuilder builder = new FormulaBuilder();
		builder.fwl(dataTable.vmg());
		builder.__n5feceb66ffc86f38d952786c(writer);
	}

	#endregion
}
