/*
 * Turns a workbook into a raster image, a bitmap, a preview layer or a prepared element tree. Each
 * entry point first calls CanExport, then PrepareElement builds a CellWriter2 and fills it in a
 * fixed order (formatting, layers, rows, items or layout, embedded frames). RenderImage hands that
 * writer to ImageExporter.ᜀ; callers then either write the RenderContext out with ᜄ(), take a
 * Bitmap from ᜅ(), or return the element itself. The fields sheet, writer, textElement,
 * shapeElement, colorPalette, hasTextValue and isFinal are set by PrepareElement and read by the
 * helpers it calls, so those helpers depend on PrepareElement having run first. Embedded frames
 * are built by separate exporter instances, so their state never overwrites this one's.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class EmfImageExporter : IDisposable
{
    /// <summary>
    /// sheet and writer are assigned in PrepareElement; writer always refers to whichever of
    /// textElement or shapeElement was created on that call.
    /// </summary>
    Workbook5 sheet; CellWriter2 writer;
    Layout2 textElement;
    LayoutContext shapeElement;
    ConverterSetting converterSetting;
    ash colorPalette;
    bool hasTextValue;
    /// <summary>
    /// When false, PrepareElement takes isFinal from the palette's omy(); when true, isFinal is
    /// true only if workbook.jgt() equals DefaultStyle.ᜁ.
    /// </summary>
    internal bool isRendering;
    bool isDisposed;
    /// <summary>
    /// Starts true, but PrepareElement overwrites it on every call, so the initial value only
    /// matters if a reader runs before any preparation.
    /// </summary>
    bool isFinal = true;
    internal EmfImageExporter(ConverterSetting setting)
    {
        // A null setting is replaced by a fresh ConverterSetting, so later code can use
        // converterSetting without a null check.
        converterSetting = setting;
        if (converterSetting == null)
        {
            converterSetting = new ConverterSetting();
        }
    }
    /// <summary>
    /// Rejects a workbook whose jfq() height or width is zero, or whose ᝅ() type is one of the four
    /// listed CellType values; every other type passes.
    /// </summary>
    bool CanExport(Workbook5 workbook)
    {
        if (workbook.jfq().GetHeight() == 0)
        {
            return false;
        }
        if (workbook.jfq().GetWidth2() == 0)
        {
            return false;
        }
        CellType type;
        type = workbook.ᝅ();
        switch (type)
        {
            case CellType.ᝅ:
            case CellType.ᝆ:
            case CellType.ᝇ:
            case CellType.ᝈ:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Builds the element first, then passes the writer's ᜧ() width and height, the format, the
    /// settings and the stream (null when no output is written) to ImageExporter.ᜀ with kind tjo.
    /// </summary>
    RenderContext RenderImage(Workbook5 workbook, Stream stream, ImageFormat format)
    {
        PrepareElement(workbook);
        int kind = ImageExporter.tjo;
        RenderContext context = ImageExporter.ᜀ(kind, writer.ᜧ().Width, writer.ᜧ().Height, format, this.converterSetting, stream, (sprổ)(writer));
        return context;
    }
    internal void ExportFile(string fileName, Workbook5 workbook)
    {
        if (CanExport(workbook))
        {
            ImageFormat format;
            format = ImageFormat.Bmp;
            // Bmp is passed to sprᥝ.ᜀ together with the file extension, and whatever format comes
            // back is used for the save.
            format = sprᥝ.ᜀ(Path.GetExtension(fileName), format);
            SaveImageFile(fileName, format, workbook);
        }
    }
    /// <summary>
    /// Renders without a stream and returns the bitmap from ᜅ(); the result is null when CanExport
    /// fails or no context is produced.
    /// </summary>
    internal Bitmap RenderBitmap(Workbook5 workbook)
    {
        RenderContext context;
        if (CanExport(workbook))
        {
            ImageFormat format;
            format = ImageFormat.Bmp;
            context = RenderImage(workbook, null, format);
            if (context != null)
            {
                Bitmap bitmap = context.ᜅ();
                return bitmap;
            }
        }
        return null;
    }
    internal void SaveImageFile(string fileName, ImageFormat format, Workbook5 workbook)
    {
        FileStream stream = null;
        RenderContext context;
        try
        {
            if (CanExport(workbook))
            {
                // FileMode.Create makes a new file or truncates an existing one; the file is only
                // opened after CanExport has passed.
                stream = new FileStream(fileName, FileMode.Create);
                context = RenderImage(workbook, stream, format);
                if (context != null)
                {
                    context.ᜄ();
                }
            }
        }
        finally
        {
            // The stream is disposed even when rendering throws, so the file handle is released on
            // every path.
            if (stream != null)
            {
                ((IDisposable)(stream)).Dispose();
            }
        }
    }
    internal void SaveJpegFile(string fileName, long quality, Workbook5 workbook)
    {
        if (CanExport(workbook))
        {
            ImageFormat format;
            format = ImageFormat.Jpeg;
            // The quality is narrowed to int and stored on the shared setting, so it stays in
            // effect for later exports through this instance and for the nested exporters that
            // AddShapes creates with the same setting.
            converterSetting.JPEGQuality = (int)quality;
            SaveImageFile(fileName, format, workbook);
        }
    }
    internal void SaveJpegStream(Stream stream, long quality, Workbook5 workbook)
    {
        if (CanExport(workbook))
        {
            ImageFormat format;
            format = ImageFormat.Jpeg;
            converterSetting.JPEGQuality = (int)quality;
            // Writes into the caller's stream, which is left open for the caller to dispose.
            WriteImage(stream, format, workbook);
        }
    }
    internal void WriteImage(Stream stream, ImageFormat format, Workbook5 workbook)
    {
        RenderContext context;
        if (CanExport(workbook))
        {
            context = RenderImage(workbook, stream, format);
            if (context != null)
            {
                context.ᜄ();
            }
        }
    }
    internal ContentLayer RenderPreview(Workbook5 workbook)
    {
        if (CanExport(workbook))
        {
            CellWriter2 element;
            element = PrepareElement(workbook);
            // Unlike RenderImage, this uses kind ᜁ with no settings and no stream, and casts the
            // result to ExportResult to take its ᜁ() layer.
            ExportResult result = (ExportResult)(ImageExporter.ᜀ(ImageExporter.ᜁ, writer.ᜧ().Width, writer.ᜧ().Height, ImageFormat.Bmp, null, null, (sprổ)(element)));
            return result.ᜁ();
        }
        return null;
    }
    internal static CellWriter2 BuildElement(Workbook5 workbook)
    {
        CellWriter2 result = null;
        // A throwaway exporter with default settings is used and disposed by the using block, so
        // no state from it survives the call.
        using (EmfImageExporter exporter = new EmfImageExporter(null))
        {
            CellWriter2 element = null;
            try
            {
                // The palette's omy() chooses between shape output and text output, the same test
                // PrepareElement uses for isFinal when isRendering is false.
                if (workbook.ᜫ().ᝅ().omy())
                {
                    element = exporter.BuildShapeElement(workbook);
                }
                else
                {
                    element = exporter.BuildTextElement(workbook);
                }
                result = element;
            }
            finally
            {
                // This runs on success as well as failure: when the element exposes a non-null ᜀ()
                // through sprổ, its ᜉ() is called before the element is returned.
                if (element != null && ((sprổ)element).ᜀ() != null)
                {
                    ((sprổ)element).ᜀ().ᜉ();
                }
            }
        }
        return result;
    }
    internal Layout2 BuildTextElement(Workbook5 workbook)
    {
        if (CanExport(workbook))
        {
            ImageFormat format;
            format = ImageFormat.Bmp;
            RenderImage(workbook, null, format);
            // Renders with no stream only to fill textElement, then calls this method on it before
            // returning it; the result is null when CanExport fails.
            textElement.__ndaa8f60f065c43639695d66b();
            return textElement;
        }
        return null;
    }
    internal LayoutContext BuildShapeElement(Workbook5 workbook)
    {
        if (CanExport(workbook))
        {
            ImageFormat format;
            format = ImageFormat.Bmp;
            // Same pattern as BuildTextElement, but it finishes and returns shapeElement.
            RenderImage(workbook, null, format);
            shapeElement.__n8e460346e8391531988bbcb9();
            return shapeElement;
        }
        return null;
    }
    CellWriter2 PrepareElement(Workbook5 workbook)
    {
        Font font = null;
        Color backColor = Color.Empty, color = Color.Empty;
        colorPalette = workbook.ᜫ().ᝅ();
        if (!isRendering)
        {
            // Outside rendering, the palette alone decides between shape and text output.
            isFinal = colorPalette.omy();
        }
        else
        {
            if (workbook.jgt() != DefaultStyle.ᜁ)
            {
                isFinal = false;
            }
            else
            {
                isFinal = true;
            }
        }
        sheet = workbook;
        if (workbook.ᜏ() == null)
        {
            hasTextValue = false;
        }
        else
        {
            // A null or zero-length ᜏ() value counts as having no text.
            hasTextValue = workbook.ᜏ().Length > 0;
        }
        if (hasTextValue && workbook.jfy().Count == 0)
        {
            // jfs() is called only when there is text but the jfy() collection is still empty.
            workbook.jfs();
        }
        font = CreateFont(workbook.ᜯ().ᜉ());
        if (!workbook.ᜯ().ᜉ().lis.ᜁ())
        {
            color = workbook.ᜯ().ᜉ().ljm();
            if (!color.IsEmpty)
            {
                // A colour with a non-zero alpha is used as the back colour unchanged. With zero
                // alpha, the alpha byte is forced to FF, so ARGB 0x00336699 becomes 0xFF336699, an
                // opaque colour with the same RGB.
                if (workbook.ᜯ().ᜉ().ljm().A != 0)
                {
                    backColor = workbook.ᜯ().ᜉ().ljm();
                }
                else
                {
                    color = workbook.ᜯ().ᜉ().ljm();
                    backColor = Color.FromArgb(color.ToArgb() | (int)Convert.ToUInt32("FF000000", 16));
                }
            }
        }
        // isFinal chooses the concrete writer; both are stored in writer so the steps below work
        // on either one.
        if (isFinal)
        {
            shapeElement = new LayoutContext(font, backColor);
            writer = shapeElement;
        }
        else
        {
            textElement = new Layout2(font, backColor);
            writer = textElement;
        }
        writer.ᜀ(TextHelper.ᜁ());
        writer.ᜇ(sheet.jfv().ᜃ().ᜯ().ᝅ().ᜧ().mem());
        // The order matters: formatting and layers are written before rows and items, and embedded
        // frames are appended last through AddShapes.
        ApplyCellFormatting();
        SortLayers();
        WriteRows();
        if (isFinal)
        {
            WriteItems(workbook, shapeElement);
        }
        else
        {
            WriteLayout(workbook, textElement);
        }
        AddShapes();
        return writer;
    }
    void ApplyCellFormatting()
    {
        string text = null, firstText = null;
        writer.ᜀ(sheet.ᜫ().ᝅ().ᜧ().ᜫ());
        writer.ᜄ(sheet.ᜎ());
        // A value of -1 after setting ᜎ() is replaced with 2.
        if (writer.__n8e460346e8391531988bbcb9() == -1)
        {
            writer.ᜄ(2);
        }
        WriteColorTable(sheet.ᜫ().ᝅ());
        writer.ᜀ(UnitConverter.ᜀ(sheet.ᝅ()));
        writer.ᜅ(sheet.jgj());
        WriteDocumentInfo();
        WriteRunProperties();
        WriteBlock();
        WriteCells();
        // In final mode a style is written when nvl() is false or nve() is non-empty. In text mode
        // an empty nve() writes nothing, and a null nve() falls back to the text of the single
        // record, written only when nvf() holds.
        if (isFinal)
        {
            if (sheet.ᝎ() != null)
            {
                if (!sheet.jfz().nvl() || (sheet.jfz().nve() != null && sheet.jfz().nve() != ""))
                {
                    WriteStyle(sheet.jfz(), writer.ᜋ(), true);
                }
            }
        }
        else
        {
            if (sheet.ᝎ() != null)
            {
                if (sheet.jfz().nve() != null)
                {
                    if (sheet.jfz().nve() != "")
                    {
                        WriteStyle(sheet.jfz(), writer.ᜋ(), true);
                    }
                }
                else if (sheet.jfz().nvf() && sheet.jfy().Count == 1 && sheet.jfy().ᜀ(0).ᜨ() != null)
                {
                    firstText = FormatRecord(sheet.jfy().ᜀ(0));
                    if (firstText != null)
                    {
                        writer.ᜋ().ᜀ(firstText);
                        WriteStyle(sheet.jfz(), writer.ᜋ(), true);
                    }
                }
            }
            else if (sheet.jfy().Count == 1 && sheet.jfy().ᜀ(0).ᜨ() != null)
            {
                text = FormatRecord(sheet.jfy().ᜀ(0));
                if (text != null)
                {
                    writer.ᜋ().ᜀ(text);
                }
            }
        }
        // The eight scalar values and fills are copied only when FlagHelper.ᜐ accepts the sheet's
        // ᝅ() value.
        if (FlagHelper.ᜐ(sheet.ᝅ()))
        {
            writer.ᜇ(sheet.ᝍ());
            writer.ᜈ(sheet.ᜂ());
            writer.ᜉ(sheet.jgp());
            writer.ᜅ(sheet.ᝏ());
            writer.ᜁ(sheet.ᜆ());
            writer.ᜂ(sheet.ᜊ());
            writer.ᜆ(sheet.ᝋ());
            writer.ᜊ((int)sheet.ᜌ());
            if (sheet.ᜄ() != null)
            {
                WriteFillProperties(sheet.ᝇ(), writer.__ndaa8f60f065c43639695d66b());
            }
            if (sheet.ᝃ() != null)
            {
                WriteFillProperties(sheet.jgm(), writer.ᜍ());
            }
            // These two fills fall back to jgm() whenever their own source is missing and ᝃ() is
            // present.
            if (sheet.ᝁ() != null)
            {
                WriteFillProperties(sheet.ᜉ(), writer.__n6235e2d6b703075f237d6e78());
            }
            else if (sheet.ᝃ() != null)
            {
                WriteFillProperties(sheet.jgm(), writer.__n6235e2d6b703075f237d6e78());
            }
            if (sheet.ᜱ() != null)
            {
                WriteFillProperties(sheet.ᜰ(), writer.__n9ba8e90e2376b82eff7294a5());
            }
            else if (sheet.ᝃ() != null)
            {
                WriteFillProperties(sheet.jgm(), writer.__n9ba8e90e2376b82eff7294a5());
            }
        }
    }
    void AddShapes()
    {
        sprả shape; sprῂ frame; Workbook5 embedded; CellWriter2 element; IEnumerator shapes = null;
        shapes = sheet.jfw().GetEnumerator();
        try
        {
            while (shapes.MoveNext())
            {
                shape = (sprả)(shapes.Current);
                // Only shapes whose ᜨ() is FormatKind2.ᜅ are treated as frames holding an embedded
                // workbook; every other shape is skipped.
                if (shape.ᜨ() != FormatKind2.ᜅ)
                {
                    continue;
                }
                frame = (sprῂ)(shape);
                embedded = frame.ᜁ();
                // A separate exporter keeps the embedded workbook's sheet and writer apart from
                // this one's, while sharing the same settings; its own PrepareElement may in turn
                // add frames nested inside it.
                EmfImageExporter exporter = new EmfImageExporter(this.converterSetting);
                element = exporter.PrepareElement(embedded);
                element.ᜆ(false);
                element.ᜂ(shape.GetAvailableWidth());
                element.ᜃ(shape.eqa());
                // The embedded element, with ᜆ(false) applied and sized from the shape's available
                // width and eqa(), is appended to this writer's ᜤ() collection.
                writer.ᜤ().ᜀ(element);
            }
        }
        finally
        {
            IDisposable disposable = shapes as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
    /// <summary>
    /// Collects cells layer by layer, sorts them, then writes each one into a chart obtained from
    /// the writer.
    /// </summary>
    void SortLayers()
    {
        ArrayList layouts = new ArrayList();
        IEnumerator cellEnumerator = null, layerEnumerator = null;
        int index = 0, position = 0;
        sprỦ layer;
        ChartSeriesNode cell;
        CellLayout layout = null;
        ChartContext chart = null;
        spr‿ key = null;
        ReadAll();
        try
        {
            layerEnumerator = sheet.ᝉ().GetEnumerator();
            // Cells are visited once per layer in ᝉ() order, so the sequential index records
            // layer-then-cell order. For layers L1 and L2 with cells A on L2 and B, C on L1, the
            // indexes are B=0, C=1, A=2. Cells whose layer is not in ᝉ(), or whose ᜮ() is false,
            // are never collected.
            while (layerEnumerator.MoveNext())
            {
                layer = (sprỦ)(layerEnumerator.Current);
                try
                {
                    cellEnumerator = sheet.jfy().GetEnumerator();
                    while (cellEnumerator.MoveNext())
                    {
                        cell = (ChartSeriesNode)(cellEnumerator.Current);
                        if (!cell.ᜮ())
                        {
                            continue;
                        }
                        if (cell.uuu() != layer)
                        {
                            continue;
                        }
                        layout = new CellLayout(cell);
                        layout.ᜀ(index);
                        index++;
                        layouts.Add(layout);
                    }
                }
                finally
                {
                    // The cell enumerator is re-created for each layer and disposed at the end of
                    // every pass.
                    IDisposable disposable = cellEnumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = layerEnumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // ArrayList.Sort orders the items through CellLayout's own comparison.
        layouts.Sort();
        position = 0;
        for (; position < layouts.Count; position++)
        {
            layout = (CellLayout)(layouts[position]);
            key = UnitConverter.ᜀ(layout.ᜁ().ᝍ());
            chart = writer.ᜑ().ᜀ(key);
            chart.ᜈ(layout.ᜂ());
            WriteNode(layout.ᜁ(), chart);
            // When WriteNode leaves the chart with no entries in ᜋ(), the last entry of writer.ᜑ()
            // is removed. Otherwise chart items are written only if the node has a non-empty ᝃ()
            // collection.
            if (chart.ᜋ().Count == 0)
            {
                writer.ᜑ().RemoveAt(writer.ᜑ().Count - 1);
            }
            else if (layout.ᜁ().ᝃ() != null && layout.ᜁ().ᝃ().Count > 0)
            {
                WriteChartItems(chart, layout.ᜁ());
            }
        }
    }
}
