/*
 * Lays out one page range of a worksheet as a tree of drawing elements and hands it to a chart
 * exporter. The constructor works out page and content sizes in inches and points from the sheet's
 * page setup and the export setting, and sets up the shared writer and formatter. The render
 * override builds the header/footer, title columns, title rows, optional row/column headings and
 * the main content group, in that order. It places each piece using margins converted from
 * centimeters plus the sizes of the pieces already built, then adds a license watermark if needed
 * and either draws the surface or copies it into this drawable. RenderPageAt gives the shared
 * writer an empty group before rendering a single range.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class CellTextLayout : DrawableBase
{
	internal const int MaxSpanValue = 16383;

	internal const int DefaultPadding = 8;

	/// <summary>
	/// Created once by the static constructor and shared by every instance.
	/// </summary>
	internal static ArrayList SharedList;

	internal Worksheet2 Book;

	internal WorkbookContext3 Context;

	internal PageLayout CurrentRange;

	internal int FirstPage;

	internal int LastPage;

	/// <summary>
	/// Shared with pageBuilder, which is constructed with this same writer; RenderPageAt replaces
	/// its ayuc group before each page.
	/// </summary>
	private DrawingContainer Writer;

	private float offsetY;

	private float offsetX;

	private double Offset;

	internal double PageWidthInches;

	internal double PageHeightInches;

	internal double ContentWidth;

	internal double ContentHeight;

	private CellStyle2 Font;

	private RangeFormatter pageBuilder;

	private ArrayList Segments;

	public int MaxRow;

	public int EndRow;

	private Workbook2 pageStyle;

	private Hashtable fontMap;

	private double baseFontSize;

	private int rowHeightOffset;

	private RecordTable3 Measurer;

	internal Hashtable ActiveCells;

	internal Hashtable BrushTable;

	internal Hashtable CellText;

	internal Hashtable ImageTable;

	internal Hashtable FormatTable;

	private int Mode;

	private int itemIndex;

	internal int ClipStartX;

	internal int ClipStartY;

	internal int ClipEndX;

	internal int ClipEndY;

	internal int TotalRows;

	internal int TotalColumns;

	private ArrayList Rows;

	private CellRange2 bounds;

	internal FontInfo4 FormatInfo;

	internal ConverterSetting ExportSetting;

	internal ChartExporter Document;

	private InternalLicense license;

	private bool isAborted;

	private ShapeNode currentShape;

	/// <summary>
	/// Index 0 scales column widths and index 1 scales row heights and font sizes. The constructor
	/// sets it to {1, 1}, and the render override replaces it with CurrentRange.Scale before
	/// anything is measured.
	/// </summary>
	private double[] scaleFactors = new double[2];

	/// <summary>
	/// Stays -1 until the render override copies the range's counts in.
	/// </summary>
	public int StartColumn = -1;

	public int EndColumn = -1;

	private ArrayList pendingItems = new ArrayList();

	private SizeF pageSize = new SizeF(0f, 0f);

	/// <summary>
	/// Page width and height in points (inches times 72), filled by the constructor and used for
	/// the default surface size.
	/// </summary>
	internal double[] PageDimensions = new double[2];

	internal ImageFormat OutputFormat = ImageFormat.Emf;

	private EvalContext evalContext = new EvalContext();

	/// <summary>
	/// Grouped makes the render override copy the finished surface into this drawable instead of
	/// drawing it to the document.
	/// </summary>
	internal ArgumentKind2 PaperKind = ArgumentKind2.Direct;

	internal InternalLicense LicenseInfo
	{
		get
		{
			return license;
		}
		set
		{
			license = value;
		}
	}

	static CellTextLayout()
	{
		SharedList = new ArrayList();
	}

	internal CellTextLayout(Worksheet2 worksheet, PageLayout layout, int firstPage, int lastPage, ArrayList rows, ConverterSetting setting, ExportConfig config) : base(595.2756f, 841.8898f)
	{
		Book = worksheet;
		CurrentRange = layout;
		bounds = CurrentRange.Options;
		FirstPage = firstPage;
		LastPage = lastPage;
		Context = worksheet.lof();
		pageStyle = Context.afos();
		Measurer = Book.loi();
		scaleFactors = new double[] { 1d, 1d };
		baseFontSize = Context.afos().tfg();
		fontMap = new Hashtable();
		Font = Context.afos().tex();
		fontMap = new Hashtable();
		pageSize = new SizeF(0f, 0f);
		TotalRows = layout.Columns;
		TotalColumns = layout.Rows;
		ClipEndX = layout.StartRow;
		ClipEndY = layout.StartColumn;
		// Negated sum of two style values plus 2; for example, values 3 and 4 give -9.
		rowHeightOffset = -(Context.afos().tfe() + Context.afos().tcl() + 2);
		Writer = new DrawingContainer(config);
		pageBuilder = new RangeFormatter(Context, Writer);
		Rows = rows;
		pendingItems = layout.Breaks;
		ExportSetting = setting;
		// Starts from the page size in inches reported for the sheet's page setup; the two
		// branches below may replace it.
		CellFilter.acag(Book.lpz(), out PageWidthInches, out PageHeightInches);
		if (ExportSetting != null && ExportSetting.IsRegionClip)
		{
			// Region clip uses just the printable area, converting points to inches by dividing by
			// 72; a width of 612 points gives 8.5 inches.
			PageWidthInches = layout.PrintableArea.Width / 72f;
			PageHeightInches = layout.PrintableArea.Height / 72f;
		}
		else if (ExportSetting != null && ExportSetting.SheetFitToPage)
		{
			// Fit-to-page adds the two horizontal margin values back onto the printable area, so
			// the page is the printable area plus its margins.
			PageWidthInches = layout.PrintableArea.Width / 72f + (Book.lpz().whn() + Book.lpz().whe());
			PageHeightInches = layout.PrintableArea.Height / 72f + (Book.lpz().wia() + Book.lpz().wgz());
		}
		PageDimensions[0] = PageWidthInches * 72d;
		PageDimensions[1] = PageHeightInches * 72d;
		// Hands the computed page size in points to the base drawable, replacing the size given to
		// the base constructor.
		base.__n454f63ac30c8322997ef025e(new SizeF((float)PageDimensions[0], (float)PageDimensions[1]));
		// Content size is the page minus the same margin values, in points; an 8.5 inch page with
		// 0.75 inch margins on both sides gives 7 × 72 = 504 points.
		ContentWidth = (PageWidthInches - (Book.lpz().whn() + Book.lpz().whe())) * 72d;
		ContentHeight = (PageHeightInches - (Book.lpz().wia() + Book.lpz().wgz())) * 72d;
		Segments = CurrentRange.Pages;
		FormatInfo = new FontInfo4((Workbook2)null, (object)null);
		// Uses the context's existing kvo if it is non-empty, otherwise CellError.baro, and then
		// writes FormatInfo.xrd() back into kvo.
		if (Context.afph().kvo != null && Context.afph().kvo.Length > 0)
		{
			FormatInfo.xqy(Context.afph().kvo);
		}
		else
		{
			FormatInfo.xqy(CellError.baro);
		}
		Context.afph().kvo = FormatInfo.xrd();
	}

	private void AddEvaluationWatermark(DrawableBase target)
	{
		LicenseType licenseType = LicenseType.Unknown;
		// When the stored license is missing or fails validation, the type comes from the
		// component license manager; a valid stored license counts as Licensed directly.
		if (license == null || !LicenseState.IsLicenseValid(license))
		{
			System.ComponentModel.License componentLicense = null;
			System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out componentLicense);
			licenseType = LicenseState.GetLicenseType(componentLicense);
		}
		else
		{
			licenseType = LicenseType.Licensed;
		}
		// Either early return leaves the target without a watermark.
		if (license != null && license.ProductName == "")
		{
			return;
		}
		if (licenseType == LicenseType.Licensed)
		{
			return;
		}
		// Red 10 pt Arial text drawn at (10, 20) near the top-left of the target.
		RenderedRun watermark = new RenderedRun(new FontDescriptor("Arial", 10f, FontStyle.Regular).omd(), Color.Red, new PointF(10f, 20f), string.Concat("WatermarkPrefix", NameValidator.bbjz()));
		((Container)target).__n454f63ac30c8322997ef025e((DrawingElement)watermark);
	}

	/// <summary>
	/// Walks the document's group list, skips null slots, and adds each group whose bounds test
	/// against the document's area succeeds. The render override sets that area just before calling
	/// this.
	/// </summary>
	private static void AddIntersectingGroups(ChartExporter document, DrawingGroup target)
	{
		BoundsBox area = document.__nb17ef6d19c7a5b1ee83b907c;
		for (int index = 0; index < document.__ne629fa6598d732768f7c726b.Count; index++)
		{
			if (document.__ne629fa6598d732768f7c726b[index] == null)
			{
				continue;
			}
			DrawingGroup group = (DrawingGroup)document.__ne629fa6598d732768f7c726b[index];
			if (group != null && group.__n5ef6fdf32513aa7cd11f72be().__n1253e9373e781b7500266caa(area))
			{
				((Container)target).__n454f63ac30c8322997ef025e((DrawingElement)group);
			}
		}
	}

	/// <summary>
	/// Builds the spreadsheet-style column letters and row numbers as one group translated to
	/// (left, top). It also records the listed columns and rows on the document, which the render
	/// override clears first. headerSize receives the corner cell's width and height so the caller
	/// can shift titles and content past the headings.
	/// </summary>
	private DrawingGroup BuildHeadings(float left, float top, float[] headerSize)
	{
		// Both bounds are inclusive, so a range from 2 to 4 adds columns 2, 3 and 4.
		for (int column = CurrentRange.Options.anop; column <= CurrentRange.Options.anor; column++)
		{
			Document.__n4523540f1504cd17100c4835.Add(column);
		}
		for (int row = CurrentRange.Options.anoo; row <= CurrentRange.Options.LastRow; row++)
		{
			Document.__n4ec9599fc203d176a301536c.Add(row);
		}
		DrawingGroup group = new DrawingGroup();
		SizeF cornerSize = CellFilter.acag(CurrentRange.Options.LastRow, Context.afos().tfd(), scaleFactors);
		float width = cornerSize.Width;
		float height = cornerSize.Height;
		headerSize[0] = width;
		headerSize[1] = height;
		BitmapSurface cell = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(0f, 0f, width, height), true);
		cell.__n454f63ac30c8322997ef025e(new PenStyle(Color.Black, 1f));
		((Container)group).__n454f63ac30c8322997ef025e((DrawingElement)cell);
		float x = width;
		// Scales the heading font by the vertical factor, with a minimum of 2; size 10 at scale
		// 0.15 gives 1.5, so 2 is used.
		FontDescriptor font = new FontDescriptor(Context.afos().tfd().xrd(), (int)Math.Max(Context.afos().tfd().xrg() * scaleFactors[1], 2d), Context.afos().tfd().xqk());
		for (int index = 0; index < Document.__n4523540f1504cd17100c4835.Count; index++)
		{
			int column = (int)Document.__n4523540f1504cd17100c4835[index];
			string label = DateConverter.avgp(column);
			width = (float)(Measurer.GetColumnWidthCharsRatio(column) * 72d * scaleFactors[0]);
			// Columns of near-zero width are skipped without advancing x, so they take no space in
			// the heading strip.
			if (width <= 0.001f)
			{
				continue;
			}
			cell = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(x, 0f, width, height), true);
			cell.__n454f63ac30c8322997ef025e(new PenStyle(Color.Black, 1f));
			((Container)group).__n454f63ac30c8322997ef025e((DrawingElement)cell);
			float textWidth = CellFilter.acag(label, Context.afos().tfd(), scaleFactors[1], 0);
			// Centers the label horizontally: a 50 pt cell with 20 pt of text starts the text 15
			// pt in. The baseline sits one scaled font metric above the cell's bottom edge.
			RenderedRun run = new RenderedRun(font.omd(), Color.Black, new PointF(x + (width - textWidth) / 2f, (float)(height - font.oma() * scaleFactors[1])), label);
			((Container)group).__n454f63ac30c8322997ef025e((DrawingElement)run);
			x += width;
		}
		// Row headers sit in the corner-width column, so width is reset after the column loop
		// changed it.
		width = cornerSize.Width;
		float y = height;
		for (int index = 0; index < Document.__n4ec9599fc203d176a301536c.Count; index++)
		{
			int row = (int)Document.__n4ec9599fc203d176a301536c[index];
			// Row indexes are zero-based, so row 0 is labeled "1".
			int rowNumber = row + 1;
			string label = rowNumber.ToString();
			float rowHeight = (float)(Measurer.GetColumnWidthInInches(row) * 72d * scaleFactors[1]);
			if (rowHeight <= 0.001f)
			{
				continue;
			}
			cell = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(0f, y, width, rowHeight), true);
			cell.__n454f63ac30c8322997ef025e(new PenStyle(Color.Black, 1f));
			((Container)group).__n454f63ac30c8322997ef025e((DrawingElement)cell);
			float textWidth = CellFilter.acag(label, Context.afos().tfd(), scaleFactors[1], 0);
			RenderedRun run = new RenderedRun(font.omd(), Color.Black, new PointF((width - textWidth) / 2f, (float)(y + rowHeight - font.oma() * scaleFactors[1])), label);
			((Container)group).__n454f63ac30c8322997ef025e((DrawingElement)run);
			y += rowHeight;
		}
		// Shifts the whole heading group by the given margin offset.
		group.__n454f63ac30c8322997ef025e(new Matrix2(1f, 0f, 0f, 1f, left, top));
		return group;
	}

	/// <summary>
	/// Renders this page range onto a new surface and then emits it. Element placement depends on
	/// the order of steps: headings and title bounds must exist before content is positioned.
	/// </summary>
	public override void __n454f63ac30c8322997ef025e(ChartExporter exporter)
	{
		evalContext.aosz((IFormatPart)new PageStateCommand(Context, true));
		Document = exporter;
		// isAborted is false only when the exporter is a WorkbookDocument.
		if (Document is WorkbookDocument)
		{
			isAborted = false;
		}
		else
		{
			isAborted = true;
		}
		DrawableBase surface = null;
		if (ExportSetting != null && ExportSetting.IsRegionClip)
		{
			surface = new DrawableBase((float)CurrentRange.PrintableArea.Width, (float)CurrentRange.PrintableArea.Height);
		}
		else if (ExportSetting != null && ExportSetting.SheetFitToPage)
		{
			// Margins are stored in centimeters and converted to points as cm × 72 / 2.54, so 2.54
			// cm becomes 72 pt.
			surface = new DrawableBase((float)CurrentRange.PrintableArea.Width + (float)CurrentRange.LeftMarginCm * 72f / 2.54f + (float)CurrentRange.RightMarginCm * 72f / 2.54f, (float)CurrentRange.PrintableArea.Height + (float)CurrentRange.TopMarginCm * 72f / 2.54f + (float)CurrentRange.BottomMarginCm * 72f / 2.54f);
		}
		else
		{
			surface = new DrawableBase((float)PageDimensions[0], (float)PageDimensions[1]);
		}
		base.__n454f63ac30c8322997ef025e(surface.__n9bdb2af6799204a299c60399());
		// Clears the exporter's column and row lists so BuildHeadings fills them with this page's
		// ranges only.
		exporter.__n4523540f1504cd17100c4835.Clear();
		exporter.__n4ec9599fc203d176a301536c.Clear();
		if (ExportSetting == null || !ExportSetting.IsRegionClip)
		{
			((Container)surface).__n454f63ac30c8322997ef025e((DrawingElement)BuildHeaderFooter());
		}
		EndColumn = CurrentRange.ColumnCount;
		EndRow = CurrentRange.BreakCount;
		StartColumn = CurrentRange.PageCount;
		MaxRow = CurrentRange.RowCount;
		RectangleF titleColumnBounds = default(RectangleF);
		RectangleF titleRowBounds = default(RectangleF);
		scaleFactors = CurrentRange.Scale;
		DrawingGroup titleColumns = BuildTitleColumns(ref titleColumnBounds);
		RectangleF clip = default(RectangleF);
		// Widens the title area by half a point on each side so edge strokes are not cut off by
		// the clip.
		clip.X = titleColumnBounds.X - 0.5f;
		clip.Y = titleColumnBounds.Y - 0.5f;
		clip.Width = titleColumnBounds.Width + 1f;
		clip.Height = titleColumnBounds.Height + 1f;
		titleColumns.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(clip));
		((Container)surface).__n454f63ac30c8322997ef025e((DrawingElement)titleColumns);
		DrawingGroup titleRows = BuildTitleRows(ref titleRowBounds);
		clip.X = titleRowBounds.X - 0.5f;
		clip.Y = titleRowBounds.Y - 0.5f;
		clip.Width = titleRowBounds.Width + 1f;
		clip.Height = titleRowBounds.Height + 1f;
		titleRows.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(clip));
		((Container)surface).__n454f63ac30c8322997ef025e((DrawingElement)titleRows);
		float[] headingSize = new float[2];
		DrawingGroup headings = null;
		if (Book.lpz().wio())
		{
			headings = BuildHeadings((float)CurrentRange.LeftMarginCm * 72f / 2.54f, (float)CurrentRange.TopMarginCm * 72f / 2.54f, headingSize);
		}
		// Title groups are moved only when they contain elements; they are placed at the top-left
		// margin past the heading strip.
		if (((Container)titleColumns).__n2ac878b0e2180616993b4b6a().Count > 0)
		{
			titleColumns.__n454f63ac30c8322997ef025e(new Matrix2());
			titleColumns.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb((float)CurrentRange.LeftMarginCm * 72f / 2.54f + headingSize[0], (float)CurrentRange.TopMarginCm * 72f / 2.54f + headingSize[1]);
		}
		if (((Container)titleRows).__n2ac878b0e2180616993b4b6a().Count > 0)
		{
			titleRows.__n454f63ac30c8322997ef025e(new Matrix2());
			// Title rows also start to the right of the title columns.
			titleRows.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb((float)CurrentRange.LeftMarginCm * 72f / 2.54f + titleColumnBounds.Width + headingSize[0], (float)CurrentRange.TopMarginCm * 72f / 2.54f + headingSize[1]);
		}
		// Moves every existing child of this drawable onto the new surface.
		foreach (Container child in base.__n2ac878b0e2180616993b4b6a())
		{
			((DrawingElement)child).__n454f63ac30c8322997ef025e((Container)surface);
			((Container)surface).__n454f63ac30c8322997ef025e((DrawingElement)child);
		}
		exporter.__nb17ef6d19c7a5b1ee83b907c = GetContentBounds();
		ChartExportAdapter adapter = (object)exporter as ChartExportAdapter;
		// An adapter's wrapped exporter receives the same content bounds, so the intersection test
		// below sees them.
		if (adapter != null)
		{
			((ChartExporter)adapter.__n4b227777d4dd1fc61c6f884f).__nb17ef6d19c7a5b1ee83b907c = GetContentBounds();
		}
		DrawingGroup content = BuildContentGroup();
		AddIntersectingGroups(Document, content);
		// Clips content to the printable area with 1.5 pt of padding on each side, with the width
		// capped at the smaller of the printable width and GutterWidth.
		content.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(new RectangleF(CurrentRange.PrintableArea.X - 1.5f, CurrentRange.PrintableArea.Y - 1.5f, (float)Math.Ceiling(Math.Min((double)CurrentRange.PrintableArea.Width, CurrentRange.GutterWidth)) + 3f, (float)Math.Ceiling((double)(CurrentRange.PrintableArea.Height + 3f)))));
		content.__n454f63ac30c8322997ef025e(new Matrix2());
		((Container)surface).__n454f63ac30c8322997ef025e((DrawingElement)content);
		// When lpa() is true, the content's right edge is aligned to the page's right margin;
		// otherwise its left edge goes to the left margin. Both cases then offset past the title
		// columns and headings.
		if (Book.lpa())
		{
			content.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(-CurrentRange.PrintableArea.Right - (float)CurrentRange.RightMarginCm * 72f / 2.54f + (float)PageWidthInches * 72f + titleColumnBounds.Width + headingSize[0], -CurrentRange.PrintableArea.Y + (float)CurrentRange.TopMarginCm * 72f / 2.54f + titleRowBounds.Height + headingSize[1]);
		}
		else
		{
			content.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(-CurrentRange.PrintableArea.X + (float)CurrentRange.LeftMarginCm * 72f / 2.54f + titleColumnBounds.Width + headingSize[0], -CurrentRange.PrintableArea.Y + (float)CurrentRange.TopMarginCm * 72f / 2.54f + titleRowBounds.Height + headingSize[1]);
		}
		if (headings != null)
		{
			// The headings clip and frame span headings, titles and content, so the border
			// encloses the whole printed block.
			headings.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(new RectangleF(-0.5f, -0.5f, titleColumnBounds.Width + headingSize[0] + (float)Math.Ceiling(Math.Min((double)CurrentRange.PrintableArea.Width, CurrentRange.GutterWidth)) + 1f, titleRowBounds.Height + (float)Math.Ceiling((double)(CurrentRange.PrintableArea.Height + 1f)) + headingSize[1])));
			BitmapSurface frame = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(0f, 0f, titleColumnBounds.Width + headingSize[0] + (float)Math.Ceiling(Math.Min((double)CurrentRange.PrintableArea.Width, CurrentRange.GutterWidth)), titleRowBounds.Height + (float)Math.Ceiling((double)CurrentRange.PrintableArea.Height) + headingSize[1]), true);
			frame.__n454f63ac30c8322997ef025e(new PenStyle(Color.Black));
			((Container)headings).__n454f63ac30c8322997ef025e((DrawingElement)frame);
			((Container)surface).__n454f63ac30c8322997ef025e((DrawingElement)headings);
		}
		AddEvaluationWatermark(surface);
		// Grouped mode copies each surface item into a new group at the same index and adds that
		// group to this drawable; other modes draw the surface straight to the document.
		if (PaperKind == ArgumentKind2.Grouped)
		{
			DrawingGroup copy = new DrawingGroup();
			ArrayList items = ((Container)surface).__n2ac878b0e2180616993b4b6a();
			for (int index = 0; index < items.Count; index++)
			{
				DrawingElement item = (DrawingElement)items[index];
				((Container)copy).__n454f63ac30c8322997ef025e(index, item.__n0fd42b3f73c448b34940b339());
			}
			base.__n454f63ac30c8322997ef025e((DrawingElement)copy);
		}
		else
		{
			((DrawingElement)surface).__n454f63ac30c8322997ef025e(Document);
		}
		// After emitting, clears the content's clip and detaches it from its parent.
		content.__n454f63ac30c8322997ef025e((BitmapSurface)null);
		((DrawingElement)content).__n454f63ac30c8322997ef025e((Container)null);
	}

	/// <summary>
	/// Sets the drawing offsets and gives the shared writer a new empty group, so each page's
	/// output starts clean before RenderPage runs.
	/// </summary>
	private void RenderPageAt(CellRange2 range, float x, float y)
	{
		offsetX = x;
		offsetY = y;
		Writer.ayuc = new DrawingGroup();
		RenderPage(range);
	}

	/// <summary>
	/// Inclusive at both ends: 5 is in [5, 9] and 9 is too, but 10 is not.
	/// </summary>
	private static bool IsInRange(int value, int start, int end)
	{
		if (start > value)
		{
			return false;
		}
		if (end < value)
		{
			return false;
		}
		return true;
	}
}
