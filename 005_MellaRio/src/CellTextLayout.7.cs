/*
 * Renders one page layout of a sheet into a DrawingGroup by setting fields on the shared Writer
 * and then driving its drawing calls. Render picks the print-area path or the default path. Both
 * copy the layout's bounds, scale and break data into this object's fields, then either fit a
 * chart sheet onto the page or lay out a cell range. A chart that throws falls back to the cell
 * range. BuildTitleColumns and BuildTitleRows reuse the same Writer to draw repeated title areas
 * into a fresh group and report its size through the area argument, while the cell and shape
 * helpers read Writer's position and size fields, so those fields must be set for the current item
 * first.
 */
using System;

internal partial class CellTextLayout : DrawableBase
{
    /// <summary>
    /// Places a shape at the writer's current origin plus the shape's own scaled offset, builds a
    /// group for it and hands that group to the writer.
    /// </summary>
    private void DrawShape(ShapeNode shape, bool unclipped)
    {
        System.Drawing.RectangleF boundScaled = default(System.Drawing.RectangleF);
        DrawingGroup hyperlinkShape = default(DrawingGroup);
        // Horizontal values use scaleFactors[0] and vertical ones use scaleFactors[1]; for
        // example, an offset of 10 at a horizontal scale of 1.5 gives ayvd = 15.
        Writer.ayvd = (float)shape.kur() * (float)scaleFactors[0];
        Writer.ayve = (float)shape.kup() * (float)scaleFactors[1];
        Writer.ayui = (float)shape.kuz() * (float)scaleFactors[1];
        Writer.ayuj = (float)shape.kux() * (float)scaleFactors[0];
        try
        {
            System.IO.MemoryStream memoryStream = this.bbrk(shape);
            // Rewinds the stream so the group builders read it from the start.
            memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
            if (memoryStream.Length <= 0L)
            {
                return;
            }
            // A product of zero means either the width or the height is zero, so nothing is drawn.
            if (Writer.ayui * Writer.ayuj == 0f)
            {
                return;
            }
            // The bounds sit at the writer's origin (ayuk, ayul) shifted by the shape's offset,
            // with the scaled width and height.
            boundScaled = new System.Drawing.RectangleF(Writer.ayuk + Writer.ayvd, Writer.ayul + Writer.ayve, Writer.ayuj, Writer.ayui);
            hyperlinkShape = null;
            // Nodes of kind Shape go through the rotated-shape builder; every other kind is built
            // as an image group.
            if (shape.kve() == NodeKind.Shape)
            {
                hyperlinkShape = BuildRotatedShape(shape, memoryStream, boundScaled);
            }
            else
            {
                hyperlinkShape = BuildImageGroup(shape, memoryStream, boundScaled);
            }
            // ayvx is true while title areas are built, and in that case, or when the caller asks
            // for it, the shape gets no clip; otherwise it is clipped to the same rectangle as its
            // bounds.
            if (Writer.ayvx || unclipped)
            {
                hyperlinkShape.__n454f63ac30c8322997ef025e((BoundsBox)null);
            }
            else
            {
                hyperlinkShape.__n454f63ac30c8322997ef025e(new BoundsBox(new System.Drawing.RectangleF(Writer.ayuk + Writer.ayvd, Writer.ayul + Writer.ayve, Writer.ayuj, Writer.ayui)));
            }
            Writer.aywf((DrawingElement)hyperlinkShape);
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// Returns the position in pages of the first layout whose page number matches the cell's sheet
    /// and whose row ranges hold both the cell's first and last rows. With no match it returns 0,
    /// the same as a match on the first page.
    /// </summary>
    private static int FindPageIndex(System.Collections.ArrayList pages, ReportCell cell)
    {
        int index = -1;
        System.Collections.IEnumerator enumerator = pages.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                PageLayout current = (PageLayout)enumerator.Current;
                // The index is raised before the test, so it starts at -1 and the first page is 0.
                index++;
                if (current.PageNumber == cell.GetSheet().uay().agqk().lpq() && cell.GetFirstRow() >= current.Options.anoo && cell.GetFirstRow() <= current.Options.LastRow && cell.GetLastRow() >= current.Options.anop && cell.GetLastRow() <= current.Options.anor)
                {
                    return index;
                }
            }
            return 0;
        }
        finally
        {
            // Runs on the early return too, so the enumerator is disposed on every exit.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
    /// <summary>
    /// Loads the writer with one cell's height, length, state and style values before the cell is
    /// drawn.
    /// </summary>
    private void PrepareCell(ReportCell cell)
    {
        // Height is the span summed from the first row over the current range's rows, times the
        // vertical scale.
        Writer.ayui = (float)cell.SumRangeSpan(Book, cell.GetFirstRow(), CurrentRange.Rows, cell.GetRowStep()) * (float)scaleFactors[1];
        Writer.ayun = cell.SumRangeLength(Book, cell.GetFirstRow(), CurrentRange.Rows, cell.GetRowStep());
        Writer.ayuu = cell.GetState();
        Writer.ayut = cell.GetFormula().apdj();
        bool useSpecifiedVisibleState;
        // The book's own setting takes precedence; otherwise the export setting decides, and with
        // neither the flag is false.
        if (Book.lpz().whh())
        {
            useSpecifiedVisibleState = true;
        }
        else if (ExportSetting != null)
        {
            useSpecifiedVisibleState = ExportSetting.bdie;
        }
        else
        {
            useSpecifiedVisibleState = false;
        }
        Writer.ayur = useSpecifiedVisibleState;
        CellStyle2 cellStyle = cell.GetFormula();
        // With no style, the height and state above stay set, but the color and ayuv keep their
        // earlier values.
        if (cellStyle == null)
        {
            return;
        }
        System.Drawing.Color color = CellFilter.acag(cellStyle);
        if (cell.GetStyle() != null)
        {
            Cell4 value;
            // A style already present in ActiveCells is recorded against the cell's sheet and gets
            // a label at the writer's current position.
            if (ActiveCells != null && ActiveCells.ContainsKey(cell.GetStyle()))
            {
                value = (Cell4)ActiveCells[cell.GetStyle()];
                // The sheet is looked up from the first and last rows when it is missing, because
                // both tables below are keyed by it.
                if (cell.GetSheet() == null)
                {
                    cell.SetSheet(Measurer.agqz(cell.GetFirstRow(), cell.GetLastRow(), false));
                }
                ImageTable[cell.GetSheet()] = value;
                // The label text alternates three fixed pieces with three values read from the
                // cell's sheet.
                object[] args = new object[6];
                args[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                args[1] = cell.GetSheet().uay().agqk().lqs();
                args[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                args[3] = cell.GetSheet().uax();
                args[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                args[5] = cell.GetSheet().ube();
                LabelShape label = new LabelShape(new System.Drawing.RectangleF(Writer.ayuk, Writer.ayul, Writer.ayuj, Writer.ayui), string.Concat(args));
                // The same label is stored in BrushTable and also added to the writer's current
                // group.
                BrushTable[cell.GetSheet()] = label;
                ((Container)Writer.ayuc).__n454f63ac30c8322997ef025e((DrawingElement)label);
            }
            else
            {
                int kind = cell.GetStyle().axbu(Context.afos());
                // Kinds 0 and 1 set the same flag and value; any other kind leaves them untouched.
                switch (kind)
                {
                    case 0:
                        {
                            Writer.ayvm = true;
                            Writer.ayvn = cell.GetStyle().axbw();
                        }
                        break;
                    case 1:
                        {
                            Writer.ayvm = true;
                            Writer.ayvn = cell.GetStyle().axbw();
                        }
                        break;
                }
            }
        }
        Writer.ayuq = color;
        // A value of 255 leaves ayuv as it was, and any other value overwrites it.
        if (cellStyle.apdh() != 255)
        {
            Writer.ayuv = cellStyle.apdh();
        }
    }
    /// <summary>
    /// Scales a chart sheet to fit inside the page margins and writes it as one stream into a new
    /// writer group.
    /// </summary>
    private void RenderChartSheet(Worksheet2 sheet)
    {
        System.IO.MemoryStream memoryStream = default(System.IO.MemoryStream);
        Writer.ayuc = new DrawingGroup();
        WorkbookContext2 chartContext = Book.lpe().amnw(0);
        CellFormat11 pageFormat = Book.lpe().amnw(0).rrx();
        Writer.ayvg = Book.loi();
        Writer.aywj();
        Writer.aywr();
        float scaleFactor = 1f;
        Writer.ayus = null;
        Writer.ayvd = 0f;
        Writer.ayve = 0f;
        Writer.ayvs = scaleFactors;
        float chartWidth = (float)(chartContext.roy().fwf() * scaleFactors[0]);
        float chartHeight = (float)(chartContext.roy().fwk() * scaleFactors[1]);
        // Margins are in inches and become points through the factor of 72, and the smaller of the
        // two fit ratios keeps the whole chart on the page. For example, a 612 by 792 page with
        // margins of 0.75+0.75 and 1+1 leaves 504 by 648; a 400 by 600 chart gives ratios of 1.26
        // and 1.08, so the scale is 1.08.
        scaleFactor = (float)System.Math.Min((PageDimensions[0] - (pageFormat.whn() + pageFormat.whe()) * 72d) / chartWidth, (PageDimensions[1] - (pageFormat.wia() + pageFormat.wgz()) * 72d) / chartHeight);
        Writer.ayuj = chartWidth * scaleFactor;
        Writer.ayui = chartHeight * scaleFactor;
        // The range's gutter and leading fields take the full page dimensions.
        CurrentRange.GutterWidth = PageDimensions[0];
        CurrentRange.LeadingSpace = PageDimensions[1];
        // A zero width or height skips writing the chart, but the finishing calls below still run.
        if (Writer.ayui * Writer.ayuj != 0f)
        {
            memoryStream = new System.IO.MemoryStream();
            chartContext.rpf(memoryStream, Document.__n9400f1b21cb527d7fa3d3eab);
            memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
            if (memoryStream.Length > 0L)
            {
                Writer.aywf(memoryStream);
            }
        }
        Writer.aywe();
        Writer.aywc(0f, 0f);
    }
    /// <summary>
    /// Copies the layout's bounds, scale and break data into this object and draws its range from
    /// the printable area's origin.
    /// </summary>
    public DrawingGroup RenderFromPrintArea()
    {
        // Measurer is read from the current Book before Book is replaced by the sheet for this
        // layout's page number.
        Measurer = Book.loi();
        PageLayout layout = CurrentRange;
        Mode = layout.PageNumber;
        Book = Context.afos().tdj(Mode);
        scaleFactors = layout.Scale;
        ClipStartX = layout.Options.anoo;
        ClipStartY = layout.Options.LastRow;
        ClipEndX = layout.Options.anop;
        TotalRows = layout.Options.anoo;
        PageWidthInches = layout.HeaderGap;
        PageHeightInches = layout.FooterGap;
        ContentWidth = layout.GutterWidth;
        ContentHeight = layout.LeadingSpace;
        StartColumn = layout.PageCount;
        MaxRow = layout.RowCount;
        EndColumn = layout.ColumnCount;
        EndRow = layout.BreakCount;
        pendingItems = layout.Breaks;
        Segments = layout.Pages;
        float top = 0f;
        float left = 0f;
        top = layout.PrintableArea.Y;
        left = layout.PrintableArea.X;
        // Any exception while drawing a chart is swallowed, and control falls through to drawing
        // the cell range instead.
        if (Book.lon() == SheetKind2.Chart)
        {
            try
            {
                this.RenderChartSheet(Book);
                return Writer.ayuc;
            }
            catch
            {
            }
        }
        CellRange2 bound = new CellRange2(ClipStartX, ClipEndX, ClipStartY, layout.Options.anor);
        this.bbrk(bound, left, top);
        return Writer.ayuc;
    }
    /// <summary>
    /// Same as the print-area path except for how ClipEndX and TotalRows are set.
    /// </summary>
    public DrawingGroup RenderDefault()
    {
        Measurer = Book.loi();
        PageLayout layout = CurrentRange;
        Mode = layout.PageNumber;
        Book = Context.afos().tdj(Mode);
        scaleFactors = layout.Scale;
        ClipStartX = layout.Options.anoo;
        ClipStartY = layout.Options.LastRow;
        // These keep the smaller of the layout value and the value already held, so they never
        // grow across calls.
        ClipEndX = System.Math.Min(layout.Options.anop, ClipEndX);
        TotalRows = System.Math.Min(layout.Options.anoo, TotalRows);
        PageWidthInches = layout.HeaderGap;
        PageHeightInches = layout.FooterGap;
        ContentWidth = layout.GutterWidth;
        ContentHeight = layout.LeadingSpace;
        StartColumn = layout.PageCount;
        MaxRow = layout.RowCount;
        EndColumn = layout.ColumnCount;
        EndRow = layout.BreakCount;
        pendingItems = layout.Breaks;
        Segments = layout.Pages;
        ClipStartX = layout.Options.anoo;
        ClipStartY = layout.Options.LastRow;
        float top = 0f;
        float left = 0f;
        top = layout.PrintableArea.Y;
        left = layout.PrintableArea.X;
        // Non-chart sheets draw the range directly, and chart sheets try the chart first.
        if (Book.lon() != SheetKind2.Chart)
        {
            CellRange2 bound = new CellRange2(ClipStartX, layout.Options.anop, ClipStartY, layout.Options.anor);
            this.bbrk(bound, left, top);
            return Writer.ayuc;
        }
        try
        {
            this.RenderChartSheet(Book);
            return Writer.ayuc;
        }
        catch
        {
        }
        CellRange2 bound2 = new CellRange2(ClipStartX, layout.Options.anop, ClipStartY, layout.Options.anor);
        this.bbrk(bound2, left, top);
        return Writer.ayuc;
    }
    public DrawingGroup Render()
    {
        // A non-null, non-empty print area selects the print-area path.
        if (Book.lpz().wja() != null && Book.lpz().wja().Length > 0)
        {
            return RenderFromPrintArea();
        }
        return RenderDefault();
    }
    /// <summary>
    /// Starts a fresh writer group, runs the writer's setup calls, lets a RangeFormatter lay out
    /// pages FirstPage to LastPage, then runs the finishing calls.
    /// </summary>
    public DrawingGroup FormatPages()
    {
        Writer.ayuc = new DrawingGroup();
        Writer.aywi();
        Writer.aywh();
        Writer.aywj();
        Writer.aywr();
        pageBuilder = new RangeFormatter(Context, Writer);
        pageBuilder.Format(Book, FirstPage, LastPage, CurrentRange);
        Writer.aywk();
        Writer.aywm();
        Writer.aywe();
        return Writer.ayuc;
    }
    /// <summary>
    /// Draws the repeated title columns into a new group and returns it. area comes back zero-sized
    /// with an empty group when the title range is absent or lies outside the bounds.
    /// </summary>
    public DrawingGroup BuildTitleColumns(ref System.Drawing.RectangleF area)
    {
        float width = 0f;
        float height = 0f;
        DrawingGroup ayuc = new DrawingGroup();
        Writer.ayuc = ayuc;
        offsetY = 0f;
        offsetX = 0f;
        Writer.ayuk = 0f;
        Writer.ayul = 0f;
        area.Width = 0f;
        area.Height = 0f;
        if (EndColumn >= 0)
        {
            if (EndRow >= 0 && EndColumn < bounds.anop)
            {
                // Width sums the title columns, each converted to points and scaled horizontally.
                for (int i = EndColumn; i <= EndRow; i++)
                {
                    width += (float)(Book.loi().GetColumnWidthCharsRatio(i) * 72d * scaleFactors[0]);
                }
                for (int j = bounds.anoo; j <= bounds.LastRow; j++)
                {
                    height += (float)(Book.loi().GetColumnWidth(j) * scaleFactors[1]);
                }
                // Adds title rows outside the bounds' rows so no row is counted twice; with bounds
                // 5..10 and titles 2..7, only rows 2, 3 and 4 are added. The k >= 0 test ends the
                // loop at once for a negative start.
                for (int k = StartColumn; k <= MaxRow && k >= 0; k++)
                {
                    if (k < bounds.anoo || k > bounds.LastRow)
                    {
                        height += (float)(Book.loi().GetColumnWidthInInches(k) * 72d * scaleFactors[1]);
                    }
                }
                Writer.ayue = bounds.anoo;
                Writer.ayuf = System.Math.Min(bounds.anop, EndColumn);
                Writer.ayug = bounds.LastRow;
                Writer.ayuh = System.Math.Max(bounds.anor, EndRow);
                Writer.ayvg = Book.loi();
                Writer.aywi();
                Writer.aywh();
                Writer.aywj();
                Writer.aywr();
                // Turns off clipping in DrawShape until the title area is finished.
                Writer.ayvx = true;
                this.offsetX = (offsetY = 0f);
                Writer.ayvs = scaleFactors;
                // Rows outside the bounds are laid out first, then the rows inside them, with ayul
                // advancing by each row's scaled height.
                for (int rowIndex = StartColumn; rowIndex <= MaxRow && rowIndex >= 0; rowIndex++)
                {
                    if (rowIndex < bounds.anoo || rowIndex > bounds.LastRow)
                    {
                        double rowHeight = Book.loi().GetColumnWidthInInches(rowIndex);
                        LayoutLine(rowIndex, bounds.anoo, EndColumn, bounds.LastRow, EndRow);
                        Writer.ayul += (float)(rowHeight * 72d * scaleFactors[1]);
                    }
                }
                for (int rowIndex = bounds.anoo; rowIndex <= bounds.LastRow; rowIndex++)
                {
                    double rowHeight = Book.loi().GetColumnWidthInInches(rowIndex);
                    LayoutLine(rowIndex, bounds.anoo, EndColumn, bounds.LastRow, EndRow);
                    Writer.ayul += (float)(rowHeight * 72d * scaleFactors[1]);
                }
                // Each title column is recorded in the document's list.
                for (int column = EndColumn; column <= EndRow; column++)
                {
                    Document.__n4523540f1504cd17100c4835.Add(column);
                }
                area.X = 0f;
                area.Y = 0f;
                area.Width = width;
                area.Height = height;
                CellRange2 bound = new CellRange2(Writer.ayue, Writer.ayuf, Writer.ayug, Writer.ayuh);
                this.ProcessCells(bound, true);
                Writer.aywc(offsetX, offsetY, this);
                Writer.aywf(offsetX, offsetY, this);
                Writer.aywk();
                Writer.aywm();
                Writer.aywc(0f, 0f);
                Writer.aywe();
                Writer.ayvx = false;
                return ayuc;
            }
        }
        return ayuc;
    }
    /// <summary>
    /// Draws the repeated title rows into a new group; the range spans from the smaller start row
    /// to the larger end row over the bounds' columns.
    /// </summary>
    public DrawingGroup BuildTitleRows(ref System.Drawing.RectangleF area)
    {
        float width = 0f;
        float height = 0f;
        DrawingGroup ayuc = new DrawingGroup();
        Writer.ayuc = ayuc;
        offsetY = 0f;
        offsetX = 0f;
        Writer.ayuk = 0f;
        Writer.ayul = 0f;
        area.Width = 0f;
        area.Height = 0f;
        if (StartColumn >= 0)
        {
            if (MaxRow >= 0 && MaxRow < bounds.anoo)
            {
                for (int i = bounds.anop; i <= bounds.anor; i++)
                {
                    width += (float)(Book.loi().GetColumnWidthCharsRatio(i) * 72d * scaleFactors[0]);
                }
                // Width covers the bounds' columns plus any title columns, and the j >= 0 test
                // skips a negative start.
                for (int j = EndColumn; j <= EndRow && j >= 0; j++)
                {
                    width += (float)(Book.loi().GetColumnWidthCharsRatio(j) * 72d * scaleFactors[0]);
                }
                for (int k = StartColumn; k <= MaxRow && k >= 0; k++)
                {
                    height += (float)(Book.loi().GetColumnWidthInInches(k) * 72d * scaleFactors[1]);
                }
                area.X = 0f;
                area.Y = 0f;
                area.Width = width;
                area.Height = height;
                Writer.ayue = System.Math.Min(StartColumn, bounds.anoo);
                Writer.ayuf = bounds.anop;
                Writer.ayug = System.Math.Max(MaxRow, bounds.LastRow);
                Writer.ayuh = bounds.anor;
                Writer.ayvg = Book.loi();
                Writer.aywi();
                Writer.aywh();
                Writer.aywj();
                Writer.aywr();
                this.offsetX = 0f;
                this.offsetY = 0f;
                Writer.ayvs = scaleFactors;
                Writer.ayvx = true;
                // Each title row is recorded in the document's list and laid out, and the writer's
                // y position moves down by its scaled height.
                for (int rowIndex = StartColumn; rowIndex <= MaxRow; rowIndex++)
                {
                    double rowHeight = Book.loi().GetColumnWidthInInches(rowIndex);
                    Document.__n4ec9599fc203d176a301536c.Add(rowIndex);
                    LayoutLine(rowIndex, StartColumn, bounds.anop, MaxRow, bounds.anor);
                    Writer.ayul += (float)(rowHeight * 72d * scaleFactors[1]);
                }
                area.Width = width;
                area.Height = height;
                CellRange2 bound = new CellRange2(Writer.ayue, Writer.ayuf, Writer.ayug, Writer.ayuh);
                this.ProcessCells(bound, true);
                Writer.aywc(offsetX, offsetY, this);
                Writer.aywf(offsetX, offsetY, this);
                Writer.aywk();
                Writer.aywm();
                Writer.aywc(0f, 0f);
                Writer.aywe();
                Writer.ayvx = false;
                return ayuc;
            }
        }
        return ayuc;
    }
    /// <summary>
    /// Wraps the current range's printable area in a new BoundsBox on each call.
    /// </summary>
    public BoundsBox GetPrintableBounds()
    {
        BoundsBox printableBounds = new BoundsBox(CurrentRange.PrintableArea);
        return printableBounds;
    }
    private sealed partial class DescendantEnumerator : System.Collections.Generic.IEnumerable<ShapeNode>, System.Collections.Generic.IEnumerator<ShapeNode>
    {
        private ShapeNode current;
        /// <summary>
        /// A state of -2 marks an instance that was created but not yet handed out as an
        /// enumerator.
        /// </summary>
        private int state;
        private int initialThreadId;
        public CellTextLayout owner;
        public System.Collections.ArrayList SourceList;
        public System.Collections.ArrayList sourceRows;
        public ShapeNode Node;
        public ShapeNode child;
        public System.Collections.IEnumerator SourceEnumerator;
        public System.IDisposable sourceDisposable;
        public System.Collections.Generic.IEnumerator<ShapeNode> childEnumerator;

        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<ShapeNode> System.Collections.Generic.IEnumerable<ShapeNode>.GetEnumerator()
        {
            CellTextLayout.DescendantEnumerator enumerator = default(CellTextLayout.DescendantEnumerator);
            // The instance itself is reused only on the thread that created it and only once; any
            // other call gets a new instance with the same owner.
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == this.initialThreadId && this.state == -2)
            {
                this.state = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new CellTextLayout.DescendantEnumerator(0)
                {
                    owner = this.owner
                };
            }
            // The rows list is copied onto whichever instance is returned, so each enumeration
            // gets it as its source.
            enumerator.SourceList = this.sourceRows;
            return enumerator;
        }
        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic form returns the same enumerator as the generic one.
            return ((System.Collections.Generic.IEnumerable<ShapeNode>)this).GetEnumerator();
        }
    }
}
