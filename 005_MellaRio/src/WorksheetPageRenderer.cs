/*
 * Renders one worksheet page into a RenderGroup by copying the page's layout from pageInfo into
 * fields, then drawing either a chart sheet as a single EMF image fitted between the margins or
 * the page's cell range through RenderArea. Pictures are loaded as metafiles, scaled and moved
 * onto their target bounds, and optionally cropped and clipped. Cell and picture hyperlinks whose
 * target is in internalLinks are recorded in linkTargets and linkAreas and placed on context.Page
 * as named link areas. Other hyperlinks are attached to the image or passed to the context. All
 * methods share context, scale and pageInfo, so those must be set before any render call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetPageRenderer : RenderContainer
{
    private RenderGroup RenderPlainPicture(PictureRenderItem picture, Stream imageStream, RectangleF bounds)
    {
        // The first load only serves to read the metafile header. The stream is rewound and
        // reloaded at the header's natural size, so image.Size below is in the metafile's own
        // units, not the shape's.
        MetafileElement image = MetafileElement.FromStream(new PointF(0f, 0f), new SizeF((float)picture.Shape.Width, (float)picture.Shape.Height), imageStream);
        SizeF naturalSize = new SizeF((float)image.Header.Width, (float)image.Header.Height);
        imageStream.Position = 0L;
        image = MetafileElement.FromStream(new PointF(0f, 0f), naturalSize, imageStream);
        RenderGroup group = new RenderGroup();
        // A near-zero resolution product returns an empty group, so nothing is drawn and no
        // hyperlink is added.
        if (image.Header.ResolutionX * image.Header.ResolutionY < 0.0001)
        {
            return group;
        }

        group.AddElement(image);
        float left = 0f;
        float top = 0f;
        float width = image.Size.Width;
        float height = image.Size.Height;
        // The link rectangle is widened by half a unit on every side of the full image.
        RectangleF imageArea = new RectangleF(left - 0.5f, top - 0.5f, width + 1f, height + 1f);
        group.Apply(new GraphicsStateScope());
        // Example: bounds 200 wide over an image 100 wide gives scaleX 2. The translation is in
        // scaled units, so image coordinate left lands on bounds.X.
        float scaleX = bounds.Width / width;
        float scaleY = bounds.Height / height;
        group.Transform.Translate(-left * scaleX + bounds.X, -top * scaleY + bounds.Y);
        group.Transform.Scale(scaleX, scaleY);
        AddPictureLink(picture, image, imageArea, bounds, 11);
        return group;
    }

    private RenderGroup RenderCroppedPicture(PictureRenderItem picture, Stream imageStream, RectangleF bounds)
    {
        // Loads the metafile twice, as RenderPlainPicture does, so that the crop fractions apply
        // to the natural size.
        MetafileElement image = MetafileElement.FromStream(new PointF(0f, 0f), new SizeF((float)picture.Shape.Width, (float)picture.Shape.Height), imageStream);
        SizeF naturalSize = new SizeF((float)image.Header.Width, (float)image.Header.Height);
        imageStream.Position = 0L;
        image = MetafileElement.FromStream(new PointF(0f, 0f), naturalSize, imageStream);
        RenderGroup group = new RenderGroup();
        if (image.Header.ResolutionX * image.Header.ResolutionY < 0.0001)
        {
            return group;
        }

        group.AddElement(image);
        PictureCrop crop = picture.Shape.Crop;
        double cropLeft = crop.Left;
        double cropRight = crop.Right;
        double cropTop = crop.Top;
        double cropBottom = crop.Bottom;
        // Crop values are fractions of each edge. Example: width 400, cropLeft 0.1, cropRight 0.2
        // gives left 40 and visible width 400 × 0.7 = 280, which is then stretched to
        // bounds.Width.
        float left = (float)(image.Size.Width * cropLeft);
        float top = (float)(image.Size.Height * cropTop);
        float width = (float)(image.Size.Width * (1d - cropLeft - cropRight));
        float height = (float)(image.Size.Height * (1d - cropTop - cropBottom));
        RectangleF visibleArea = new RectangleF(left - 0.5f, top - 0.5f, width + 1f, height + 1f);
        // The clip keeps only the uncropped part, padded by half a unit. The same rectangle
        // becomes the external link area.
        group.Apply(new ClipRegion(visibleArea));
        group.Apply(new GraphicsStateScope());
        float scaleX = bounds.Width / width;
        float scaleY = bounds.Height / height;
        group.Transform.Translate(-left * scaleX + bounds.X, -top * scaleY + bounds.Y);
        group.Transform.Scale(scaleX, scaleY);
        AddPictureLink(picture, image, visibleArea, bounds, 14);
        return group;
    }

    /// <summary>
    /// nameKey is only passed to RecordTableEnumerator.Decode to build the link area's name. A null
    /// hyperlink adds nothing.
    /// </summary>
    private void AddPictureLink(PictureRenderItem picture, MetafileElement image, RectangleF imageArea, RectangleF bounds, int nameKey)
    {
        var hyperlink = picture.Shape.Hyperlink;
        if (hyperlink == null)
        {
            return;
        }

        // An internal target gets a page-level link area over the full bounds, named from the
        // decoded prefix plus the picture's hash code. It returns before any link is attached to
        // the image.
        if (internalLinks != null && internalLinks.ContainsKey(hyperlink))
        {
            LinkDestination destination = (LinkDestination)internalLinks[hyperlink];
            linkTargets[picture] = destination;
            LinkArea area = new LinkArea(bounds, string.Concat(RecordTableEnumerator.Decode("", nameKey), picture.GetHashCode()));
            linkAreas[picture] = area;
            context.Page.AddElement(area);
            return;
        }

        image.AddLink(new LinkArea(imageArea, hyperlink.Address));
    }

    private void RenderPicture(PictureRenderItem picture, bool noClip)
    {
        // The picture's position and size are converted to page units with scale[0] for horizontal
        // values and scale[1] for vertical ones.
        context.OffsetX = (float)picture.Left * (float)scale[0];
        context.OffsetY = (float)picture.Top * (float)scale[1];
        context.Height = (float)picture.Height * (float)scale[1];
        context.Width = (float)picture.Width * (float)scale[0];
        try
        {
            MemoryStream imageStream = GetImageStream(picture);
            imageStream.Seek(0L, SeekOrigin.Begin);
            // An empty image stream or a zero width or height ends the call before any group is
            // built.
            if (imageStream.Length <= 0L || context.Height * context.Width == 0f)
            {
                return;
            }

            RectangleF bounds = new RectangleF(context.X + context.OffsetX, context.Y + context.OffsetY, context.Width, context.Height);
            RenderGroup group;
            // OLE pictures ignore cropping. Every other kind goes through the cropped path.
            if (picture.Kind == PictureKind.Ole)
            {
                group = RenderPlainPicture(picture, imageStream, bounds);
            }
            else
            {
                group = RenderCroppedPicture(picture, imageStream, bounds);
            }

            // Either clipping switch removes the clip. Otherwise the group is clipped to the
            // picture's own bounds.
            if (context.NoClipping || noClip)
            {
                group.SetClip(null);
            }
            else
            {
                group.SetClip(new ClipRectangle(bounds));
            }

            // Any exception raised before this point leaves the picture out of the page, with
            // nothing added to the context.
            context.Add(group);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Counts pages in list order and returns the first one on the cell's sheet whose row and
    /// column range, bounds inclusive, contains the cell. If no page matches, or the list is empty,
    /// it returns 0, the same result as a match on the first page.
    /// </summary>
    private static int FindPageIndex(ArrayList pages, CellRenderItem item)
    {
        int index = -1;
        foreach (PageRenderInfo page in pages)
        {
            index++;
            if (page.SheetIndex != item.Cell.Worksheet.Data.Index)
            {
                continue;
            }
            if (item.Row < page.Range.FirstRow || item.Row > page.Range.LastRow)
            {
                continue;
            }
            if (item.Column < page.Range.FirstColumn || item.Column > page.Range.LastColumn)
            {
                continue;
            }
            return index;
        }
        return 0;
    }

    private void RenderCell(CellRenderItem item)
    {
        // The height covers item.RowSpan rows from pageInfo.RowHeights and is scaled vertically.
        // The content height is left unscaled.
        context.Height = (float)item.GetCellHeight(worksheet, item.Row, pageInfo.RowHeights, item.RowSpan) * (float)scale[1];
        context.ContentHeight = item.GetContentHeight(worksheet, item.Row, pageInfo.RowHeights, item.RowSpan);
        context.Text = item.DisplayText;
        context.Indent = item.Format.Indent;

        bool showGridlines;
        // Printing gridlines in the page setup forces them on. Otherwise the render options
        // decide, and when no options are set they are off.
        if (worksheet.PageSetup.PrintGridlines)
        {
            showGridlines = true;
        }
        else if (renderOptions == null)
        {
            showGridlines = false;
        }
        else
        {
            showGridlines = renderOptions.ShowGridlines;
        }
        context.ShowGridlines = showGridlines;

        CellFormat format = item.Format;
        // Without a format, the text, indent and gridline settings above stay in place, but
        // background, links and fill are skipped.
        if (format == null)
        {
            return;
        }

        Color backColor = FormatColors.GetBackgroundColor(format);
        if (item.Hyperlink != null)
        {
            if (internalLinks != null && internalLinks.ContainsKey(item.Hyperlink))
            {
                LinkDestination destination = (LinkDestination)internalLinks[item.Hyperlink];
                // The cell is fetched on demand because it is the key for linkTargets and
                // linkAreas and supplies the name parts.
                if (item.Cell == null)
                {
                    item.Cell = cells.GetCell(item.Row, item.Column, false);
                }
                linkTargets[item.Cell] = destination;
                RectangleF area = new RectangleF(context.X, context.Y, context.Width, context.Height);
                // The link name joins the decoded separator with the sheet name, row and column,
                // so each cell on each sheet gets its own name.
                string name = string.Concat(new object[]
                {
                    RecordTableEnumerator.Decode("", 13),
                    item.Cell.Worksheet.Data.Name,
                    RecordTableEnumerator.Decode("", 13),
                    item.Cell.Row,
                    RecordTableEnumerator.Decode("", 13),
                    item.Cell.Column
                });
                LinkArea link = new LinkArea(area, name);
                linkAreas[item.Cell] = link;
                context.Page.AddElement(link);
            }
            else
            {
                // Only link kinds 0 and 1 mark the context with a hyperlink address. Any other
                // kind adds no link.
                switch (item.Hyperlink.GetLinkKind(workbook.Worksheets))
                {
                    case 0:
                    case 1:
                        context.HasHyperlink = true;
                        context.HyperlinkAddress = item.Hyperlink.Address;
                        break;
                }
            }
        }

        context.BackColor = backColor;
        // A fill pattern of 255 leaves the context's current fill pattern unchanged.
        if (format.FillPattern != 255)
        {
            context.FillPattern = format.FillPattern;
        }
    }

    private void RenderChartSheet(SheetModel sheet)
    {
        context.Page = new RenderGroup();
        ChartModel chart = worksheet.Charts.GetChart(0);
        ChartPageSetup setup = worksheet.Charts.GetChart(0).PageSetup;
        context.Cells = worksheet.Cells;
        context.InitializeFonts();
        context.InitializeStyles();
        context.ActiveRange = null;
        context.OffsetX = 0f;
        context.OffsetY = 0f;
        context.Scale = scale;
        // The chart's shape size is scaled first, then shrunk or grown by one factor that fits
        // both free dimensions. Example: pageSize[0] 612 with margins 0.75 + 0.75 gives 612 − 108
        // = 504, so a width of 600 gives 0.84. The smaller of the width and height ratios wins.
        float width = (float)(chart.Shape.Width * scale[0]);
        float height = (float)(chart.Shape.Height * scale[1]);
        float fitScale = (float)Math.Min(
            (pageSize[0] - (setup.LeftMargin + setup.RightMargin) * 72d) / width,
            (pageSize[1] - (setup.TopMargin + setup.BottomMargin) * 72d) / height);
        context.Width = width * fitScale;
        context.Height = height * fitScale;
        pageInfo.PageWidth = pageSize[0];
        pageInfo.PageHeight = pageSize[1];
        // A zero width or height skips the image but still ends the page.
        if (context.Height * context.Width != 0f)
        {
            MemoryStream stream = new MemoryStream();
            chart.SaveToImage(stream, ChartImageType.Emf);
            stream.Seek(0L, SeekOrigin.Begin);
            if (stream.Length > 0L)
            {
                context.DrawImage(stream);
            }
        }
        context.EndPage();
        context.Translate(0f, 0f);
    }

    /// <summary>
    /// Every range bound, including firstColumn and topRow, is taken straight from the page.
    /// </summary>
    public RenderGroup RenderPrintAreaPage()
    {
        cells = worksheet.Cells;
        PageRenderInfo page = pageInfo;
        sheetIndex = page.SheetIndex;
        worksheet = workbook.Worksheets.GetByIndex(sheetIndex);
        scale = page.Scale;
        firstRow = page.Range.FirstRow;
        lastRow = page.Range.LastRow;
        firstColumn = page.Range.FirstColumn;
        topRow = page.Range.FirstRow;
        marginLeft = page.MarginLeft;
        marginTop = page.MarginTop;
        pageWidth = page.PageWidth;
        pageHeight = page.PageHeight;
        titleRows = page.TitleRows;
        titleColumns = page.TitleColumns;
        header = page.Header;
        footer = page.Footer;
        pageNumber = page.PageNumber;
        pageCount = page.PageCount;
        float originY = page.Origin.Y;
        float originX = page.Origin.X;
        // If chart rendering throws, the call falls through and renders the page's cell range
        // instead.
        if (worksheet.Type == SheetKind.Chart)
        {
            try
            {
                RenderChartSheet(worksheet);
                return context.Page;
            }
            catch
            {
            }
        }

        // The area uses the page's own last column and the firstRow, firstColumn and lastRow
        // fields set above.
        CellArea area = new CellArea(firstRow, firstColumn, lastRow, page.Range.LastColumn);
        RenderArea(area, originX, originY);
        return context.Page;
    }

    public RenderGroup RenderSheetPage()
    {
        cells = worksheet.Cells;
        PageRenderInfo page = pageInfo;
        sheetIndex = page.SheetIndex;
        worksheet = workbook.Worksheets.GetByIndex(sheetIndex);
        scale = page.Scale;
        firstRow = page.Range.FirstRow;
        lastRow = page.Range.LastRow;
        // firstColumn and topRow take the smaller of the page value and the current field value,
        // so they can only decrease across calls. The area itself still starts at the page's own
        // first column.
        firstColumn = Math.Min(page.Range.FirstColumn, firstColumn);
        topRow = Math.Min(page.Range.FirstRow, topRow);
        marginLeft = page.MarginLeft;
        marginTop = page.MarginTop;
        pageWidth = page.PageWidth;
        pageHeight = page.PageHeight;
        titleRows = page.TitleRows;
        titleColumns = page.TitleColumns;
        header = page.Header;
        footer = page.Footer;
        pageNumber = page.PageNumber;
        pageCount = page.PageCount;
        float originY = page.Origin.Y;
        float originX = page.Origin.X;
        if (worksheet.Type == SheetKind.Chart)
        {
            try
            {
                RenderChartSheet(worksheet);
                return context.Page;
            }
            catch
            {
            }
        }

        CellArea area = new CellArea(firstRow, page.Range.FirstColumn, lastRow, page.Range.LastColumn);
        RenderArea(area, originX, originY);
        return context.Page;
    }

    public RenderGroup RenderPage()
    {
        // A non-null, non-empty print area selects the print-area path. Otherwise the sheet path
        // is used.
        if (worksheet.PageSetup.PrintArea != null && worksheet.PageSetup.PrintArea.Length > 0)
        {
            return RenderPrintAreaPage();
        }
        return RenderSheetPage();
    }

    public RenderGroup RenderRangePage()
    {
        // Starts from a fresh page and resets the context and its links, so nothing carries over
        // from earlier pages. A new CellRangeRenderer is built on each call.
        context.Page = new RenderGroup();
        context.Reset();
        context.ResetLinks();
        context.InitializeFonts();
        context.InitializeStyles();
        rangeRenderer = new CellRangeRenderer(workbook, context);
        rangeRenderer.Render(worksheet, rangeStart, rangeEnd, pageInfo);
        // Buffered text is flushed before shapes, and both are flushed before EndPage closes the
        // page.
        context.FlushText();
        context.FlushShapes();
        context.EndPage();
        return context.Page;
    }
}
