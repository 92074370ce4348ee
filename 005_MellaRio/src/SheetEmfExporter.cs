/*
 * Renders one print page of a worksheet into a DrawingPage and writes it to a PageSink. The
 * constructor works out the paper and printable sizes in points from the page setup and export
 * settings. Export then builds the page in layers: sheet layers, repeated title columns and rows,
 * optional row and column headings, and the cell content, each clipped and translated. Cell
 * content is built row by row: BuildRowBlocks turns a row into CellBlock2 blocks, widened for
 * overflowing text and merged areas, RenderBlock draws each one through the shared EmfRenderState,
 * and PlaceShapes then adds pictures, charts and shapes. Most methods read and change the fields
 * offsetX, offsetY, scale and renderState, so they depend on the call order that Export uses.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Exporter for a single PrintPage of a sheet. Every drawing pass writes into renderState.Root and
/// returns that group, so each pass must finish before the next one replaces Root.
/// </summary>
internal class SheetEmfExporter : GraphicsContainer
{
    /// <summary>
    /// Upper bound for column indices in RenderRow's width loops, so a widened block stops adding
    /// columns at this index.
    /// </summary>
    internal const int MaxColumnIndex = 16383;
    internal const int CellPadding = 8;

    /// <summary>
    /// Shared static lock object: DrawShape takes it, so shapes from every exporter instance are
    /// drawn one at a time.
    /// </summary>
    internal static ArrayList SyncLock = new ArrayList();

    internal CellFormat3 sheet;
    internal WorkbookContext2 workbook;
    internal PrintPage pageInfo;
    internal int startRow;
    internal int startColumn;
    /// <summary>
    /// Drawing state shared by every pass. Its position (X, Y), size, scale and per-pass
    /// collections are reset or overwritten by each pass before it draws.
    /// </summary>
    private EmfRenderState renderState;
    /// <summary>
    /// Origin of the current cell pass in page coordinates, set by RenderRange and zeroed by the
    /// title passes. PlaceShapes starts shape positions here.
    /// </summary>
    private float offsetY;
    private float offsetX;
    private double columnOffset;
    internal double pageWidthInches;
    internal double pageHeightInches;
    internal double contentWidth;
    internal double contentHeight;
    private AnimationStep defaultFormat;
    /// <summary>
    /// Horizontal factor at index 0 and vertical at index 1. It is multiplied into every width and
    /// height. It starts at 1,1 and Export replaces it with pageInfo.Scale before the title,
    /// heading and content passes.
    /// </summary>
    private double[] scale = new double[2];
    private SheetRenderer sheetRenderer;
    private ArrayList mergedRanges;
    /// <summary>
    /// Title range set from pageInfo in Export and the Build methods. A value of -1 means no
    /// repeated titles, and the title builders check for it.
    /// </summary>
    public int firstRow = -1;
    public int lastRow;
    public int firstColumn = -1;
    public int lastColumn;
    private WorkbookContext context;
    private ArrayList pictures = new ArrayList();
    /// <summary>
    /// Encoded image streams keyed by image index. GetImageStream fills it and rewinds a stream
    /// before returning it again, so callers share one stream object per image.
    /// </summary>
    private Hashtable imageCache;
    private double standardWidth;
    /// <summary>
    /// Page offset, created as zero here and again in the constructor.
    /// </summary>
    private SizeF pageOffset = new SizeF(0f, 0f);
    private int headerOffset;
    private Grid grid;
    /// <summary>
    /// Hyperlink-to-cell lookup. It is searched by key in ApplyBlockStyle and PlaceLinkedImage and
    /// by value in BuildCellBlock, so the same hyperlinked cells can be found from either side.
    /// </summary>
    internal Hashtable shapeMap;
    /// <summary>
    /// Filled with LinkArea entries, keyed by cell or by shape node, for links whose target is a
    /// cell in shapeMap.
    /// </summary>
    internal Hashtable groupMap;
    /// <summary>
    /// Maps a linked-to cell to a string built from its page index and its position on that page,
    /// measured from the page's lower edge.
    /// </summary>
    internal Hashtable cellTextMap;
    /// <summary>
    /// Maps a shape node or a source cell to the target cell of its internal link.
    /// </summary>
    internal Hashtable shapeNodeMap;
    private int sheetIndex;
    internal int minRow;
    internal int maxRow;
    internal int minColumn;
    internal int maxColumn;
    internal int viewMinRow;
    internal int viewMinColumn;
    /// <summary>
    /// Paper width and height in points, computed from the page size in inches by the constructor.
    /// </summary>
    internal double[] pageSizePoints = new double[2];
    private ArrayList printPages;
    /// <summary>
    /// Print range of the page. BuildTitleColumns and BuildTitleRows compare the title ranges with
    /// it, and it is passed when cell formats are resolved.
    /// </summary>
    private CellRange2 printArea;
    /// <summary>
    /// Font holder whose name is the workbook's default font, or FontDefaults.DefaultName when that
    /// is unset. The instance ApplyFallbackFonts tries it as the second fallback.
    /// </summary>
    internal ContentItem contentBuilder;
    internal ConverterSetting exportSettings;
    internal PageSink page;
    internal ImageFormat imageFormat = ImageFormat.Emf;
    /// <summary>
    /// Options object whose formatter is set in Export and then given a width and angle for each
    /// block in BuildRowBlocks before the cell's format part is read.
    /// </summary>
    private ExportOptions exportOptions = new ExportOptions();
    private InternalLicense internalLicense;
    private bool isPlainPage;

    internal InternalLicense LicenseInfo
    {
        get { return internalLicense; }
        set { internalLicense = value; }
    }

    /// <summary>
    /// Takes the sheet, the page to render and the page list, and derives every size from them.
    /// Paper size starts from the page setup. With region clipping it becomes exactly the page
    /// bounds; with fit-to-page it becomes the bounds plus the setup margins. The printable content
    /// size is the paper size minus those margins, in points.
    /// </summary>
    internal SheetEmfExporter(CellFormat3 sheet, PrintPage pageInfo, int startRow, int startColumn, ArrayList printPages, ConverterSetting exportSettings, RenderDevice device)
    {
        this.sheet = sheet;
        this.pageInfo = pageInfo;
        printArea = this.pageInfo.Range;
        this.startRow = startRow;
        this.startColumn = startColumn;
        workbook = sheet.GetWorkbook();
        context = workbook.GetContext();
        grid = this.sheet.GetGrid();
        // Starts at unit scale; Export replaces this array with pageInfo.Scale before the scaled
        // passes run.
        scale = new double[] { 1d, 1d };
        standardWidth = workbook.GetContext().GetStandardWidth();
        imageCache = new Hashtable();
        defaultFormat = workbook.GetContext().GetDefaultFormat();
        imageCache = new Hashtable();
        pageOffset = new SizeF(0f, 0f);
        viewMinRow = pageInfo.ViewMinRow;
        viewMinColumn = pageInfo.ViewMinColumn;
        minColumn = pageInfo.MinColumn;
        maxColumn = pageInfo.MaxColumn;
        headerOffset = -(workbook.GetContext().GetHeaderHeight() + workbook.GetContext().GetHeaderSpacing() + 2);
        renderState = new EmfRenderState(device);
        sheetRenderer = new SheetRenderer(workbook, renderState);
        this.printPages = printPages;
        pictures = pageInfo.Pictures;
        this.exportSettings = exportSettings;
        // Fills pageWidthInches and pageHeightInches from the sheet's page setup. The branches
        // below may replace both values.
        SheetMetrics.GetPaperSize(this.sheet.GetPageSetup(), out pageWidthInches, out pageHeightInches);

        // Region clip: the paper is exactly the page bounds, converted from points to inches at 72
        // per inch. For example, bounds of 360 by 216 points give a 5 by 3 inch page.
        if (this.exportSettings != null && this.exportSettings.IsRegionClip)
        {
            pageWidthInches = pageInfo.Bounds.Width / 72f;
            pageHeightInches = pageInfo.Bounds.Height / 72f;
        }
        else if (this.exportSettings != null && this.exportSettings.SheetFitToPage)
        {
            // Fit to page: the bounds in inches plus the setup's left and right margins, which are
            // added as inches here. For example, 432 points (6 in) plus margins of 0.75 and 0.75
            // gives 7.5 in.
            pageWidthInches = pageInfo.Bounds.Width / 72f + (this.sheet.GetPageSetup().GetLeftMargin() + this.sheet.GetPageSetup().GetRightMargin());
            pageHeightInches = pageInfo.Bounds.Height / 72f + (this.sheet.GetPageSetup().GetTopMargin() + this.sheet.GetPageSetup().GetBottomMargin());
        }

        pageSizePoints[0] = pageWidthInches * 72d;
        pageSizePoints[1] = pageHeightInches * 72d;
        // Printable width in points: paper minus both margins. For example, 8.5 in paper with 0.7
        // in margins gives (8.5 - 1.4) * 72 = 511.2.
        contentWidth = (pageWidthInches - (this.sheet.GetPageSetup().GetLeftMargin() + this.sheet.GetPageSetup().GetRightMargin())) * 72d;
        contentHeight = (pageHeightInches - (this.sheet.GetPageSetup().GetTopMargin() + this.sheet.GetPageSetup().GetBottomMargin())) * 72d;
        mergedRanges = this.pageInfo.MergedRanges;
        contentBuilder = new ContentItem((WorkbookContext)null, null);
        // Picks the workbook's default font name when it is non-empty, otherwise the library
        // default.
        if (workbook.GetSettings().DefaultFontName != null && workbook.GetSettings().DefaultFontName.Length > 0)
        {
            contentBuilder.SetName(workbook.GetSettings().DefaultFontName);
        }
        else
        {
            contentBuilder.SetName(FontDefaults.DefaultName);
        }
        // Writes the chosen name back, so after construction the workbook settings hold the same
        // name as contentBuilder.
        workbook.GetSettings().DefaultFontName = contentBuilder.GetName();
    }

    private void CheckLicense(DrawingPage drawingPage)
    {
        LicenseType licenseType = default(LicenseType);
        if (internalLicense != null && LicenseChecker.IsValid(internalLicense))
        {
            licenseType = (LicenseType)2;
        }
        else
        {
            System.ComponentModel.License license = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out license);
            licenseType = LicenseChecker.GetLicenseType(license);
        }
    }

    /// <summary>
    /// Copies into content each non-null group of the target whose bounds intersect the target's
    /// Bounds. Export sets target.Bounds to the page bounds just before calling this, so only
    /// groups that overlap the current page are included.
    /// </summary>
    private static void AddIntersectingGroups(PageSink target, DrawingGroup content)
    {
        Rectangle2 bounds = target.Bounds;
        for (int i = 0; i < target.Groups.Count; i++)
        {
            if (target.Groups[i] == null)
            {
                continue;
            }
            DrawingGroup group = (DrawingGroup)target.Groups[i];
            if (group == null)
            {
                continue;
            }
            if (group.GetBounds().IntersectsWith(bounds))
            {
                content.Add(group);
            }
        }
    }

    /// <summary>
    /// Builds the printed row-number and column-letter headings for the page range. It records
    /// every column and row index in the page's header lists. The corner cell is sized by
    /// GetHeaderSize for the page's last row, and its width and height are written to size so
    /// Export can shift the title strips and content past the headings. Each visible column gets a
    /// framed, centred letter label to the right of the corner. Each visible row gets a framed,
    /// centred number below it. The whole group is then moved to the left and top position given.
    /// </summary>
    private DrawingGroup BuildHeadings(float left, float top, float[] size)
    {
        for (int column = pageInfo.Range.FirstColumn; column <= pageInfo.Range.LastColumn; column++)
        {
            page.ColumnHeaders.Add(column);
        }
        for (int row = pageInfo.Range.FirstRow; row <= pageInfo.Range.LastRow; row++)
        {
            page.RowHeaders.Add(row);
        }

        DrawingGroup group = new DrawingGroup();
        // The size is taken for the last row of the range, presumably because its number is the
        // widest label. The width becomes the row-label column and the height becomes the
        // column-label row.
        SizeF cornerSize = SheetMetrics.GetHeaderSize(pageInfo.Range.LastRow, workbook.GetContext().GetDefaultFont(), scale);
        float width = cornerSize.Width;
        float height = cornerSize.Height;
        size[0] = width;
        size[1] = height;
        ClipRegion frame = ClipRegion.Create(new RectangleF(0f, 0f, width, height), true);
        frame.SetPen(new StrokeStyle(Color.Black, 1f));
        group.Add(frame);
        float x = width;
        ContentItem defaultFont = workbook.GetContext().GetDefaultFont();
        // Label font size is the default font size times the vertical scale, with a minimum of 2.
        // For example, 10 pt at scale 0.5 gives 5, and at scale 0.1 gives 1, which is raised to 2.
        FontInfo font = new FontInfo(defaultFont.GetName(), (int)Math.Max(defaultFont.GetSize() * scale[1], 2d), defaultFont.GetStyle());

        for (int index = 0; index < page.ColumnHeaders.Count; index++)
        {
            int column = (int)page.ColumnHeaders[index];
            string name = AddressParser.GetColumnName(column);
            // Column widths are multiplied by 72 and the horizontal scale to get points. Widths of
            // 0.001 or less count as hidden and are skipped, so a hidden column leaves no empty
            // frame.
            width = (float)(grid.GetColumnWidth(column) * 72d * scale[0]);
            if (width <= 0.001f)
            {
                continue;
            }
            frame = ClipRegion.Create(new RectangleF(x, 0f, width, height), true);
            frame.SetPen(new StrokeStyle(Color.Black, 1f));
            group.Add(frame);
            float textWidth = SheetMetrics.MeasureText(name, workbook.GetContext().GetDefaultFont(), scale[1], 0);
            // Centres the label: for a 60-point column and a 10-point label the text starts 25
            // points in. The baseline sits at the frame's bottom minus the scaled font descent.
            TextElement text = new TextElement(font.GetFont(), Color.Black, new PointF(x + (width - textWidth) / 2f, (float)(height - font.GetDescent() * scale[1])), name);
            group.Add(text);
            x += width;
        }

        // Row labels use the corner width, not the last column width, because the variable was
        // reused in the column loop.
        width = cornerSize.Width;
        float y = height;
        for (int index = 0; index < page.RowHeaders.Count; index++)
        {
            int row = (int)page.RowHeaders[index];
            // Row labels are one-based, so row index 0 is printed as 1.
            string number = (row + 1).ToString();
            float rowHeight = (float)(grid.GetRowHeight(row) * 72d * scale[1]);
            if (rowHeight <= 0.001f)
            {
                continue;
            }
            frame = ClipRegion.Create(new RectangleF(0f, y, width, rowHeight), true);
            frame.SetPen(new StrokeStyle(Color.Black, 1f));
            group.Add(frame);
            float textWidth = SheetMetrics.MeasureText(number, workbook.GetContext().GetDefaultFont(), scale[1], 0);
            TextElement text = new TextElement(font.GetFont(), Color.Black, new PointF((width - textWidth) / 2f, (float)(y + rowHeight - font.GetDescent() * scale[1])), number);
            group.Add(text);
            y += rowHeight;
        }

        // Moves the finished headings to the given position, which Export passes as the left and
        // top margins converted to points.
        group.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, left, top));
        return group;
    }

    /// <summary>
    /// Builds the whole page and renders it to target. It sets the page size, optionally draws
    /// sheet layers, and builds the title-column and title-row strips with half-point padded clips.
    /// It adds headings when the setup prints them and moves every part past the margins, headings
    /// and title strips. It then adds this container's own elements and the clipped cell content,
    /// positioned left-to-right or right-to-left. Finally it renders to the sink and detaches the
    /// content group. The headings and title strips must be built before the translations below,
    /// because the translations use their sizes.
    /// </summary>
    public override void Export(PageSink target)
    {
        // The formatter produces cell display text. BuildRowBlocks later sets its available width
        // and angle for each block.
        exportOptions.SetFormatter(new CellTextFormatter(workbook, true));
        page = target;
        if (!(page is PreviewPageSink))
        {
            isPlainPage = true;
        }
        else
        {
            isPlainPage = false;
        }

        DrawingPage drawingPage = null;
        // Page size: the bare bounds for region clips; the bounds plus all four margins for
        // fit-to-page; otherwise the paper size. pageInfo margins are multiplied by 72/2.54, which
        // converts centimetres to points. For example, a 500-point width with 1.9 cm margins on
        // each side gives about 500 + 2 * 53.86 = 607.7.
        if (exportSettings != null && exportSettings.IsRegionClip)
        {
            drawingPage = new DrawingPage((float)pageInfo.Bounds.Width, (float)pageInfo.Bounds.Height);
        }
        else if (exportSettings != null && exportSettings.SheetFitToPage)
        {
            drawingPage = new DrawingPage((float)pageInfo.Bounds.Width + (float)pageInfo.LeftMargin * 72f / 2.54f + (float)pageInfo.RightMargin * 72f / 2.54f,
                (float)pageInfo.Bounds.Height + (float)pageInfo.TopMargin * 72f / 2.54f + (float)pageInfo.BottomMargin * 72f / 2.54f);
        }
        else
        {
            drawingPage = new DrawingPage((float)pageSizePoints[0], (float)pageSizePoints[1]);
        }

        // The header lists are cleared so that only indices added by this page's title and heading
        // passes remain.
        target.ColumnHeaders.Clear();
        target.RowHeaders.Clear();
        // Sheet-level layers are drawn only when the page is not clipped to a region.
        if (!exportSettings.IsRegionClip)
        {
            drawingPage.Add(RenderSheetLayers());
        }

        // Title ranges are copied from the page before BuildTitleColumns and BuildTitleRows read
        // them.
        firstColumn = pageInfo.TitleFirstColumn;
        lastColumn = pageInfo.TitleLastColumn;
        firstRow = pageInfo.TitleFirstRow;
        lastRow = pageInfo.TitleLastRow;
        RectangleF columnBounds = default(RectangleF);
        RectangleF rowBounds = default(RectangleF);
        // The page's scale must be set before the title passes, because they multiply every width
        // and height by it.
        scale = pageInfo.Scale;

        // The strip's clip is its bounds grown by half a point on every side, so strokes on the
        // edges are not cut. For example, bounds 0,0,100,200 give a clip of -0.5,-0.5,101,201.
        DrawingGroup titleColumns = BuildTitleColumns(ref columnBounds);
        RectangleF clip = default(RectangleF);
        clip.X = columnBounds.X - 0.5f;
        clip.Y = columnBounds.Y - 0.5f;
        clip.Width = columnBounds.Width + 1f;
        clip.Height = columnBounds.Height + 1f;
        titleColumns.SetClip(new ClipRegion(clip));
        drawingPage.Add(titleColumns);

        DrawingGroup titleRows = BuildTitleRows(ref rowBounds);
        clip.X = rowBounds.X - 0.5f;
        clip.Y = rowBounds.Y - 0.5f;
        clip.Width = rowBounds.Width + 1f;
        clip.Height = rowBounds.Height + 1f;
        titleRows.SetClip(new ClipRegion(clip));
        drawingPage.Add(titleRows);

        // headingSize stays 0,0 when headings are off, so the translations below add nothing for
        // them.
        float[] headingSize = new float[2];
        DrawingGroup headings = null;
        if (sheet.GetPageSetup().PrintHeadings())
        {
            headings = BuildHeadings((float)pageInfo.LeftMargin * 72f / 2.54f, (float)pageInfo.TopMargin * 72f / 2.54f, headingSize);
        }

        // Title columns sit at the top-left margin corner, just past the headings. Title rows are
        // shifted a further columnBounds.Width to the right of them.
        if (titleColumns.GetElements().Count > 0)
        {
            titleColumns.SetTransform(new TransformMatrix());
            titleColumns.GetTransform().Translate((float)pageInfo.LeftMargin * 72f / 2.54f + headingSize[0], (float)pageInfo.TopMargin * 72f / 2.54f + headingSize[1]);
        }
        if (titleRows.GetElements().Count > 0)
        {
            titleRows.SetTransform(new TransformMatrix());
            titleRows.GetTransform().Translate((float)pageInfo.LeftMargin * 72f / 2.54f + columnBounds.Width + headingSize[0], (float)pageInfo.TopMargin * 72f / 2.54f + headingSize[1]);
        }

        // Moves this container's child elements onto the drawing page and reparents them to it.
        foreach (GraphicsContainer element in base.GetElements())
        {
            ((DrawingElement)element).SetParent(drawingPage);
            drawingPage.Add((DrawingElement)element);
        }

        // target.Bounds must be set before AddIntersectingGroups, which tests against it.
        target.Bounds = CreatePageBounds();
        DrawingGroup sheetContent = CreateSheetContent();
        AddIntersectingGroups(page, sheetContent);
        // Content clip: the width is the smaller of the page width and the content width, rounded
        // up, plus one point; the height is the bounds height plus one point, rounded up. For
        // example, Bounds.Width 540.3 with ContentWidth 520 gives 521.
        sheetContent.SetClip(new ClipRegion(new RectangleF(pageInfo.Bounds.X - 0.5f, pageInfo.Bounds.Y - 0.5f,
            (float)Math.Ceiling(Math.Min((double)pageInfo.Bounds.Width, pageInfo.ContentWidth)) + 1f,
            (float)Math.Ceiling((double)(pageInfo.Bounds.Height + 1f)))));
        sheetContent.SetTransform(new TransformMatrix());
        drawingPage.Add(sheetContent);

        // Left-to-right: subtracts Bounds.X and Bounds.Y so the page's first cell lands at the
        // margin, after the title strip and headings. For example, Bounds.X 300 with a 1.9 cm left
        // margin (53.86 pt) and no titles or headings gives a shift of -246.14.
        if (!sheet.IsRightToLeft())
        {
            sheetContent.GetTransform().Translate(-pageInfo.Bounds.X + (float)pageInfo.LeftMargin * 72f / 2.54f + columnBounds.Width + headingSize[0],
                -pageInfo.Bounds.Y + (float)pageInfo.TopMargin * 72f / 2.54f + rowBounds.Height + headingSize[1]);
        }
        else
        {
            sheetContent.GetTransform().Translate(-pageInfo.Bounds.Right - (float)pageInfo.RightMargin * 72f / 2.54f + (float)pageWidthInches * 72f + columnBounds.Width + headingSize[0],
                -pageInfo.Bounds.Y + (float)pageInfo.TopMargin * 72f / 2.54f + rowBounds.Height + headingSize[1]);
        }

        // Headings are clipped to the full printed area (headings, title columns and content), and
        // a black border is drawn around that same area, without the extra point.
        if (headings != null)
        {
            headings.SetClip(new ClipRegion(new RectangleF(-0.5f, -0.5f,
                columnBounds.Width + headingSize[0] + (float)Math.Ceiling(Math.Min((double)pageInfo.Bounds.Width, pageInfo.ContentWidth)) + 1f,
                rowBounds.Height + (float)Math.Ceiling((double)(pageInfo.Bounds.Height + 1f)) + headingSize[1])));
            ClipRegion border = ClipRegion.Create(new RectangleF(0f, 0f,
                columnBounds.Width + headingSize[0] + (float)Math.Ceiling(Math.Min((double)pageInfo.Bounds.Width, pageInfo.ContentWidth)),
                rowBounds.Height + (float)Math.Ceiling((double)pageInfo.Bounds.Height) + headingSize[1]), true);
            border.SetPen(new StrokeStyle(Color.Black));
            headings.Add(border);
            drawingPage.Add(headings);
        }

        CheckLicense(drawingPage);
        // Everything added to drawingPage is written to the sink here, so every layer must be
        // added before this call.
        drawingPage.RenderTo(page);
        // Detaches sheetContent from drawingPage by clearing its clip and its parent.
        sheetContent.SetClip((ClipRegion)null);
        ((DrawingElement)sheetContent).SetParent((GraphicsContainer)null);
    }

    /// <summary>
    /// Sets the pass origin, gives renderState a new root group and renders the range into it.
    /// Callers read the result from renderState.Root.
    /// </summary>
    private void RenderRange(CellRange2 range, float x, float y)
    {
        offsetX = x;
        offsetY = y;
        renderState.Root = new DrawingGroup();
        RenderCells(range);
    }

    /// <summary>
    /// Renders every cell in the range. It first resets renderState's range, grid, collections and
    /// position. It then draws each row, moving Y down by the row's scaled height. After that it
    /// places shapes and draws the layers: backgrounds, then cell borders, then gridlines, then the
    /// flush at the origin, then shapes. Complete is called last.
    /// </summary>
    private void RenderCells(CellRange2 range)
    {
        int first = range.FirstRow;
        int last = range.LastRow;
        int firstCol = range.FirstColumn;
        int lastCol = range.LastColumn;
        columnOffset = 0d;
        renderState.FirstRow = first;
        renderState.FirstColumn = firstCol;
        renderState.LastRow = last;
        renderState.LastColumn = lastCol;
        renderState.Grid = sheet.GetGrid();
        renderState.ResetRows();
        renderState.ResetColumns();
        renderState.ResetCells();
        renderState.ResetShapes();
        renderState.IsTitlePass = false;
        renderState.Y = offsetY;
        renderState.X = offsetX;
        renderState.Scale = scale;

        // Counts consecutive zero-height rows: only the first row of a hidden run is rendered. For
        // example, with rows 4-6 hidden, row 4 is rendered with no Y advance, rows 5 and 6 are
        // skipped, and the count resets at row 7.
        int hiddenCount = 0;
        for (int row = first; row <= last; row++)
        {
            float height = (float)scale[1] * (float)grid.GetRowHeightPoints(row);
            if (height != 0f)
            {
                hiddenCount = 0;
            }
            else
            {
                hiddenCount++;
                if (hiddenCount > 1)
                {
                    continue;
                }
            }
            RenderRow(row, first, firstCol, last, lastCol);
            renderState.Y += height;
        }

        // Shapes are placed after all rows so their positions can be computed from the same
        // offsets and row heights.
        range = PlaceShapes(range, false);
        renderState.DrawBackgrounds(offsetX, offsetY, this);
        renderState.DrawCellBorders(offsetX, offsetY, this);
        renderState.DrawGridlines();
        renderState.FlushAt(offsetX, offsetY);
        renderState.DrawShapes();
        renderState.Complete();
    }

    /// <summary>
    /// Places floating shapes and in-cell pictures for a range. For each printable shape node in
    /// the range, the position starts at the pass origin. It moves down by the heights of rows
    /// between the range's first row and the node's first row, or up for nodes anchored above the
    /// range, and the same is done for columns. Title passes always draw the node. The normal pass
    /// draws a node at most once, using IsDrawn, and only when its cell rectangle overlaps the
    /// range. In-cell pictures of this sheet are drawn at their cell, sized to it, as EMF. The
    /// range is returned unchanged.
    /// </summary>
    private CellRange2 PlaceShapes(CellRange2 range, bool titlePass)
    {
        double x = 0d;
        double y = 0d;
        if (pictures != null)
        {
            foreach (ShapeNode node in pictures)
            {
                if (!SheetMetrics.IsShapeInRange(node, range, sheetIndex))
                {
                    continue;
                }
                renderState.ActiveBlock = null;
                if (!node.GetShape().IsPrintable())
                {
                    continue;
                }
                x = offsetX;
                y = offsetY;
                // For example, with the range starting at row 10, a node at row 12 and rows of
                // 0.25 in at scale 1, y moves down by 2 * 18 = 36 points.
                for (int row = range.FirstRow; row < node.GetFirstRow(); row++)
                {
                    y += grid.GetRowHeight(row) * 72d * scale[1];
                }
                // Nodes anchored above the range get a negative offset, by subtracting the rows
                // from the node's first row up to the row before the range.
                if (node.GetFirstRow() < range.FirstRow)
                {
                    for (int row = range.FirstRow - 1; row >= node.GetFirstRow(); row--)
                    {
                        y -= grid.GetRowHeight(row) * 72d * scale[1];
                    }
                }
                renderState.Y = (float)y;
                for (int column = range.FirstColumn; column < node.GetFirstColumn(); column++)
                {
                    x += grid.GetColumnWidth(column) * 72d * scale[0];
                }
                if (node.GetFirstColumn() < range.FirstColumn)
                {
                    for (int column = range.FirstColumn - 1; column >= node.GetFirstColumn(); column--)
                    {
                        x -= grid.GetColumnWidth(column) * 72d * scale[0];
                    }
                }
                renderState.X = (float)x;

                if (titlePass)
                {
                    DrawShape(node, titlePass);
                }
                else if (!node.IsDrawn)
                {
                    // Cell rectangles use columns as X and rows as Y, with inclusive counts:
                    // columns 2 to 4 give a width of 3.
                    Rectangle shapeCells = new Rectangle(node.GetFirstColumn(), node.GetFirstRow(), node.GetLastColumn() - node.GetFirstColumn() + 1, node.GetLastRow() - node.GetFirstRow() + 1);
                    Rectangle rangeCells = new Rectangle(range.FirstColumn, range.FirstRow, range.LastColumn - range.FirstColumn + 1, range.LastRow - range.FirstRow + 1);
                    if (rangeCells.IntersectsWith(shapeCells))
                    {
                        DrawShape(node, titlePass);
                        // Marking the node drawn stops a later page pass from drawing it again.
                        node.IsDrawn = true;
                    }
                }
            }
        }

        if (sheet.GetPictureGroups() == null || sheet.GetPictureGroups().Count <= 0)
        {
            return range;
        }
        for (int groupIndex = 0; groupIndex < sheet.GetPictureGroups().Count; groupIndex++)
        {
            PictureGroup group = sheet.GetPictureGroups().GetItem(groupIndex);
            PictureList items = group.GetItems();
            // Picture groups are matched to this sheet by name.
            if (items.GetWorksheet().GetName() != sheet.GetName())
            {
                continue;
            }
            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                CellPicture picture = items.GetItem(itemIndex);
                // Only pictures whose cell lies inside the range are drawn.
                if (picture.GetRow() < range.FirstRow || picture.GetRow() > range.LastRow
                    || picture.GetColumn() < range.FirstColumn || picture.GetColumn() > range.LastColumn)
                {
                    continue;
                }
                x = offsetX;
                y = offsetY;
                for (int row = range.FirstRow; row < picture.GetRow(); row++)
                {
                    y += grid.GetRowHeight(row) * 72d * scale[1];
                }
                for (int column = range.FirstColumn; column < picture.GetColumn(); column++)
                {
                    x += grid.GetColumnWidth(column) * 72d * scale[0];
                }
                // The picture fills exactly its anchor cell's scaled width and height.
                float width = (float)(grid.GetColumnWidth(picture.GetColumn()) * 72d * scale[0]);
                float height = (float)(grid.GetRowHeight(picture.GetRow()) * 72d * scale[1]);
                ConverterSetting settings = new ConverterSetting();
                settings.ImageFormat = ImageFormat.Emf;
                MemoryStream stream = new MemoryStream();
                picture.Save(stream, settings);
                PictureShape2 shape = PictureShape2.Create(new PointF((float)x, (float)y), new SizeF(width, height), stream);
                renderState.AddElement(shape);
            }
        }
        return range;
    }

    /// <summary>
    /// Draws one row of blocks. Each block's X is the pass origin plus the widths of the columns
    /// before its first cell. Its width and pixel width are summed over the columns it covers. The
    /// position is mirrored for right-to-left sheets. Every block is recorded in DrawnCells,
    /// including blocks that are not drawn.
    /// </summary>
    private void RenderRow(int row, int fromRow, int fromColumn, int toRow, int toColumn)
    {
        renderState.Owner = this;
        ArrayList blocks = BuildRowBlocks(row, fromRow, fromColumn, toRow, toColumn);
        foreach (CellBlock2 block in blocks)
        {
            float x = offsetX;
            float leading = 0f;
            int firstCell = block.GetColumn();
            // A negative Direction means ExtendLeft made the block overflow to the left, so the
            // first cell is column - (span - 1), with a minimum of 0. For example, column 7 with
            // span 3 gives 5.
            if (block.Direction < 0)
            {
                firstCell = block.GetColumn() - (block.GetColumnSpan() - 1);
                if (firstCell < 0)
                {
                    firstCell = 0;
                }
            }
            for (int column = fromColumn; column < firstCell; column++)
            {
                leading += (float)grid.GetColumnWidth(column) * 72f * (float)scale[0];
            }
            renderState.Width = 0f;
            renderState.PixelWidth = 0;
            if (block.Direction > 0)
            {
                // Rightward blocks add one column to the loop bound for each hidden column met, so
                // the span counts only visible columns. For example, a block at column 2 with span
                // 2 and column 3 hidden covers columns 2, 3 and 4.
                int hidden = 0;
                for (int column = firstCell; column < block.GetColumn() + block.GetColumnSpan() + hidden && column <= MaxColumnIndex; column++)
                {
                    if (grid.GetColumnPixelWidth(column) == 0)
                    {
                        hidden++;
                    }
                    renderState.Width += (float)grid.GetColumnWidth(column) * 72f * (float)scale[0];
                    renderState.PixelWidth += grid.GetColumnPixelWidth(column);
                }
            }
            else
            {
                for (int column = firstCell; column <= block.GetColumn() && column <= MaxColumnIndex; column++)
                {
                    renderState.Width += (float)grid.GetColumnWidth(column) * 72f * (float)scale[0];
                    renderState.PixelWidth += grid.GetColumnPixelWidth(column);
                }
            }

            x += leading;
            if (firstColumn > 0 && fromColumn > firstColumn)
            {
                x += (float)columnOffset;
            }
            if (!sheet.IsRightToLeft())
            {
                renderState.X = x;
            }
            else
            {
                // Mirrors within the page bounds: with bounds 0 to 500, x 100 and width 60, X
                // becomes 500 - 100 - 60 + 1 = 341.
                renderState.X = pageInfo.Bounds.Right - (x - pageInfo.Bounds.Left) - renderState.Width + 1f;
            }

            // Covered blocks and blocks with no visible pixels are not drawn, but they are still
            // recorded below.
            if (HasVisibleWidth(grid, block))
            {
                RenderBlock(block);
            }

            // Key packs row and column as row * 1024 + column. For example, row 3, column 5 gives
            // 3077. The first block stored under a key is kept.
            int key = (block.GetRow() << 10) + block.GetColumn();
            if (!renderState.DrawnCells.Contains(key))
            {
                renderState.DrawnCells[key] = block;
            }
        }
    }

    /// <summary>
    /// Returns true only for a non-null, uncovered block whose columns, walked from its column in
    /// its Direction for its span, have a total pixel width above zero.
    /// </summary>
    private static bool HasVisibleWidth(Grid grid, CellBlock2 block)
    {
        if (block == null)
        {
            return false;
        }
        if (block.IsCovered())
        {
            return false;
        }
        double width = 0d;
        int column = block.GetColumn();
        for (int i = 0; i < block.GetColumnSpan(); i++)
        {
            width += grid.GetColumnPixelWidth(column);
            column += block.Direction;
        }
        return width > 0d;
    }

    /// <summary>
    /// For each run, makes sure it has a font, and if that font cannot render the run's text,
    /// assigns a copy with a different name. The fallback order is the normal style's default font,
    /// then fallbackName, then FontDefaults.DefaultName. The copy keeps the run's size, style and
    /// colour, and the run's old font object is left unchanged.
    /// </summary>
    public static void ApplyFallbackFonts(ArrayList runs, WorkbookContext2 workbook, string fallbackName)
    {
        foreach (Entity run in runs)
        {
            if (run.Font == null)
            {
                run.Font = new ContentItem(workbook.GetContext(), null);
            }
            if (FontManager.CanRender(run.Font.GetName(), run.Font.GetStyle(), run.Text))
            {
                continue;
            }
            ContentItem defaultFont = workbook.GetNormalStyle().GetDefaultFont();
            ContentItem font = new ContentItem(workbook.GetContext(), null);
            font.CopyFrom(run.Font);
            if (FontManager.CanRender(defaultFont.GetName(), run.Font.GetStyle(), run.Text))
            {
                font.SetName(defaultFont.GetName());
            }
            else if (FontManager.CanRender(fallbackName, run.Font.GetStyle(), run.Text))
            {
                font.SetName(fallbackName);
            }
            else
            {
                font.SetName(FontDefaults.DefaultName);
            }
            run.Font = font;
        }
    }

    /// <summary>
    /// Builds block.Text by joining every run's text, including runs skipped below, and gives
    /// fallback fonts to runs with non-ASCII text that their font cannot render. Runs containing
    /// only characters up to 127 are never checked. The fallback order is the normal style's
    /// default font, then contentBuilder's name, then FontDefaults.DefaultName. For example, runs
    /// "Total " and "税" give the Text "Total 税", and only the second run is checked.
    /// </summary>
    private void ApplyFallbackFonts(CellBlock2 block)
    {
        foreach (Entity run in block.GetTextRuns())
        {
            block.Text += run.Text;
            if (run.Font == null)
            {
                run.Font = new ContentItem(workbook.GetContext(), null);
            }
            bool hasWideChars = false;
            if (string.IsNullOrEmpty(run.Text))
            {
                continue;
            }
            for (int i = 0; i < run.Text.Length; i++)
            {
                if (run.Text[i] > 127)
                {
                    hasWideChars = true;
                    break;
                }
            }
            if (!hasWideChars)
            {
                continue;
            }
            if (FontManager.CanRender(run.Font.GetName(), run.Font.GetStyle(), run.Text))
            {
                continue;
            }
            ContentItem defaultFont = workbook.GetNormalStyle().GetDefaultFont();
            ContentItem font = new ContentItem(workbook.GetContext(), null);
            font.CopyFrom(run.Font);
            if (FontManager.CanRender(defaultFont.GetName(), run.Font.GetStyle(), run.Text))
            {
                font.SetName(defaultFont.GetName());
            }
            else if (FontManager.CanRender(contentBuilder.GetName(), run.Font.GetStyle(), run.Text))
            {
                font.SetName(contentBuilder.GetName());
            }
            else
            {
                font.SetName(FontDefaults.DefaultName);
            }
            run.Font = font;
        }
    }

    /// <summary>
    /// Builds the block for one cell in this order: base flags from the cell; the starting text
    /// width; link position for cells targeted by internal links; merged-area handling, where
    /// covered cells return at once; hyperlink; resolved format; table style; number-format colour;
    /// conditional formats; alignment; diagonal borders; text runs; indent run; and measured run
    /// widths. The width arguments are the pass's row and column limits, used to decide merge
    /// anchors and clipping.
    /// </summary>
    private CellBlock2 BuildCellBlock(int row, int column, int fromRow, int fromColumn, int toRow, int toColumn)
    {
        CellBlock2 block = new CellBlock2(row, column);
        Cell3 cell = grid.GetCell(row, column);
        if (cell != null)
        {
            if (cell.IsWrapText())
            {
                block.SetWrapMode(1);
            }
            block.SetJustified(cell.GetAlign() == Align.Justify || cell.GetAlign() == Align.Distributed);
            block.SetValueKind(cell.GetValueKind());
        }
        // Text width starts at the sheet's cell padding; measured run widths are added at the end.
        // BuildRowBlocks divides this value by 96 and multiplies by 72 to get points, so it is a
        // pixel width.
        block.SetTextWidth(sheet.GetCellPadding());
        block.SetCell(cell);

        // For a cell that is a link target, stores its page index and position in cellTextMap. x
        // is the left margin plus renderState.X, minus that page's Bounds.X. y is measured up from
        // the page's lower edge: the page height minus (Y + top margin - Bounds.Y). For example, a
        // 792-point page with Y 100, a 54-point top margin and Bounds.Y 0 gives 638. The
        // renderState position is used as it is at the moment the block is built.
        if (shapeMap != null && shapeMap.ContainsValue(cell))
        {
            block.SetKey(string.Concat(new object[] { "", sheet.GetName(), "", row, "", column }));
            if (block.GetKey() != null && block.GetKey().Length > 0)
            {
                int pageIndex = FindPageIndex(printPages, block);
                // Margins are converted from centimetres to points; 2.54 cm gives 72.
                float left = (float)(pageInfo.LeftMargin / (double)2.54f * 72d);
                float top = (float)(pageInfo.TopMargin / (double)2.54f * 72d);
                cellTextMap[block.GetCell()] = string.Concat(new object[]
                {
                    pageIndex,
                    "",
                    left + renderState.X - ((PrintPage)printPages[pageIndex]).Bounds.X,
                    "",
                    (float)(pageSizePoints[1] - (renderState.Y + top - ((PrintPage)printPages[pageIndex]).Bounds.Y))
                });
            }
        }

        if (mergedRanges != null)
        {
            foreach (CellRange2 area in mergedRanges)
            {
                if (row < area.FirstRow || row > area.LastRow || column < area.FirstColumn || column > area.LastColumn)
                {
                    continue;
                }
                block.SetMergedRange(area);
                block.SetMerged(true);
                // The anchor of a merged area on this pass is the cell on the area's first row, or
                // on the pass's first row, and on its first column, or the pass's first column. So
                // an area split across pages gets a new anchor on each page. Every other cell in
                // the area is returned as covered, with no format.
                bool isFirstRow = row == area.FirstRow || row == fromRow;
                bool isFirstColumn = column == area.FirstColumn || column == fromColumn;
                if (!isFirstRow || !isFirstColumn)
                {
                    block.SetCovered(true);
                    return block;
                }
                // When the area crosses the pass's row limits, its rows are clipped to the
                // firstRow..lastRow fields. Otherwise the area is clipped to the pass's row and
                // column limits.
                if (area.FirstRow > toRow || area.LastRow > toRow || area.FirstRow < fromRow || area.LastRow < fromRow)
                {
                    int top = Math.Max(firstRow, area.FirstRow);
                    int bottom = Math.Min(lastRow, area.LastRow);
                    block.SetMergedRange(SheetMetrics.ClipRange(grid, top, area.FirstColumn, bottom, area.LastColumn, area));
                }
                else
                {
                    block.SetMergedRange(SheetMetrics.ClipRange(grid, fromRow, fromColumn, toRow, toColumn, area));
                }
                // Spans count only visible columns and rows from this cell to the area's end. For
                // example, merge B2:E2 with column D hidden, anchored at B, gives a column span of
                // 3.
                block.SetColumnSpan(0);
                for (int c = column; c <= area.LastColumn; c++)
                {
                    if (grid.GetColumnPixelWidth(c) != 0)
                    {
                        block.SetColumnSpan(block.GetColumnSpan() + 1);
                    }
                }
                block.SetRowSpan(0);
                for (int r = row; r <= area.LastRow; r++)
                {
                    if (grid.GetRowPixelHeight(r) != 0)
                    {
                        block.SetRowSpan(block.GetRowSpan() + 1);
                    }
                }
                break;
            }
        }

        // The first hyperlink whose range contains the cell is used.
        for (int index = 0; index < sheet.GetHyperlinks().Count; index++)
        {
            ArrowTheme linkRange = sheet.GetHyperlinks().GetItem(index).GetRange();
            if (row < linkRange.FirstRow || row > linkRange.LastRow || column < linkRange.FirstColumn || column > linkRange.LastColumn)
            {
                continue;
            }
            block.SetHyperlink(sheet.GetHyperlinks().GetItem(index));
            break;
        }

        // The format is resolved from the grid, the cell and the print area only if none is set
        // yet.
        if (block.GetFormat() == null)
        {
            block.SetFormat(SheetMetrics.ResolveFormat(grid, cell, row, column, defaultFormat, printArea));
        }

        // The table style is merged into a copy of the format, so the resolved format object is
        // not changed. Exceptions from the lookup or the merge are caught and ignored.
        if (sheet.GetTableStyles() != null && sheet.GetTableStyles().Count > 0)
        {
            try
            {
                AnimationStep tableStyle = sheet.GetTableStyles().GetStyle(row, column);
                if (tableStyle != null)
                {
                    AnimationStep format = new AnimationStep(workbook.GetContext());
                    format.CopyFrom(block.GetFormat());
                    block.SetFormat(format);
                    StyleResolver.Merge(block.GetFormat(), tableStyle, workbook.GetContext().GetDefaultFormat());
                }
            }
            catch
            {
            }
        }

        // A colour chosen by the cell's number-format part replaces the font colour.
        if (cell != null)
        {
            FormatPart part = cell.GetFormatPart(exportOptions);
            if (!ColorUtil.IsEmpty(part.GetColor()))
            {
                block.GetFormat().GetFont().SetColor(part.GetColor());
            }
        }

        // Conditional formatting replaces the format with its result and attaches the result's
        // tags to the block.
        if (cell != null && sheet.ConditionalFormats != null && sheet.ConditionalFormats.Count > 0)
        {
            StyleResult result = StyleResolver.Evaluate(sheet, cell, block.GetFormat(), true);
            block.SetFormat(result.Format);
            block.Tags = result.Tags;
        }

        // Turns the format's horizontal alignment into the block's drawing alignment. Under
        // General, the value kind decides: dates go right; strings go left, or right for
        // right-to-left text; blanks and other kinds are centred. For numbers, BuildNumberRuns
        // builds the runs and reports whether the left side is used.
        if (block.HasText())
        {
            ValueKind3 kind = cell.GetValueKind();
            switch (block.GetFormat().GetHorizontalAlignment())
            {
                case ArrowDirection.Center:
                case ArrowDirection.Distributed:
                    block.SetAlignment(ArrowDirection.Center);
                    break;
                case ArrowDirection.CenterAcrossSelection:
                    block.SetAlignment(ArrowDirection.Center);
                    block.SetCenterAcross(true);
                    break;
                // Fill keeps the block's default alignment.
                case ArrowDirection.Fill:
                    break;
                case ArrowDirection.General:
                    switch (kind)
                    {
                        case ValueKind3.Blank:
                            block.SetAlignment(ArrowDirection.Center);
                            break;
                        case ValueKind3.DateTime:
                            block.SetAlignment(ArrowDirection.Right);
                            break;
                        case ValueKind3.Number:
                            // Number-format index 49 is aligned left without building number runs.
                            if (block.GetFormat().GetNumberFormatIndex() == 49)
                            {
                                block.SetAlignment(ArrowDirection.Left);
                            }
                            else
                            {
                                bool fitsLeft = false;
                                block.SetTextRuns(SheetMetrics.BuildNumberRuns(cell.GetNumber(), grid.GetColumnPixelWidth(cell.GetColumn()), block.GetFormat(), block.GetFormat().GetFont(), out fitsLeft));
                                block.SetAlignment(fitsLeft ? ArrowDirection.Left : ArrowDirection.Right);
                            }
                            break;
                        case ValueKind3.String:
                            if (cell != null && TextScript.IsRightToLeft(cell.GetText()))
                            {
                                block.SetAlignment(ArrowDirection.Right);
                            }
                            else
                            {
                                block.SetAlignment(ArrowDirection.Left);
                            }
                            break;
                        default:
                            block.SetAlignment(ArrowDirection.Center);
                            break;
                    }
                    break;
                case ArrowDirection.Justify:
                    block.SetAlignment(ArrowDirection.Justify);
                    break;
                case ArrowDirection.Left:
                    if (block.GetFormat().GetIndent() != 0)
                    {
                        block.SetIndentText("");
                        // Indent width in points is the scaled indent pixel width times 72/96. The
                        // text width grows by the unscaled indent pixels. For example, an indent
                        // of 18 px at scale 1 adds 13.5 pt of indent and 18 to the text width.
                        block.SetIndentWidth(72f * (float)SheetMetrics.GetIndentWidth(block.GetFormat().GetIndent(), defaultFormat.GetFont(), scale[1]) / 96f);
                        block.SetTextWidth(block.GetTextWidth() + (int)SheetMetrics.GetIndentWidth(block.GetFormat().GetIndent(), defaultFormat.GetFont(), 1d));
                    }
                    block.SetAlignment(ArrowDirection.Left);
                    break;
                case ArrowDirection.Right:
                    // Right alignment with an indent stays right. Without an indent, numbers and
                    // strings get runs sized to the column and go left when those runs report
                    // fitsLeft.
                    if (block.GetFormat().GetIndent() != 0)
                    {
                        block.SetIndentText("");
                        block.SetIndentWidth(72f * (float)SheetMetrics.GetIndentWidth(block.GetFormat().GetIndent(), defaultFormat.GetFont(), scale[1]) / 96f);
                        block.SetTextWidth(block.GetTextWidth() + (int)SheetMetrics.GetIndentWidth(block.GetFormat().GetIndent(), defaultFormat.GetFont(), 1d));
                        block.SetAlignment(ArrowDirection.Right);
                    }
                    else if (kind == ValueKind3.Number)
                    {
                        bool fitsLeft = false;
                        block.SetTextRuns(SheetMetrics.BuildNumberRuns(cell.GetNumber(), grid.GetColumnPixelWidth(cell.GetColumn()), block.GetFormat(), block.GetFormat().GetFont(), out fitsLeft));
                        block.SetAlignment(fitsLeft ? ArrowDirection.Left : ArrowDirection.Right);
                    }
                    else if (kind == ValueKind3.String)
                    {
                        bool fitsLeft = false;
                        block.SetTextRuns(SheetMetrics.BuildTextRuns(grid.GetColumnPixelWidth(cell.GetColumn()), block.GetFormat(), block.GetFormat().GetFont(), out fitsLeft));
                        block.SetAlignment(fitsLeft ? ArrowDirection.Left : ArrowDirection.Right);
                    }
                    else
                    {
                        block.SetAlignment(ArrowDirection.Right);
                    }
                    break;
            }
        }

        // Diagonal borders are read only when the format has borders; otherwise both are null.
        block.DiagonalUp = block.GetFormat().GetBorders() == null ? null : block.GetFormat().GetBorderCollection().GetBorder(BorderIndex.DiagonalUp);
        block.DiagonalDown = block.GetFormat().GetBorders() == null ? null : block.GetFormat().GetBorderCollection().GetBorder(BorderIndex.DiagonalDown);
        // Auto-wrap is turned off on the format of any block that has text.
        if (block.GetFormat().IsAutoWrap() && block.HasText())
        {
            block.GetFormat().SetAutoWrap(false);
        }

        if (block.GetCell() != null)
        {
            // Negative date-time values are shown as one run of '#' characters repeated to fill
            // the column's pixel width, and that run replaces any other runs.
            if (block.GetCell().GetValueKind() == ValueKind3.DateTime && block.GetCell().GetNumber() < 0d)
            {
                block.SetTextRuns(new ArrayList());
                Entity run = new Entity();
                run.Font = block.GetFormat().GetFont();
                run.Text = SheetMetrics.RepeatChar(grid.GetColumnPixelWidth(block.GetColumn()), '#', block.GetFormat().GetFont());
                block.GetTextRuns().Add(run);
                block.Text = run.Text;
            }
            else if (block.GetCell().GetText().Length != 0)
            {
                // Otherwise non-empty cells take their rich-text runs, and fallback fonts are
                // applied when there is at least one run.
                block.SetTextRuns(block.GetCell().GetRichTextRuns());
                if (block.GetTextRuns().Count > 0)
                {
                    ApplyFallbackFonts(block);
                }
            }
        }

        // Blocks without runs, such as empty cells, stop here and skip indent and measuring.
        if (block.GetTextRuns() == null)
        {
            return block;
        }

        // The indent run goes in front for left-aligned text and at the end otherwise. This is
        // done only for General alignment, or Right alignment without auto-wrap.
        if (block.GetIndentRun() != null && block.GetFormat() != null
            && (block.GetFormat().GetHorizontalAlignment() == ArrowDirection.General
                || (block.GetFormat().GetHorizontalAlignment() == ArrowDirection.Right && !block.GetFormat().IsAutoWrap())))
        {
            if (block.GetAlignment() == ArrowDirection.Left)
            {
                block.GetTextRuns().Insert(0, block.GetIndentRun());
            }
            else
            {
                block.GetTextRuns().Add(block.GetIndentRun());
            }
        }

        // A single run with font index -1 takes the block's font and colour but keeps its own
        // name, which fallback may have replaced.
        if (block.GetFontIndex() == -1 && block.GetTextRuns().Count == 1)
        {
            Entity run = (Entity)block.GetTextRuns()[0];
            string fontName = run.Font.GetName();
            run.Font.CopyFrom(block.GetFormat().GetFont());
            run.Font.SetColor(SheetMetrics.GetFontColor(block.GetFormat(), block.GetFormat().GetFont(), cell));
            run.Font.SetName(fontName);
        }

        // Number cells force every run to the format font's colour. Each run's width is measured
        // at scale 1 and added to the block's text width.
        foreach (Entity run in block.GetTextRuns())
        {
            if (block.GetCell() != null && block.GetCell().GetValueKind() == ValueKind3.Number)
            {
                run.Font.SetColor(block.GetFormat().GetFont().GetColor());
            }
            run.Width = SheetMetrics.MeasureText(run.Text, run.Font, 1d);
            block.SetTextWidth(block.GetTextWidth() + run.Width);
        }
        return block;
    }

    /// <summary>
    /// Searches the merged ranges from last to first for one containing the cell that has at least
    /// one visible column and one visible row. It returns that area's top-left packed as FirstRow *
    /// 2^20 + FirstColumn, or -1 when there is none. For example, an area starting at row 2, column
    /// 4 gives 2097156.
    /// </summary>
    private long FindMergedKey(int row, int column)
    {
        if (mergedRanges == null || mergedRanges.Count <= 0)
        {
            return -1L;
        }
        for (int index = mergedRanges.Count - 1; index >= 0; index--)
        {
            CellRange2 area = (CellRange2)mergedRanges[index];
            if (area.FirstRow > row || area.LastRow < row || area.FirstColumn > column || area.LastColumn < column)
            {
                continue;
            }
            for (int c = area.FirstColumn; c <= area.LastColumn; c++)
            {
                if (grid.GetColumnPixelWidth(c) <= 0)
                {
                    continue;
                }
                for (int r = area.FirstRow; r <= area.LastRow; r++)
                {
                    if (grid.GetRowPixelHeight(r) > 0)
                    {
                        return ((long)area.FirstRow << 20) + area.FirstColumn;
                    }
                }
            }
        }
        return -1L;
    }

    /// <summary>
    /// Builds fill text for a value that does not fit. It repeats a fixed piece (width - 2) /
    /// charWidth times, where charWidth is a tenth of the sample string's measured width. For
    /// example, a width of 50 and a charWidth of 4 gives 12 repeats. A null font gives an empty
    /// string.
    /// </summary>
    private static string BuildFillText(int width, ContentItem font)
    {
        string text = "";
        if (font == null)
        {
            return text;
        }
        int charWidth = (int)(SheetMetrics.MeasureText("", font, 1d) / 10d);
        int count = (width - 2) / charWidth;
        for (int i = 0; i < count; i++)
        {
            text += "";
        }
        return text;
    }

    private static string FormatNumberToFit(int width, double value, ContentItem font)
    {
        string text = "";
        if (font == null)
        {
            return value.ToString();
        }
        int charWidth = (int)(SheetMetrics.MeasureText("", font, 1d) / 6d);
        int digits = (width - 2) / charWidth;
        if (value >= 0d)
        {
            digits = Math.Min(digits, 11);
        }
        else
        {
            digits = Math.Min(digits, 12);
        }
        if (width <= charWidth)
        {
            return "";
        }
        if (digits < 1)
        {
            return "";
        }
        if (value == 0d)
        {
            return "";
        }
        if (Math.Abs(value) > 1e+11)
        {
            text = NumberFormatter.FormatScientific(value, digits);
        }
        else
        {
            string scientific = NumberFormatter.FormatScientific(value, digits);
            string fixedText = NumberFormatter.FormatFixed(value, digits);
            double scientificValue = double.Parse(scientific, NumberFormatInfo.InvariantInfo);
            double fixedValue = double.Parse(fixedText, NumberFormatInfo.InvariantInfo);
            if (Math.Abs(Math.Abs(scientificValue) - Math.Abs(value)) < Math.Abs(Math.Abs(fixedValue) - Math.Abs(value)))
            {
                text = scientific;
            }
            else
            {
                text = fixedText;
            }
        }
        if (text.IndexOf('E') <= 0)
        {
            return NumberFormatter.FitFixed(digits, text, charWidth, '#');
        }
        return NumberFormatter.FitScientific(digits, text, charWidth, '#');
    }

    /// <summary>
    /// Turns one row into blocks from fromColumn to toColumn. Hidden columns are skipped unless
    /// they belong to a visible merged area. Covered cells move the walk past their merged area.
    /// Left-aligned plain strings spill right through ExtendRight, centred blocks that can overflow
    /// absorb following empty centre-across cells, and right-aligned plain strings spill left
    /// through ExtendLeft. Each block's first run then gets its display text, formatted for the
    /// block's available width.
    /// </summary>
    private ArrayList BuildRowBlocks(int row, int fromRow, int fromColumn, int toRow, int toColumn)
    {
        ArrayList blocks = new ArrayList();
        int column = fromColumn;
        while (column <= toColumn)
        {
            if (grid.GetColumnPixelWidth(column) == 0 && FindMergedKey(row, column) < 0L)
            {
                column++;
                continue;
            }

            CellBlock2 block = BuildCellBlock(row, column, fromRow, fromColumn, toRow, toColumn);
            if (block.IsCovered())
            {
                // A covered cell moves the walk to the column after its merged area. For example,
                // a merge from C to F seen at D continues at G.
                column = block.GetMergedRange().LastColumn;
                column++;
                continue;
            }

            blocks.Add(block);
            if (block.GetAlignment() == ArrowDirection.Left)
            {
                if (column <= toColumn && block.GetFormat().GetVerticalAlignment() != ArrowDirection.Justify)
                {
                    // Text width is converted from pixels to points: 128 px gives 96 pt, which is
                    // compared with the block's point width in ExtendRight.
                    float textWidth = block.GetTextWidth() / 96f * 72f;
                    CellBlock2 next = BuildCellBlock(row, column + 1, fromRow, fromColumn, toRow, toColumn);
                    CellBlock2 current = block;
                    // Only plain strings that are not auto-wrapped or shrink-to-fit can spill
                    // right. Each ExtendRight call may absorb one more column, and the loop stops
                    // when it returns true or the column reaches maxColumn.
                    if (!block.GetFormat().IsAutoWrap() && block.GetValueKind() == ValueKind3.String && !block.GetFormat().IsShrinkToFit())
                    {
                        while (true)
                        {
                            bool stop = ExtendRight(block, current, next, ref textWidth, ref column, blocks);
                            if (stop || column >= maxColumn)
                            {
                                break;
                            }
                            next = BuildCellBlock(row, column + 1, fromRow, fromColumn, toRow, toColumn);
                        }
                    }
                }
            }
            else if (block.GetAlignment() == ArrowDirection.Center)
            {
                if (block.CanOverflow())
                {
                    CellBlock2 last = block;
                    while (column <= toColumn)
                    {
                        column++;
                        CellBlock2 neighbour = BuildCellBlock(row, column, fromRow, fromColumn, toRow, toColumn);
                        if (neighbour.HasText() || neighbour.GetFormat() == null
                            || neighbour.GetFormat().GetHorizontalAlignment() != ArrowDirection.CenterAcrossSelection)
                        {
                            // Steps back so the outer column++ returns to the cell that stopped
                            // the joining.
                            column--;
                            break;
                        }
                        block.SetColumnSpan(block.GetColumnSpan() + 1);
                        last.SetRightLink((CellLink)null);
                        neighbour.SetLeftLink((CellLink)null);
                        last = neighbour;
                    }
                }
            }
            else if (block.GetAlignment() == ArrowDirection.Right)
            {
                if (block.HasText() && !block.IsWrapText() && !block.GetFormat().IsAutoWrap()
                    && block.GetValueKind() == ValueKind3.String && !block.GetFormat().IsShrinkToFit())
                {
                    ExtendLeft(blocks, block);
                }
            }

            if (block.GetTextRuns() != null && block.GetTextRuns().Count != 0)
            {
                Entity run = (Entity)block.GetTextRuns()[0];
                if (block.GetCell() != null)
                {
                    // Available width is the block's pixel width minus the indent converted from
                    // points to pixels (* 1.3333). The formatter gets 2 pixels less. For example,
                    // 100 px with a 9-point indent gives 88, and 86 for the formatter.
                    int width = block.GetPixelWidth(grid) - (int)(SheetMetrics.GetIndentWidth(block.GetFormat().GetIndent(), defaultFormat.GetFont(), 1d) * 1.3333);
                    ((CellTextFormatter)exportOptions.GetFormatter()).SetAvailableWidth((double)(width - 2));
                    ((CellTextFormatter)exportOptions.GetFormatter()).SetAngle(block.GetCell().GetAngle());
                    switch (block.GetValueKind())
                    {
                        case ValueKind3.Blank:
                        case ValueKind3.Boolean:
                        case ValueKind3.Number:
                            // A zero number, or a zero date-time below, shows nothing when the
                            // block does not show zeros. Values whose format part reports
                            // truncation are replaced by fill text.
                            if (block.GetValueKind() == ValueKind3.Number && Math.Abs(block.GetCell().GetNumber()) == 0d && !block.ShowsZero())
                            {
                                run.Text = "";
                            }
                            else
                            {
                                FormatPart part = block.GetCell().GetFormatPart(exportOptions);
                                if (!part.IsTruncated())
                                {
                                    run.Text = part.GetText();
                                }
                                else
                                {
                                    run.Text = BuildFillText(width, run.Font);
                                }
                            }
                            break;
                        case ValueKind3.DateTime:
                            if (Math.Abs(block.GetCell().GetNumber()) == 0d && !block.ShowsZero())
                            {
                                run.Text = "";
                            }
                            else
                            {
                                FormatPart part = block.GetCell().GetFormatPart(exportOptions);
                                if (!part.IsTruncated())
                                {
                                    run.Text = part.GetText();
                                }
                                else
                                {
                                    run.Text = BuildFillText(width, run.Font);
                                }
                            }
                            break;
                    }
                }
            }
            column++;
        }
        return blocks;
    }

    /// <summary>
    /// Decides whether a left-aligned string keeps spilling into the next cell; returns true to
    /// stop. A visible neighbour with text or wrapping stops it, and so does a visible neighbour of
    /// any non-error kind that has runs. It also stops once the text fits the block's current point
    /// width. Otherwise it spills when the formats share a key, both formats are null, or the text
    /// is at least one point wider than the block. Spilling clears the links between the cells,
    /// widens the span only for a visible neighbour, and advances column.
    /// </summary>
    internal bool ExtendRight(CellBlock2 block, CellBlock2 current, CellBlock2 next, ref float textWidth, ref int column, ArrayList blocks)
    {
        if (grid.GetColumnPixelWidth(next.GetColumn()) != 0)
        {
            if (next.HasText() || next.IsWrapText())
            {
                return true;
            }
            if (next.GetValueKind() != ValueKind3.Error && next.GetTextRuns() != null)
            {
                return true;
            }
        }

        double width = block.GetPointWidth(grid);
        if (!(textWidth >= width))
        {
            return true;
        }

        bool extend = false;
        if (block.GetFormat() != null && next.GetFormat() != null && block.GetFormat().GetFormatKey() == next.GetFormat().GetFormatKey())
        {
            extend = true;
        }
        else if (block.GetFormat() == null && next.GetFormat() == null)
        {
            extend = true;
        }
        else if (textWidth >= width + 1d)
        {
            extend = true;
        }

        if (!extend)
        {
            return true;
        }
        next.SetLeftLink((CellLink)null);
        current.SetRightLink((CellLink)null);
        if (grid.GetColumnPixelWidth(next.GetColumn()) != 0)
        {
            block.SetColumnSpan(block.GetColumnSpan() + 1);
        }
        column = column + 1;
        return false;
    }

    /// <summary>
    /// Splits text so head fits maxWidth. It first estimates the length from the average character
    /// width, then makes one correction from the measured width of head. For example, 20 characters
    /// 100 wide give 5 per character, and maxWidth 60 gives 12 characters. If those measure 70,
    /// delta is -2 and the length becomes 10. A correction that would go to half the length or less
    /// is replaced by a new estimate from head's own average. Text already within 2 of maxWidth, or
    /// shorter than the estimate, stays whole with a null tail.
    /// </summary>
    internal void SplitText(int maxWidth, string text, int textWidth, ContentItem font, out string head, out string tail, out int tailWidth)
    {
        head = text;
        tail = null;
        tailWidth = 0;
        if (Math.Abs(textWidth - maxWidth) <= 2)
        {
            return;
        }
        double charWidth = (double)textWidth / (double)text.Length;
        int length = (int)(maxWidth / charWidth);
        if (text.Length < length || length < 0)
        {
            return;
        }
        head = text.Substring(0, length);
        int headWidth = SheetMetrics.MeasureText(head, font, 1d, 0);
        if (Math.Abs(headWidth - maxWidth) > 2)
        {
            double delta = (maxWidth - headWidth) / charWidth;
            if (Math.Abs(delta) > 0.5 && (int)(length + delta) != length)
            {
                if (!(length + delta <= length / 2f))
                {
                    length = (int)(length + delta);
                    if (length > text.Length)
                    {
                        head = text;
                        return;
                    }
                }
                else
                {
                    charWidth = (double)headWidth / (double)head.Length;
                    length = (int)(maxWidth / charWidth);
                }
                head = text.Substring(0, length);
            }
        }
        if (length < text.Length)
        {
            tail = text.Substring(length, text.Length - length);
            tailWidth = SheetMetrics.MeasureText(tail, font, 1d, 0);
        }
    }

    /// <summary>
    /// Lets a right-aligned string spill into the blocks before it in the list. The overflow is
    /// text width minus the block's pixel width. Each earlier block without runs and outside any
    /// merged area takes off its column's pixels, adds one to the span and sets Direction to -1.
    /// For example, 150 px of text in a 64 px cell with two empty 64 px cells before it gives
    /// overflow 86, then 22, then -42, and a span of 3. Fill and centre-across cells never spill.
    /// </summary>
    private void ExtendLeft(ArrayList blocks, CellBlock2 block)
    {
        CellBlock2 current = block;
        if (blocks.Count == 0)
        {
            return;
        }
        if (block.GetCell() != null && (block.GetCell().GetAlign() == Align.Fill || block.GetCell().GetAlign() == Align.CenterAcross))
        {
            return;
        }
        int index = 0;
        int overflow = block.GetTextWidth() - block.GetPixelWidth(grid);
        if (overflow <= 0)
        {
            return;
        }
        int span = 1;
        // The block itself is the last entry, so the walk starts at the entry before it.
        index = blocks.Count - 2;
        while (index >= 0 && overflow > 0)
        {
            CellBlock2 previous = (CellBlock2)blocks[index];
            if (previous != null && (previous.GetTextRuns() != null || FindMergedKey(block.GetRow(), previous.GetColumn()) >= 0L))
            {
                break;
            }
            overflow -= grid.GetColumnPixelWidth(previous.GetColumn());
            block.Direction = -1;
            span++;
            previous.SetRightLink((CellLink)null);
            current.SetLeftLink((CellLink)null);
            current = previous;
            index--;
        }
        block.SetColumnSpan(span);
    }

    /// <summary>
    /// Draws one block: applies its style to renderState, prepares its text, draws its background,
    /// and draws runs only when it has text and runs. ActiveBlock is cleared afterwards.
    /// </summary>
    private void RenderBlock(CellBlock2 block)
    {
        renderState.Page = page;
        ApplyBlockStyle(block);
        renderState.Block = block;
        renderState.PrepareText();
        renderState.DrawBackground();
        if (block.HasText() && block.GetTextRuns() != null)
        {
            renderState.Runs = block.GetTextRuns();
            renderState.Block = block;
            renderState.DrawText();
        }
        renderState.ActiveBlock = null;
    }

    /// <summary>
    /// Draws one shape while holding the shared lock. Charts and pictures go through DrawImageShape
    /// and everything else through DrawVectorShape. Any exception is rethrown as a FormulaException
    /// with a code for the kind of shape.
    /// </summary>
    private void DrawShape(ShapeNode node, bool titlePass)
    {
        lock (SyncLock)
        {
            ElementKind kind = node.GetKind();
            if (kind == ElementKind.Chart || kind == ElementKind.Picture)
            {
                try
                {
                    DrawImageShape(node, titlePass);
                }
                catch (Exception)
                {
                    throw new FormulaException(ErrorCode.Unknown, "");
                }
            }
            else
            {
                try
                {
                    DrawVectorShape(node, titlePass);
                }
                catch (Exception)
                {
                    throw new FormulaException(ErrorCode.ShapeRender, "");
                }
            }
        }
    }

    /// <summary>
    /// Draws a non-image shape at the current cell position plus its bound offsets. The bounds are
    /// scaled and converted from 96-dpi pixels to points, so a width of 192 px at scale 1 becomes
    /// 144 pt, and widths and heights start from at least 1 px. Plain auto-shapes with no shadow or
    /// reflection are drawn as vectors, moved and scaled. All other shapes are saved as an image,
    /// and text boxes are always saved as EMF, then placed by PlaceLinkedImage. Outside title
    /// passes the group is clipped to the target, grown by half a point.
    /// </summary>
    private void DrawVectorShape(ShapeNode node, bool titlePass)
    {
        renderState.OffsetX = (float)(node.GetShape().Bounds.Left * scale[0]) * 72f / 96f;
        renderState.OffsetY = (float)(node.GetShape().Bounds.Top * scale[1]) * 72f / 96f;
        renderState.Width = Math.Max((float)(node.GetShape().Bounds.Width * scale[0]), 1f) * 72f / 96f;
        renderState.Height = Math.Max((float)(node.GetShape().Bounds.Height * scale[1]), 1f) * 72f / 96f;
        ConverterSetting settings = new ConverterSetting();
        settings.ImageFormat = page.ImageFormat;
        // The pixel size is saved here and restored at the end, so the shape keeps these values
        // after saving its image.
        int pixelWidth = node.GetShape().GetWidthPixels();
        int pixelHeight = node.GetShape().GetHeightPixels();

        if (renderState.Height * renderState.Width != 0f)
        {
            MemoryStream stream = new MemoryStream();
            if (node.GetKind() != ElementKind.TextBox)
            {
                node.GetShape().SaveImage(stream, settings);
            }
            else
            {
                settings.ImageFormat = ImageFormat.Emf;
                node.GetShape().SaveImage(stream, settings);
            }
            stream.Seek(0L, SeekOrigin.Begin);
            RectangleF shapeBounds = node.GetShape().Bounds;
            if (shapeBounds.Height * node.GetShape().Bounds.Width > 0f)
            {
                RectangleF target = new RectangleF(renderState.X + renderState.OffsetX, renderState.Y + renderState.OffsetY,
                    (float)(node.GetShape().Bounds.Width * scale[0] * 72d / 96d), (float)(node.GetShape().Bounds.Height * scale[1] * 72d / 96d));
                DrawingGroup group = null;
                if (node.GetShape().GetShapeKind() == ShapeKind3.AutoShape
                    && (int)node.GetShape().GetEffects().GetShadowType() == 0
                    && (int)node.GetShape().GetEffects().GetReflectionType() == 0)
                {
                    group = new DrawingGroup();
                    DrawingGroup vector = ShapeRenderer.Render(node.GetShape());
                    group.Add(vector);
                    group.SetTransform(new TransformMatrix());
                    group.GetTransform().Translate(renderState.X, renderState.Y);
                    group.GetTransform().Scale((float)scale[0], (float)scale[1]);
                }
                else
                {
                    group = PlaceLinkedImage(node, stream, target);
                }
                if (!titlePass)
                {
                    group.SetClip(new Rectangle2(target.X - 0.5f, target.Y - 0.5f, target.Width + 1f, target.Height + 1f));
                }
                renderState.AddElement(group);
            }
            stream.Seek(0L, SeekOrigin.Begin);
        }

        node.GetShape().SetWidthPixels(pixelWidth);
        node.GetShape().SetHeightPixels(pixelHeight);
    }

    /// <summary>
    /// Returns a rewound stream for a workbook image, reusing imageCache when it can. An index
    /// outside the image store gives an empty stream. EMF or WMF data goes back as raw bytes,
    /// without caching, when the page format is EMF. Any other image is decoded, given a colour key
    /// when the picture format defines one, and encoded again. Images under 8 px on a side are
    /// saved as PNG; for other pixel formats, 32-bit RGB gets quality 90 and the rest use the
    /// default save. The result is cached.
    /// </summary>
    private MemoryStream GetImageStream(ShapeNode node, int imageIndex)
    {
        MemoryStream stream = new MemoryStream();
        if (imageCache[imageIndex] != null)
        {
            stream = (MemoryStream)imageCache[imageIndex];
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }
        if (imageIndex < 0 || imageIndex >= context.GetImageStore().GetImages().Count)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }

        FormatRecord record = context.GetImageStore().GetImages().GetItem(imageIndex);
        ImageData data = ImageDecoder.Decode(record);
        if (data.GetBytes() == null)
        {
            stream = (MemoryStream)imageCache[imageIndex];
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }
        stream.Write(data.GetBytes(), 0, data.GetBytes().Length);
        stream.Seek(0L, SeekOrigin.Begin);
        ImageKind kind = ImageCodec.DetectFormat(stream);
        if ((kind == ImageKind.Emf || kind == ImageKind.Wmf) && (object)page.ImageFormat == (object)ImageFormat.Emf)
        {
            return stream;
        }

        Image image = Image.FromStream(stream);
        stream = new MemoryStream();
        if (node != null && node.GetShape() != null && node.GetShape().GetPictureFormat() != null && node.GetShape().GetPictureFormat().ColorKey != null)
        {
            CellsColor from = node.GetShape().GetPictureFormat().ColorKey.FromColor;
            CellsColor to = node.GetShape().GetPictureFormat().ColorKey.ToColor;
            if (from != null && to != null && (from.Color != Color.Empty || to.Color != Color.Empty))
            {
                // The colour key makes every colour within 24 of FromColor on each channel
                // transparent, limited to 0-255. For example, 250,10,128 gives the range 226,0,104
                // to 255,34,152. The keyed bitmap is passed through PNG so transparency is kept.
                int tolerance = 24;
                ImageAttributes attributes = new ImageAttributes();
                Color low = Color.FromArgb(0,
                    from.Color.R - tolerance >= 0 ? from.Color.R - tolerance : 0,
                    from.Color.G - tolerance >= 0 ? from.Color.G - tolerance : 0,
                    from.Color.B - tolerance >= 0 ? from.Color.B - tolerance : 0);
                Color high = Color.FromArgb(0,
                    from.Color.R + tolerance <= 255 ? from.Color.R + tolerance : 255,
                    from.Color.G + tolerance <= 255 ? from.Color.G + tolerance : 255,
                    from.Color.B + tolerance <= 255 ? from.Color.B + tolerance : 255);
                attributes.SetColorKey(low, high);
                Image keyed = new Bitmap(image.Width, image.Height);
                Graphics graphics = Graphics.FromImage(keyed);
                graphics.DrawImage(image, new Rectangle(0, 0, keyed.Width, keyed.Height), 0, 0, keyed.Width, keyed.Height, GraphicsUnit.Pixel, attributes);
                MemoryStream pngStream = new MemoryStream();
                keyed.Save(pngStream, ImageFormat.Png);
                image = Image.FromStream(pngStream);
            }
        }

        if (image.Width < 8 || image.Height < 8)
        {
            ImageCodec.SavePng(image, stream);
        }
        else
        {
            switch (image.PixelFormat)
            {
                case PixelFormat.Max:
                case PixelFormat.Indexed:
                case PixelFormat.Gdi:
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format4bppIndexed:
                case PixelFormat.Format8bppIndexed:
                case PixelFormat.Format48bppRgb:
                    ImageCodec.Save(image, stream);
                    break;
                case PixelFormat.Format32bppRgb:
                    ImageCodec.Save(image, stream, 90L);
                    break;
                default:
                    ImageCodec.Save(image, stream);
                    break;
            }
        }
        stream.Seek(0L, SeekOrigin.Begin);
        imageCache[imageIndex] = stream;
        return stream;
    }

    /// <summary>
    /// Returns an image stream for a shape. A chart is saved in the page's image format after its
    /// pixel size is temporarily multiplied by scale / ratio, then restored. The ratio is the page
    /// zoom when it lies between the two scales, and the mean of the scales otherwise, so a uniform
    /// 0.8 scale gives a factor of 1. Pictures and text boxes use their stored image index minus
    /// one as the zero-based store index. Other kinds return null.
    /// </summary>
    private MemoryStream GetShapeStream(ShapeNode node)
    {
        MemoryStream stream = new MemoryStream();
        ElementKind kind = node.GetShape().GetKind();
        if (kind == ElementKind.Chart)
        {
            ChartHost host = ((ControlShape)(object)node.GetShape()).GetChartHost();
            float ratio = 0f;
            float zoom = sheet.GetPageSetup().GetZoom() / 100f;
            if (zoom > scale[1] && zoom < scale[0])
            {
                ratio = zoom;
            }
            else
            {
                ratio = (float)(scale[0] + scale[1]) / 2f;
            }
            int width = host.GetShape().GetWidthPixels();
            int height = host.GetShape().GetHeightPixels();
            host.GetShape().SetWidthPixels((int)(host.GetShape().GetWidthPixels() * (scale[0] / ratio)));
            host.GetShape().SetHeightPixels((int)(host.GetShape().GetHeightPixels() * (scale[1] / ratio)));
            stream = new MemoryStream();
            host.Save(stream, page.ImageFormat);
            stream.Seek(0L, SeekOrigin.Begin);
            host.GetShape().SetWidthPixels(width);
            host.GetShape().SetHeightPixels(height);
            return stream;
        }
        if (kind == ElementKind.Picture)
        {
            int imageIndex = ((PictureShape)(object)node.GetShape()).GetImageIndex() - 1;
            return GetImageStream(node, imageIndex);
        }
        if (kind == ElementKind.TextBox)
        {
            int imageIndex = ((TextBoxShape)(object)node.GetShape()).GetImageIndex() - 1;
            return GetImageStream(node, imageIndex);
        }
        return null;
    }

    /// <summary>
    /// Places a whole image into target. The picture is created once to read the image's own size,
    /// then, after rewinding the stream, created again at that size. A near-zero physical area
    /// returns an empty group. The group is scaled by target size over image size and moved to the
    /// target, so a 200 by 100 image in a 100 by 50 target is scaled by 0.5. A link to a cell in
    /// shapeMap becomes a LinkArea over the target, recorded in groupMap and shapeNodeMap. Any
    /// other link is attached to the picture over its padded bounds.
    /// </summary>
    private DrawingGroup PlaceLinkedImage(ShapeNode node, Stream stream, RectangleF target)
    {
        PictureShape2 picture = PictureShape2.Create(new PointF(0f, 0f), new SizeF((float)node.GetShape().GetWidthPoints(), (float)node.GetShape().GetHeightPoints()), stream);
        SizeF size = new SizeF((float)picture.GetImage().GetWidth(), (float)picture.GetImage().GetHeight());
        stream.Position = 0L;
        picture = PictureShape2.Create(new PointF(0f, 0f), size, stream);
        DrawingGroup group = new DrawingGroup();
        if (picture.GetImage().GetPhysicalWidth() * picture.GetImage().GetPhysicalHeight() < 0.0001)
        {
            return group;
        }

        group.Add(picture);
        float x = 0f;
        float y = 0f;
        float width = (float)picture.GetSize().Width;
        float height = (float)picture.GetSize().Height;
        RectangleF linkBounds = new RectangleF(x - 0.5f, y - 0.5f, width + 1f, height + 1f);
        group.SetTransform(new TransformMatrix());
        float scaleX = target.Width / width;
        float scaleY = target.Height / height;
        group.GetTransform().Translate(-x * scaleX + target.X, -y * scaleY + target.Y);
        group.GetTransform().Scale(scaleX, scaleY);

        if (node.GetShape().GetHyperlink() == null)
        {
            return group;
        }
        if (shapeMap != null && shapeMap.ContainsKey(node.GetShape().GetHyperlink()))
        {
            Cell3 cell = (Cell3)shapeMap[node.GetShape().GetHyperlink()];
            shapeNodeMap[node] = cell;
            LinkArea area = new LinkArea(new RectangleF(target.X, target.Y, target.Width, target.Height), "" + node.GetHashCode());
            groupMap[node] = area;
            renderState.Root.Add(area);
            return group;
        }
        picture.SetLink(new LinkArea(linkBounds, node.GetShape().GetHyperlink().GetAddress()));
        return group;
    }

    /// <summary>
    /// Like PlaceLinkedImage, but only the uncropped part is shown. Crop fractions select a
    /// sub-rectangle in image units, the group is clipped to it, and that part is scaled to fill
    /// target. For example, a width of 200 with crop 0.1 left and 0.2 right gives x 20 and width
    /// 140, so scaleX is target.Width / 140 and the shift of -20 * scaleX puts the visible part at
    /// target.X. External links cover the visible part.
    /// </summary>
    private DrawingGroup PlaceCroppedImage(ShapeNode node, Stream stream, RectangleF target)
    {
        PictureShape2 picture = PictureShape2.Create(new PointF(0f, 0f), new SizeF((float)node.GetShape().GetWidthPoints(), (float)node.GetShape().GetHeightPoints()), stream);
        SizeF size = new SizeF((float)picture.GetImage().GetWidth(), (float)picture.GetImage().GetHeight());
        stream.Position = 0L;
        picture = PictureShape2.Create(new PointF(0f, 0f), size, stream);
        DrawingGroup group = new DrawingGroup();
        if (picture.GetImage().GetPhysicalWidth() * picture.GetImage().GetPhysicalHeight() < 0.0001)
        {
            return group;
        }

        group.Add(picture);
        PictureFormat format = node.GetShape().GetPictureFormat();
        double cropLeft = format.GetCropLeft();
        double cropRight = format.GetCropRight();
        double cropTop = format.GetCropTop();
        double cropBottom = format.GetCropBottom();
        float x = (float)(picture.GetSize().Width * cropLeft);
        float y = (float)(picture.GetSize().Height * cropTop);
        float width = (float)(picture.GetSize().Width * (1d - cropLeft - cropRight));
        float height = (float)(picture.GetSize().Height * (1d - cropTop - cropBottom));
        RectangleF visible = new RectangleF(x - 0.5f, y - 0.5f, width + 1f, height + 1f);
        group.SetClip(new ClipRegion(visible));
        group.SetTransform(new TransformMatrix());
        float scaleX = target.Width / width;
        float scaleY = target.Height / height;
        group.GetTransform().Translate(-x * scaleX + target.X, -y * scaleY + target.Y);
        group.GetTransform().Scale(scaleX, scaleY);

        if (node.GetShape().GetHyperlink() == null)
        {
            return group;
        }
        if (shapeMap != null && shapeMap.ContainsKey(node.GetShape().GetHyperlink()))
        {
            Cell3 cell = (Cell3)shapeMap[node.GetShape().GetHyperlink()];
            shapeNodeMap[node] = cell;
            LinkArea area = new LinkArea(new RectangleF(target.X, target.Y, target.Width, target.Height), "" + node.GetHashCode());
            groupMap[node] = area;
            renderState.Root.Add(area);
            return group;
        }
        picture.SetLink(new LinkArea(visible, node.GetShape().GetHyperlink().GetAddress()));
        return group;
    }

    /// <summary>
    /// Draws a chart or picture at the current position plus the node's scaled offset, at its
    /// scaled size. An empty stream or zero area draws nothing. Charts are placed whole and
    /// pictures with their crop. Title passes remove the clip; other passes clip to the target. Any
    /// exception is caught and the shape is left out.
    /// </summary>
    private void DrawImageShape(ShapeNode node, bool titlePass)
    {
        renderState.OffsetX = (float)node.GetLeft() * (float)scale[0];
        renderState.OffsetY = (float)node.GetTop() * (float)scale[1];
        renderState.Height = (float)node.GetHeight() * (float)scale[1];
        renderState.Width = (float)node.GetWidth() * (float)scale[0];
        try
        {
            MemoryStream stream = GetShapeStream(node);
            stream.Seek(0L, SeekOrigin.Begin);
            if (stream.Length <= 0L || renderState.Height * renderState.Width == 0f)
            {
                return;
            }
            RectangleF target = new RectangleF(renderState.X + renderState.OffsetX, renderState.Y + renderState.OffsetY, renderState.Width, renderState.Height);
            DrawingGroup group = null;
            if (node.GetKind() != ElementKind.Chart)
            {
                group = PlaceCroppedImage(node, stream, target);
            }
            else
            {
                group = PlaceLinkedImage(node, stream, target);
            }
            if (renderState.IsTitlePass || titlePass)
            {
                group.SetClip((Rectangle2)null);
            }
            else
            {
                group.SetClip(new Rectangle2(new RectangleF(renderState.X + renderState.OffsetX, renderState.Y + renderState.OffsetY, renderState.Width, renderState.Height)));
            }
            renderState.AddElement(group);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns the position in pages of the first page of the block's sheet whose range contains
    /// the block's cell, or 0 when there is none. The block must have a cell, because the sheet
    /// index is read through it.
    /// </summary>
    private static int FindPageIndex(ArrayList pages, CellBlock2 block)
    {
        int index = -1;
        foreach (PrintPage pageItem in pages)
        {
            index++;
            if (pageItem.SheetIndex != block.GetCell().GetGrid().GetSheet().GetIndex())
            {
                continue;
            }
            if (block.GetRow() < pageItem.Range.FirstRow || block.GetColumn() < pageItem.Range.FirstColumn
                || block.GetColumn() > pageItem.Range.LastColumn || block.GetRow() > pageItem.Range.LastRow)
            {
                continue;
            }
            return index;
        }
        return 0;
    }

    /// <summary>
    /// Loads renderState with a block's height over its merged rows, vertical text offset,
    /// alignments and gridline flag. Gridlines follow the page setup, or else the export settings,
    /// and are off when there are none. A block with no format stops here. Otherwise a link to a
    /// cell in shapeMap becomes a LinkArea keyed by sheet name, row and column, while other links
    /// of type 0 or 1 set HasLink and the address. Background colour is set, and rotation is copied
    /// unless it equals 255.
    /// </summary>
    private void ApplyBlockStyle(CellBlock2 block)
    {
        renderState.Height = (float)block.GetHeight(sheet, block.GetRow(), pageInfo.ViewMinColumn, block.GetRowSpan()) * (float)scale[1];
        renderState.TextOffset = block.GetVerticalOffset(sheet, block.GetRow(), pageInfo.ViewMinColumn, block.GetRowSpan());
        renderState.HorizontalAlignment = block.GetAlignment();
        renderState.VerticalAlignment = block.GetFormat().GetVerticalAlignment();
        EmfRenderState state = renderState;
        bool showGridlines;
        if (sheet.GetPageSetup().PrintGridlines())
        {
            showGridlines = true;
        }
        else if (exportSettings == null)
        {
            showGridlines = false;
        }
        else
        {
            showGridlines = exportSettings.ShowGridlines;
        }
        state.ShowGridlines = showGridlines;

        AnimationStep format = block.GetFormat();
        if (format == null)
        {
            return;
        }
        Color backColor = SheetMetrics.GetBackgroundColor(format);

        if (block.GetHyperlink() != null)
        {
            if (shapeMap != null && shapeMap.ContainsKey(block.GetHyperlink()))
            {
                Cell3 target = (Cell3)shapeMap[block.GetHyperlink()];
                if (block.GetCell() == null)
                {
                    // A linked block without a cell gets one from the grid, because the link maps
                    // are keyed by cell.
                    block.SetCell(grid.GetCell(block.GetRow(), block.GetColumn(), false));
                }
                shapeNodeMap[block.GetCell()] = target;
                RectangleF bounds = new RectangleF(renderState.X, renderState.Y, renderState.Width, renderState.Height);
                object[] parts = new object[6];
                parts[0] = "";
                parts[1] = block.GetCell().GetGrid().GetSheet().GetName();
                parts[2] = "";
                parts[3] = block.GetCell().GetRow();
                parts[4] = "";
                parts[5] = block.GetCell().GetColumn();
                LinkArea area = new LinkArea(bounds, string.Concat(parts));
                groupMap[block.GetCell()] = area;
                renderState.Root.Add(area);
            }
            else
            {
                int linkType = block.GetHyperlink().GetLinkType(workbook.GetContext());
                switch (linkType)
                {
                    case 0:
                    case 1:
                        renderState.HasLink = true;
                        renderState.LinkAddress = block.GetHyperlink().GetAddress();
                        break;
                }
            }
        }

        renderState.BackColor = backColor;
        if (format.GetRotation() != 255)
        {
            renderState.Rotation = format.GetRotation();
        }
    }

    /// <summary>
    /// Draws the first chart of a chart sheet, scaled to fit the printable area with its aspect
    /// ratio kept. The ratio is the smaller of available width over chart width and available
    /// height over chart height, with margins multiplied by 72. For example, a 612 by 792 page with
    /// 0.75 margins leaves 504 by 684, so a 400 by 300 chart gets ratio 1.26 and becomes 504 by
    /// 378. The page content size is set to the full paper size.
    /// </summary>
    private void RenderChartSheet(CellFormat3 chartSheet)
    {
        renderState.Root = new DrawingGroup();
        ChartHost host = sheet.GetCharts().GetChart(0);
        CellFormat pageSetup = sheet.GetCharts().GetChart(0).GetPageSetup();
        renderState.Grid = sheet.GetGrid();
        renderState.ResetCells();
        renderState.ResetShapes();
        float ratio = 1f;
        renderState.ActiveBlock = null;
        renderState.OffsetX = 0f;
        renderState.OffsetY = 0f;
        renderState.Scale = scale;
        float width = (float)(host.GetShape().GetWidthPoints() * scale[0]);
        float height = (float)(host.GetShape().GetHeightPoints() * scale[1]);
        ratio = (float)Math.Min((pageSizePoints[0] - (pageSetup.GetLeftMargin() + pageSetup.GetRightMargin()) * 72d) / width,
            (pageSizePoints[1] - (pageSetup.GetTopMargin() + pageSetup.GetBottomMargin()) * 72d) / height);
        renderState.Width = width * ratio;
        renderState.Height = height * ratio;
        pageInfo.ContentWidth = pageSizePoints[0];
        pageInfo.ContentHeight = pageSizePoints[1];
        if (renderState.Height * renderState.Width != 0f)
        {
            MemoryStream stream = new MemoryStream();
            host.Save(stream, page.ImageFormat);
            stream.Seek(0L, SeekOrigin.Begin);
            if (stream.Length > 0L)
            {
                renderState.AddImage(stream);
            }
        }
        renderState.Complete();
        renderState.FlushAt(0f, 0f);
    }

    /// <summary>
    /// Renders the page's cells when the sheet has a print area. It reloads the sheet by the page's
    /// sheet index, copies ranges, sizes, titles, pictures and merges from the page, and renders
    /// the page range at the page bounds' origin. Chart sheets are drawn as a single chart, and if
    /// that throws, the normal cell render runs instead.
    /// </summary>
    public DrawingGroup BuildPrintContent()
    {
        grid = sheet.GetGrid();
        PrintPage info = pageInfo;
        sheetIndex = info.SheetIndex;
        sheet = workbook.GetContext().GetSheet(sheetIndex);
        scale = info.Scale;
        minRow = info.Range.FirstRow;
        maxRow = info.Range.LastRow;
        minColumn = info.Range.FirstColumn;
        viewMinRow = info.Range.FirstRow;
        pageWidthInches = info.WidthInches;
        pageHeightInches = info.HeightInches;
        contentWidth = info.ContentWidth;
        contentHeight = info.ContentHeight;
        firstRow = info.TitleFirstRow;
        lastRow = info.TitleLastRow;
        firstColumn = info.TitleFirstColumn;
        lastColumn = info.TitleLastColumn;
        pictures = info.Pictures;
        mergedRanges = info.MergedRanges;
        float top = info.Bounds.Y;
        float left = info.Bounds.X;
        if (sheet.GetSheetType() == CellType.Chart)
        {
            try
            {
                RenderChartSheet(sheet);
                return renderState.Root;
            }
            catch
            {
            }
        }
        CellRange2 range = new CellRange2(minRow, minColumn, maxRow, info.Range.LastColumn);
        RenderRange(range, left, top);
        return renderState.Root;
    }

    /// <summary>
    /// Same as BuildPrintContent, but minColumn and viewMinRow keep the smaller of their current
    /// value and the page's first column and row. The render uses the page's own column range.
    /// </summary>
    public DrawingGroup BuildFallbackContent()
    {
        grid = sheet.GetGrid();
        PrintPage info = pageInfo;
        sheetIndex = info.SheetIndex;
        sheet = workbook.GetContext().GetSheet(sheetIndex);
        scale = info.Scale;
        minRow = info.Range.FirstRow;
        maxRow = info.Range.LastRow;
        minColumn = Math.Min(info.Range.FirstColumn, minColumn);
        viewMinRow = Math.Min(info.Range.FirstRow, viewMinRow);
        pageWidthInches = info.WidthInches;
        pageHeightInches = info.HeightInches;
        contentWidth = info.ContentWidth;
        contentHeight = info.ContentHeight;
        firstRow = info.TitleFirstRow;
        lastRow = info.TitleLastRow;
        firstColumn = info.TitleFirstColumn;
        lastColumn = info.TitleLastColumn;
        pictures = info.Pictures;
        mergedRanges = info.MergedRanges;
        minRow = info.Range.FirstRow;
        maxRow = info.Range.LastRow;
        float top = info.Bounds.Y;
        float left = info.Bounds.X;
        if (sheet.GetSheetType() == CellType.Chart)
        {
            try
            {
                RenderChartSheet(sheet);
                return renderState.Root;
            }
            catch
            {
            }
        }
        CellRange2 range = new CellRange2(minRow, info.Range.FirstColumn, maxRow, info.Range.LastColumn);
        RenderRange(range, left, top);
        return renderState.Root;
    }

    /// <summary>
    /// A non-empty print area selects BuildPrintContent; otherwise BuildFallbackContent is used.
    /// </summary>
    public DrawingGroup CreateSheetContent()
    {
        if (sheet.GetPageSetup().PrintArea() != null && sheet.GetPageSetup().PrintArea().Length > 0)
        {
            return BuildPrintContent();
        }
        return BuildFallbackContent();
    }

    /// <summary>
    /// Draws sheet-level layers from startRow and startColumn into a new root. It uses a new
    /// SheetRenderer each call, then adds gridlines and shapes.
    /// </summary>
    public DrawingGroup RenderSheetLayers()
    {
        renderState.Root = new DrawingGroup();
        renderState.ResetRows();
        renderState.ResetColumns();
        renderState.ResetCells();
        renderState.ResetShapes();
        sheetRenderer = new SheetRenderer(workbook, renderState);
        sheetRenderer.Render(sheet, startRow, startColumn, pageInfo);
        renderState.DrawGridlines();
        renderState.DrawShapes();
        renderState.Complete();
        return renderState.Root;
    }

    /// <summary>
    /// Builds the strip of repeated title columns to the left of the print area. It returns an
    /// empty group with zero bounds when there are no title columns or they do not start left of
    /// the print area. The strip's width is the title columns' widths. Its height is the print-area
    /// rows plus any title rows outside the print area. Title rows outside the print area are drawn
    /// first, then the print-area rows, each across the title columns. Shapes in the combined range
    /// are placed in title mode, without the once-only check. bounds returns the strip size for
    /// Export's clip and offsets.
    /// </summary>
    public DrawingGroup BuildTitleColumns(ref RectangleF bounds)
    {
        float width = 0f;
        float height = 0f;
        DrawingGroup group = new DrawingGroup();
        renderState.Root = group;
        offsetY = 0f;
        offsetX = 0f;
        renderState.X = 0f;
        renderState.Y = 0f;
        bounds.Width = 0f;
        bounds.Height = 0f;
        if (firstColumn < 0 || lastColumn < 0)
        {
            return group;
        }
        if (firstColumn >= printArea.FirstColumn)
        {
            return group;
        }

        for (int column = firstColumn; column <= lastColumn; column++)
        {
            width += (float)(sheet.GetGrid().GetColumnWidth(column) * 72d * scale[0]);
        }
        for (int row = printArea.FirstRow; row <= printArea.LastRow; row++)
        {
            // Print-area rows are counted through GetRowHeightPoints; rows outside the print area
            // are multiplied by 72 from GetRowHeight.
            height += (float)(sheet.GetGrid().GetRowHeightPoints(row) * scale[1]);
        }
        for (int row = firstRow; row <= lastRow && row >= 0; row++)
        {
            if (row < printArea.FirstRow || row > printArea.LastRow)
            {
                height += (float)(sheet.GetGrid().GetRowHeight(row) * 72d * scale[1]);
            }
        }

        renderState.FirstRow = printArea.FirstRow;
        renderState.FirstColumn = Math.Min(printArea.FirstColumn, firstColumn);
        renderState.LastRow = printArea.LastRow;
        renderState.LastColumn = Math.Max(printArea.LastColumn, lastColumn);
        renderState.Grid = sheet.GetGrid();
        renderState.ResetRows();
        renderState.ResetColumns();
        renderState.ResetCells();
        renderState.ResetShapes();
        renderState.IsTitlePass = true;
        offsetY = 0f;
        offsetX = 0f;
        renderState.Scale = scale;

        for (int row = firstRow; row <= lastRow && row >= 0; row++)
        {
            if (row >= printArea.FirstRow && row <= printArea.LastRow)
            {
                continue;
            }
            double rowHeight = sheet.GetGrid().GetRowHeight(row);
            RenderRow(row, printArea.FirstRow, firstColumn, printArea.LastRow, lastColumn);
            renderState.Y += (float)(rowHeight * 72d * scale[1]);
        }
        for (int row = printArea.FirstRow; row <= printArea.LastRow; row++)
        {
            double rowHeight = sheet.GetGrid().GetRowHeight(row);
            RenderRow(row, printArea.FirstRow, firstColumn, printArea.LastRow, lastColumn);
            renderState.Y += (float)(rowHeight * 72d * scale[1]);
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            page.ColumnHeaders.Add(column);
        }

        bounds.X = 0f;
        bounds.Y = 0f;
        bounds.Width = width;
        bounds.Height = height;
        CellRange2 range = new CellRange2(renderState.FirstRow, renderState.FirstColumn, renderState.LastRow, renderState.LastColumn);
        PlaceShapes(range, true);
        renderState.DrawBackgrounds(offsetX, offsetY, this);
        renderState.DrawCellBorders(offsetX, offsetY, this);
        renderState.DrawGridlines();
        renderState.DrawShapes();
        renderState.FlushAt(0f, 0f);
        renderState.Complete();
        renderState.IsTitlePass = false;
        return group;
    }

    /// <summary>
    /// Builds the strip of repeated title rows above the print area. It returns an empty group with
    /// zero bounds when there are no title rows or they do not start above the print area. The
    /// width is the print-area columns plus any title columns outside them, and the height is the
    /// title rows' heights. Each title row is added to the page's row headers and drawn across the
    /// print-area columns. Shapes are placed in title mode and the layers are drawn in the same
    /// order as for cells.
    /// </summary>
    public DrawingGroup BuildTitleRows(ref RectangleF bounds)
    {
        float width = 0f;
        float height = 0f;
        DrawingGroup group = new DrawingGroup();
        renderState.Root = group;
        offsetY = 0f;
        offsetX = 0f;
        renderState.X = 0f;
        renderState.Y = 0f;
        bounds.Width = 0f;
        bounds.Height = 0f;
        if (firstRow < 0 || lastRow < 0)
        {
            return group;
        }
        if (firstRow >= printArea.FirstRow)
        {
            return group;
        }

        for (int column = printArea.FirstColumn; column <= printArea.LastColumn; column++)
        {
            width += (float)(sheet.GetGrid().GetColumnWidth(column) * 72d * scale[0]);
        }
        for (int column = firstColumn; column <= lastColumn && column >= 0; column++)
        {
            if (column < printArea.FirstColumn || column > printArea.LastColumn)
            {
                width += (float)(sheet.GetGrid().GetColumnWidth(column) * 72d * scale[0]);
            }
        }
        for (int row = firstRow; row <= lastRow && row >= 0; row++)
        {
            height += (float)(sheet.GetGrid().GetRowHeight(row) * 72d * scale[1]);
        }

        bounds.X = 0f;
        bounds.Y = 0f;
        bounds.Width = width;
        bounds.Height = height;
        renderState.FirstRow = Math.Min(firstRow, printArea.FirstRow);
        renderState.FirstColumn = printArea.FirstColumn;
        renderState.LastRow = Math.Max(lastRow, printArea.LastRow);
        renderState.LastColumn = printArea.LastColumn;
        renderState.Grid = sheet.GetGrid();
        renderState.ResetRows();
        renderState.ResetColumns();
        renderState.ResetCells();
        renderState.ResetShapes();
        offsetX = 0f;
        offsetY = 0f;
        renderState.Scale = scale;
        renderState.IsTitlePass = true;

        for (int row = firstRow; row <= lastRow; row++)
        {
            double rowHeight = sheet.GetGrid().GetRowHeight(row);
            page.RowHeaders.Add(row);
            RenderRow(row, firstRow, printArea.FirstColumn, lastRow, printArea.LastColumn);
            renderState.Y += (float)(rowHeight * 72d * scale[1]);
        }

        bounds.Width = width;
        bounds.Height = height;
        CellRange2 range = new CellRange2(renderState.FirstRow, renderState.FirstColumn, renderState.LastRow, renderState.LastColumn);
        PlaceShapes(range, true);
        renderState.DrawBackgrounds(offsetX, offsetY, this);
        renderState.DrawCellBorders(offsetX, offsetY, this);
        renderState.DrawGridlines();
        renderState.DrawShapes();
        renderState.FlushAt(0f, 0f);
        renderState.Complete();
        renderState.IsTitlePass = false;
        return group;
    }

    /// <summary>
    /// Returns the page bounds as a new Rectangle2. Export assigns it to the sink before choosing
    /// intersecting groups.
    /// </summary>
    public Rectangle2 CreatePageBounds()
    {
        Rectangle2 bounds = new Rectangle2(pageInfo.Bounds);
        return bounds;
    }
}
