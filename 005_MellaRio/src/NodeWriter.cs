/*
 * Turns a workbook range record into an image file, an image stream, a bitmap, a preview drawing
 * group or a bare render target. Each entry point first calls IsExportable and returns quietly, or
 * returns null, when the record has no area or is a cell-selection kind. PrepareRenderTarget then
 * builds either a ChartModel or a ChartModel4, fills it from the record, and stores it in writer.
 * RenderToStream passes that target, sized by its Size, to EmfGraphicsFactory with the chosen
 * ImageFormat and settings. The document, palette, target and flag fields are overwritten on every
 * preparation, so an instance only holds the state of the last record it prepared.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// 转换统一入口类.
/// </summary>
internal partial class NodeWriter : IDisposable
{
    #region 字段定义

    /// <summary>
    /// The range record being exported; assigned in PrepareRenderTarget and read by
    /// ApplySourceProperties and the later writing steps.
    /// </summary>
    private WorkbookContext2 document;
    /// <summary>
    /// Points at whichever of streamTarget or bitmapTarget PrepareRenderTarget built last;
    /// RenderToStream reads its Size and casts it to IPartHolder.
    /// </summary>
    private IWorksheetSource writer;
    /// <summary>
    /// Built only when isInitialized is false; ExportToBitmapTarget flushes and returns it.
    /// </summary>
    private ChartModel4 bitmapTarget;
    /// <summary>
    /// Built only when isInitialized is true; ExportToStreamTarget flushes and returns it.
    /// </summary>
    private ChartModel streamTarget;
    /// <summary>
    /// 转换器配置.
    /// </summary>
    private ConverterSetting settings;
    /// <summary>
    /// Context of the record's parent, captured at the start of PrepareRenderTarget.
    /// </summary>
    private WorkbookContext3 palette;
    /// <summary>
    /// Set when the record's Items array is non-empty; decides whether Prepare runs on a record
    /// with no cells yet.
    /// </summary>
    private bool useCache;
    /// <summary>
    /// When true, the target kind follows the record's Mode instead of the parent context's
    /// IsCompact flag.
    /// </summary>
    internal bool isEnabled;

    /// <summary>
    /// Explicit license from SetLicense; while it is null, ValidateLicense falls back to
    /// LicenseManager.
    /// </summary>
    private InternalLicense license;
    private bool isDisposed;

    /// <summary>
    /// True selects ChartModel and false selects ChartModel4; it is recomputed at the start of
    /// every PrepareRenderTarget, and the header and cell-style branches read it afterwards.
    /// </summary>
    private bool isInitialized = true;
    #endregion

    #region 构造函数

    /// <summary>
    /// 设置导出转换配置选项。
    /// </summary>
    /// <param name="config">
    /// 转换配置，为空时使用默认配置。
    /// </param>
    internal NodeWriter(ConverterSetting config)
    {
        // A null config is replaced by a default ConverterSetting, so settings is non-null
        // afterwards and the JPEG methods can write JPEGQuality on it.
        this.settings = config;
        if (this.settings == null)
        {
            this.settings = new ConverterSetting();
        }
    }

    #endregion

    #region 通用方法

    /// <summary>
    /// Rejects a record whose area has zero rows or zero columns before Kind is consulted, and also
    /// rejects the four visible, hidden, filtered and hidden-or-filtered cell kinds; everything
    /// else is exportable.
    /// </summary>
    private bool IsExportable(WorkbookContext2 rangeRecord)
    {
        if (rangeRecord.Area().RowCount() == 0)
        {
            return false;
        }
        if (rangeRecord.Area().ColumnCount() == 0)
        {
            return false;
        }

        switch (rangeRecord.Kind())
        {
            case TokenKind5._VISIBLE_CELLS:
            case TokenKind5._HIDDEN_CELLS:
            case TokenKind5._FILTERED_CELLS:
            case TokenKind5._HIDDEN_OR_FILTERED_CELLS:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Prepares the target, then creates a render context in DefaultMode at the target's width and
    /// height; stream may be null, as CreateBitmap and both ExportTo methods pass.
    /// </summary>
    private RenderContext2 RenderToStream(WorkbookContext2 rangeRecord, Stream stream, ImageFormat imageFormat)
    {
        this.PrepareRenderTarget(rangeRecord);
        IPartHolder vector = (IPartHolder)this.writer;
        RenderContext2 ireGraphicDorraRener = EmfGraphicsFactory.Create(EmfGraphicsFactory.DefaultMode, 
            this.writer.Size().Width, this.writer.Size().Height, imageFormat, settings, stream, vector);
        return ireGraphicDorraRener;
    }

    internal void SaveByExtension(string fileName, WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return;
        }
        // Bmp is handed to the resolver as the default format for the file's extension; SaveToFile
        // repeats the exportability check.
        ImageFormat imageFormat = ImageFormat.Bmp;
        imageFormat = ImageFormatResolver.ResolveImageFormat(Path.GetExtension(fileName), imageFormat);
        this.SaveToFile(fileName, imageFormat, rangeRecord);
    }

    /// <summary>
    /// Sets the license
    /// </summary>
    /// <param name="internalLicense"></param>
    internal void SetLicense(InternalLicense internalLicense)
    {
        this.license = internalLicense;
    }

    /// <summary>
    /// Renders with no stream and takes the image from the render context, returning null when the
    /// record is not exportable or the factory gives no context; an evaluation notice is drawn onto
    /// the bitmap when ValidateLicense fails.
    /// </summary>
    internal Bitmap CreateBitmap(WorkbookContext2 rangeRecord)
    {
        RenderContext2 ireGraphicConvert;
        Bitmap bitImage;
        if (this.IsExportable(rangeRecord) == false)
        {
            return null;
        }
        ImageFormat imageFormat = ImageFormat.Bmp;

        ireGraphicConvert = this.RenderToStream(rangeRecord, null, imageFormat);
        if (ireGraphicConvert == null)
        {
            return null;
        }
        bitImage = ireGraphicConvert.GetImage();

        Graphics graphics = Graphics.FromImage(bitImage);
        if (false == this.ValidateLicense())
        {
            NodeWriter.DrawEvaluationNotice(graphics);
        }

        return bitImage;
    }

    /// <summary>
    /// An explicit license that LicenseState accepts counts as licensed; otherwise LicenseManager
    /// checks the MellaRio.Workbook type and GetLicenseType maps the result. An explicit license
    /// with the matching ProductName returns true whatever that check gave.
    /// </summary>
    private bool ValidateLicense()
    {
        LicenseType licenseType = default(LicenseType);
        if (this.license != null && LicenseState.IsLicenseValid(this.license))
        {
            licenseType = LicenseType.Licensed;
        }
        else
        {
            System.ComponentModel.License myLicense = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out myLicense);
            licenseType = LicenseState.GetLicenseType(myLicense);
        }
        if ((this.license != null) && (this.license.ProductName == "MellaRio for .NET"))
        {
            return true;
        }
        return licenseType == LicenseType.Licensed;
    }

    /// <summary>
    /// Draws each entry of info in red at alpha 153, stacked downward from (10, 20), each inside a
    /// rectangle of its own measured size; with the single entry here, one line is drawn at y = 20.
    /// </summary>
    internal static void DrawEvaluationNotice(Graphics graphics)
    {
        Font font = new Font(@"Calibri", 10);
        string[] info = { @"Calibri" + NameValidator.GetDefaultText() };
        SizeF[] sizeInfors = new SizeF[info.Length];
        PointF point = new PointF(0, 0);
        float rowHigh = 0;
        
        for (int loop = 0; loop < info.Length; loop++)
        {
            sizeInfors[loop] = graphics.MeasureString(info[loop], font);
            rowHigh += sizeInfors[loop].Height;
        }
        point.Y = 20;
        point.X = 10;
        for (int loop = 0; loop < info.Length; loop++)
        {
            Brush brush = new SolidBrush(Color.FromArgb(153, 255, 0, 0));
            graphics.DrawString(info[loop], font, brush, new RectangleF(point, sizeInfors[loop]));
            point.Y += sizeInfors[loop].Height;
        }
    }

    /// <summary>
    /// FileMode.Create makes a new file or truncates an existing one. Complete runs only when
    /// RenderToStream returned a context, and it runs before the using block closes the file
    /// stream.
    /// </summary>
    internal void SaveToFile(string fileName, ImageFormat imageFormat, WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return;
        }
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
        {
            RenderContext2 ifGraphicConvert = null;
            try
            {
                ifGraphicConvert = this.RenderToStream(rangeRecord, fileStream, imageFormat);
            }
            finally
            {
                if (ifGraphicConvert != null)
                {
                    ifGraphicConvert.Complete();
                }
            }
        }
    }

    /// <summary>
    /// The quality is stored in the shared settings, so it stays in force for later exports made by
    /// this instance; the long is narrowed with an int cast.
    /// </summary>
    internal void SaveAsJpeg(string fileName, long quality, WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return;
        }
        ImageFormat imageFormat = ImageFormat.Jpeg;
        settings.JPEGQuality = (int)quality;
        this.SaveToFile(fileName, imageFormat, rangeRecord);
    }

    /// <summary>
    /// Uses the same quality handling as SaveAsJpeg but writes to the caller's stream through
    /// WriteImage.
    /// </summary>
    internal void WriteJpeg(Stream stream, long quality, WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return;
        }
        ImageFormat imageFormat = ImageFormat.Jpeg;
        settings.JPEGQuality = (int)quality;
        this.WriteImage(stream, imageFormat, rangeRecord);
    }

    /// <summary>
    /// Passes false for bClosing, so the render context is always finished with Complete.
    /// </summary>
    internal void WriteImage(Stream stream, ImageFormat imageFormat, WorkbookContext2 rangeRecord)
    {
        this.WriteImageWithOptions(stream, imageFormat, rangeRecord, false);
    }

    /// <summary>
    /// Returns without output when the record is not exportable or no context is created. With
    /// bClosing true and a MetafileExporter2 context, WriteMetafile replaces Complete and receives
    /// true when the license check fails.
    /// </summary>
    internal void WriteImageWithOptions(Stream stream, ImageFormat imageFormat, WorkbookContext2 rangeRecord, bool bClosing)
    {
        RenderContext2 rangePlotConverter = null;
        if (this.IsExportable(rangeRecord) == false)
        {
            return;
        }
        rangePlotConverter = this.RenderToStream(rangeRecord, stream, imageFormat);
        if (rangePlotConverter == null)
        {
            return;
        }
        if (bClosing == true && rangePlotConverter is MetafileExporter2)
        {
            (rangePlotConverter as MetafileExporter2).WriteMetafile(!this.ValidateLicense());
            return;
        }
        rangePlotConverter.Complete();
    }

    /// <summary>
    /// Uses CanvasMode with no settings and no stream, casts the result to EmfGraphicsCanvas and
    /// returns its CreateTransform; the size comes from writer, which PrepareRenderTarget has just
    /// set to iRenderer.
    /// </summary>
    internal DrawingGroup BuildPreview(WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return null;
        }
        IWorksheetSource iRenderer = this.PrepareRenderTarget(rangeRecord);
        EmfGraphicsCanvas converter = 
            (EmfGraphicsCanvas)(object)EmfGraphicsFactory.Create(EmfGraphicsFactory.CanvasMode, writer.Size().Width, writer.Size().Height, ImageFormat.Bmp, null, null, (IPartHolder)iRenderer);
        return converter.CreateTransform();
    }

    /// <summary>
    /// A temporary writer with default settings builds the target. With isEnabled false,
    /// PrepareRenderTarget sets isInitialized to IsCompact, so the compact branch gets a stream
    /// target and the other branch gets a bitmap target. The target's Part is released in finally,
    /// and the target outlives the disposed writer.
    /// </summary>
    internal static IWorksheetSource CreateExporter(WorkbookContext2 rangeRecord)
    {
        IWorksheetSource imageRenderer;
        using (NodeWriter exporterInternal = new NodeWriter(null))
        {
            imageRenderer = null;
            try
            {
                if (rangeRecord.Parent().Context().IsCompact())
                {
                    imageRenderer = exporterInternal.ExportToStreamTarget(rangeRecord);
                }
                else
                {
                    imageRenderer = exporterInternal.ExportToBitmapTarget(rangeRecord);
                }
            }
            finally
            {
                if (imageRenderer != null)
                {
                    if (((IPartHolder)imageRenderer).Part() != null)
                    {
                        ((IPartHolder)imageRenderer).Part().Release();
                    }
                }
            }
        }
        return imageRenderer;
    }

    /// <summary>
    /// Flush is called on bitmapTarget, which PrepareRenderTarget assigns only when isInitialized
    /// is false, so callers must reach this method under that condition, as CreateExporter does.
    /// </summary>
    internal ChartModel4 ExportToBitmapTarget(WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return null;
        }
        ImageFormat imageFormat = ImageFormat.Bmp;

        this.RenderToStream(rangeRecord, null, imageFormat);
        this.bitmapTarget.Flush();

        return this.bitmapTarget;
    }

    /// <summary>
    /// Flush is called on streamTarget, which PrepareRenderTarget assigns only when isInitialized
    /// is true.
    /// </summary>
    internal ChartModel ExportToStreamTarget(WorkbookContext2 rangeRecord)
    {
        if (this.IsExportable(rangeRecord) == false)
        {
            return null;
        }
        ImageFormat imageFormat = ImageFormat.Bmp;

        this.RenderToStream(rangeRecord, null, imageFormat);

        this.streamTarget.Flush();

        return this.streamTarget;
    }

    private IWorksheetSource PrepareRenderTarget(WorkbookContext2 rangeRecord)
    {
        Font font;
        Color fillBackColor, highlightingColor, gridColor;

        this.palette = rangeRecord.Parent().Context();

        // isEnabled true picks the stream target only for a Standard mode record; otherwise the
        // parent context's compact flag decides.
        if (this.isEnabled)
        {
            this.isInitialized = rangeRecord.Mode() == ContextKind.Standard;
        }
        else
        {
            this.isInitialized = this.palette.IsCompact();
        }

        this.document = rangeRecord;

        if (rangeRecord.Items() != null && rangeRecord.Items().Length > 0)
        {
            this.useCache = true;
        }
        else
        {
            this.useCache = false;
        }

        // Prepare runs only when cached items exist but the cell collection is still empty.
        if (this.useCache && rangeRecord.Cells().Count == 0)
        {
            rangeRecord.Prepare();
        }

        font = null;
        fillBackColor = Color.Empty;
        font = this.CreateFont(rangeRecord.Style().CellFormat());

        // fillBackColor stays Empty when the fill or its color is empty. A fully transparent color
        // is made opaque by OR-ing 0xff000000, so ARGB 0x00336699 becomes 0xFF336699.
        if (rangeRecord.Style().CellFormat().Fill.IsEmpty() == false)
        {
            highlightingColor = rangeRecord.Style().CellFormat().GetColor();
            if (!highlightingColor.IsEmpty)
            {
                gridColor = rangeRecord.Style().CellFormat().GetColor();
                if (gridColor.A != 0)
                {
                    fillBackColor = rangeRecord.Style().CellFormat().GetColor();
                }
                else
                {
                    gridColor = rangeRecord.Style().CellFormat().GetColor();
                    fillBackColor = Color.FromArgb(gridColor.ToArgb() | unchecked((int)0xff000000));
                }
            }
        }

        // The target must be assigned to writer before the steps below, because all of them write
        // through writer.
        if (this.isInitialized)
        {
            this.streamTarget = new ChartModel(font, fillBackColor);
            this.writer = this.streamTarget;
        }
        else
        {
            this.bitmapTarget = new ChartModel4(font, fillBackColor);
            this.writer = this.bitmapTarget;
        }

        this.writer.Name(NameValidator.GetDefaultText());
        this.writer.Left(this.document.Shapes().Host().Owner().Context().Options().Offset());
        this.ApplySourceProperties();
        this.ExportSections();
        this.WriteBody();

        // Cell styles go only to a stream target and shape bounds only to a bitmap target; items
        // are written for both.
        if (this.isInitialized == true)
        {
            this.WriteCellStyle(rangeRecord, this.streamTarget);
        }
        else
        {
            this.WriteShapeBounds(rangeRecord, this.bitmapTarget);
        }

        this.ExportItems();

        return this.writer;
    }

    private void ApplySourceProperties()
    {
        string cellText = null;

        //General
        this.writer.Name(this.document.Parent().Context().Options().Name());
        this.writer.Order(this.document.Order());
        // When the writer reports SheetIndex -1 after the record's order is applied, the order is
        // forced to 2.
        if (this.writer.SheetIndex() == -1)
        {
            this.writer.Order(2);
        }
        this.ApplyContext(this.document.Parent().Context());
        this.writer.Name(ColorConverter.MapToLargeResult(this.document.Kind()));
        this.writer.Height(this.document.RowHeight());
        this.WriteMargins();
        this.WriteStyle();
        this.WriteLinks();
        this.WriteCellFormats();

        //Header
        if (this.isInitialized)
        {
            // For a stream target the header is written only when a header format exists and the
            // header is either hidden or has non-empty text.
            if (this.document.HeaderFormat() != null)
            {
                if (!this.document.Header().IsVisible()
                    || (this.document.Header().Text() != null && this.document.Header().Text() != ""))
                {
                    this.WriteCell(this.document.Header(), this.writer.Label(), true);
                }
            }
        }
        else if (this.document.HeaderFormat() == null)
        {
            // For a bitmap target with no header format, a record holding exactly one cell with a
            // formula puts that cell's text on the label, and a null text leaves the label
            // unchanged.
            if (this.document.Cells().Count == 1 && this.document.Cells().ItemAt(0).Formula() != null)
            {
                cellText = this.GetCellText(this.document.Cells().ItemAt(0));
                if (cellText != null)
                {
                    this.writer.Label().SetText(cellText);
                }
            }
        }
        else if (this.document.Header().Text() != null)
        {
            // An empty header text writes nothing, and the formula branch below is then skipped as
            // well.
            if (this.document.Header().Text() != "")
            {
                this.WriteCell(this.document.Header(), this.writer.Label(), true);
            }
        }
        else if (this.document.Header().HasFormula()
            && this.document.Cells().Count == 1
            && this.document.Cells().ItemAt(0).Formula() != null)
        {
            // A formula header over a single formula cell sets the label text first and then
            // writes the header onto that label.
            cellText = this.GetCellText(this.document.Cells().ItemAt(0));
            if (cellText != null)
            {
                this.writer.Label().SetText(cellText);
                this.WriteCell(this.document.Header(), this.writer.Label(), true);
            }
        }

        // Geometry and title or owner elements are copied only for auto-shape kinds; other kinds
        // stop after the header.
        if (ShapeCollection2.IsAutoShapeKind(this.document.Kind()) == false)
        {
            return;
        }

        this.writer.Left(this.document.LeftIndex());
        this.writer.EndCell(this.document.EndCell());
        this.writer.Width(this.document.Width());
        this.writer.Height(this.document.Height());
        this.writer.Depth(this.document.Depth());
        this.writer.Position(this.document.Position());
        this.writer.StartCell(this.document.StartCell());
        this.writer.Right((int)this.document.RightIndex());

        if (this.document.Title() != null)
        {
            this.WriteElement(this.document.TitleElement(), this.writer.Sheet());
        }

        if (this.document.PrimaryOwner() != null)
        {
            this.WriteElement(this.document.PrimaryElement(), this.writer.Bottom());
        }

        // The Workbooks element falls back to the primary element when there is no secondary
        // owner.
        if (this.document.SecondaryOwner() != null)
        {
            this.WriteElement(this.document.SecondaryElement(), this.writer.Workbooks());
        }
        else if (this.document.PrimaryOwner() != null)
        {
            this.WriteElement(this.document.PrimaryElement(), this.writer.Workbooks());
        }

        // The Workbook element likewise falls back to the primary element when there is no
        // tertiary owner.
        if (this.document.TertiaryOwner() != null)
        {
            this.WriteElement(this.document.TertiaryElement(), this.writer.Workbook());
        }
        else if (this.document.PrimaryOwner() != null)
        {
            this.WriteElement(this.document.PrimaryElement(), this.writer.Workbook());
        }
    }
    #endregion

}
