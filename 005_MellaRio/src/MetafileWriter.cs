/*
 * Renders an export item into an EMF or EMF+ metafile on the given stream, or into a PNG when
 * metafiles can't be created or the item calls for a bitmap. ExportMetafile picks the drawing
 * surface, renders the item through it, then in its finally block saves or disposes the surface.
 * It then rewrites the EMF header size fields through AdjustHeader so they match the configured
 * DPI, and rewinds the stream. When ExportAsImage is set and the writer isn't embedded, a first
 * pass goes to an in-memory metafile. That metafile is then loaded as an image and redrawn at a
 * DPI-scaled size into a second metafile on the output stream. The static _emfType is shared by
 * all instances and is reassigned on every export.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

class MetafileWriter : ImageExporterBase
{
    /// <summary>
    /// ExportMetafile overwrites this on every call, while IsMetafileSupported probes with whatever
    /// value the last export left here.
    /// </summary>
    private static EmfType _emfType = EmfType.EmfOnly;
    private int _width;
    private int _height;
    private ConverterSetting _settings;
    private Stream _stream;
    /// <summary>
    /// The runtime type of this object (ChartItem, GroupItem, ElementItem) selects the record type,
    /// the rotation handling and the surface kind; Release is called on it once rendering ends.
    /// </summary>
    private ExportContext GraphicsData;
    /// <summary>
    /// When true, the in-memory first pass is skipped and the metafile is written straight to
    /// _stream.
    /// </summary>
    internal bool _isEmbedded;

    /// <summary>
    /// A null setting is replaced by a default ConverterSetting, so later reads of _settings need
    /// no null check.
    /// </summary>
    internal MetafileWriter(int width, int height, ConverterSetting setting, Stream stream, ExportContext data)
    {
        _stream = stream;
        _width = width;
        this._height = height;
        if (setting == null)
        {
            _settings = new ConverterSetting();
        }
        else
        {
            _settings = setting;
        }
        GraphicsData = data;
    }

    public override void ExportDefault()
    {
        ExportMetafile(false);
    }

    /// <summary>
    /// Probes GDI+ by creating a 1×1 pixel metafile on the device context of a 1×1 bitmap; any
    /// exception during setup yields false.
    /// </summary>
    internal bool IsMetafileSupported()
    {
        bool supported = true;
        Bitmap image = null;
        Graphics gs = null;
        IntPtr hdc = IntPtr.Zero;
        MemoryStream mem = null;
        Metafile emf = null;

        try
        {
            image = new Bitmap(1, 1);
            gs = Graphics.FromImage(image);
            hdc = gs.GetHdc();
            mem = new MemoryStream();
            emf = new Metafile(mem, hdc, new RectangleF(0f, 0f, 1f, 1f), MetafileFrameUnit.Pixel, _emfType);
        }
        catch
        {
            supported = false;
        }
        finally
        {
            if (emf != null)
                emf.Dispose();
            // The HDC belongs to gs, so it is released before gs is disposed.
            if (hdc != IntPtr.Zero)
                gs.ReleaseHdc(hdc);
            if (gs != null)
                gs.Dispose();
            if (image != null)
                image.Dispose();
            if (mem != null)
                mem.Dispose();
        }
        return supported;
    }

    public void ExportMetafile(bool drawPly)
    {
        // Without an output stream nothing is rendered and OnExported is not raised.
        if (_stream == null)
            return;

        MemoryStream mem = null;
        Bitmap image = null;
        Graphics gs = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile emf = null;
        bool savedAsImage = false;

        try
        {
            // This 1×1 bitmap only supplies a reference device context; the real drawing surface
            // is chosen below.
            image = new Bitmap(1, 1);
            gs = Graphics.FromImage(image);
            bool isSupported = IsMetafileSupported();
            // Without metafile support no HDC is taken and hdc stays zero, so the finally block
            // skips ReleaseHdc.
            if (isSupported)
                hdc = gs.GetHdc();

            ElementItem item = GraphicsData as ElementItem;
            // Emf-format charts and groups are recorded as EMF+ only; every other case uses plain
            // EMF records.
            if (_settings.SaveFormat == RecordType.Emf && (GraphicsData is ChartItem || GraphicsData is GroupItem))
                _emfType = EmfType.EmfPlusOnly;
            else
                _emfType = EmfType.EmfOnly;

            // For rotated items other than pictures and charts, _width and _height are passed
            // through RotateSize and written back before any surface is sized.
            if (item != null && item.GetRotation() != 0)
            {
                int rotation = item.GetRotation();
                if (item.GetElementType() != ElementType.Picture && item.GetElementType() != ElementType.Chart)
                    SvgTypeUtils.RotateSize(rotation, _width, _height, out _width, out _height);
            }

            // Surface choice: no support gives a full-size bitmap; a non-embedded ExportAsImage
            // run gives an in-memory metafile for the second pass; a non-ElementItem gives a
            // metafile on _stream; other items are decided below.
            if (!isSupported)
            {
                image = new Bitmap(_width, _height);
            }
            else if (!_isEmbedded && _settings.ExportAsImage)
            {
                mem = new MemoryStream();
                emf = new Metafile(mem, hdc, new RectangleF(0f, 0f, _width, _height), MetafileFrameUnit.Pixel, _emfType);
            }
            else if (item == null)
            {
                emf = new Metafile(_stream, hdc, new RectangleF(0f, 0f, _width, _height), MetafileFrameUnit.Pixel, _emfType);
            }
            else
            {
                ElementType type = item.GetElementType();
                bool semiTransparent = false;
                // Only AutoShape and TextBox fills are checked; an alpha strictly between 0 and
                // 255, e.g. 128, forces EMF+ only regardless of _emfType, while 0 or 255 falls
                // through.
                if (type == ElementType.AutoShape || type == ElementType.TextBox)
                {
                    Color fillColor = item.GetFill().GetColor();
                    semiTransparent = fillColor.A != 255 && fillColor.A != 0;
                }

                if (semiTransparent)
                    emf = new Metafile(_stream, hdc, new RectangleF(0f, 0f, _width, _height), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
                else if (SvgTypeUtils.IsNeedComPress(item))
                    image = new Bitmap(_width, _height);
                else
                    emf = new Metafile(_stream, hdc, new RectangleF(0f, 0f, _width, _height), MetafileFrameUnit.Pixel, _emfType);
            }

            if (emf != null)
            {
                _printGraphics = Graphics.FromImage(emf);
            }
            else
            {
                _printGraphics = Graphics.FromImage(image);
                _printGraphics.SmoothingMode = SmoothingMode.HighQuality;
                _printGraphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, _width, _height));
            }

            // Rendering goes through a MeasureRender over _printGraphics; GraphicsData is released
            // right after, so it must not be drawn again by this writer.
            this.Render(new MeasureRender(_printGraphics));
            _printGraphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, _width, _height);
            GraphicsData.Release();

            // The optional DrawingPly overlay is drawn after the item, so it lies on top.
            if (drawPly)
                RenderHelper.DrawingPly(_printGraphics);
        }
        finally
        {
            // The metafile is disposed before AdjustHeader reads its header back from the stream.
            if (emf != null)
            {
                emf.Dispose();
            }
            else
            {
                // savedAsImage keeps AdjustHeader away from PNG bytes, since its fixed offsets
                // only fit an EMF header.
                savedAsImage = true;
                image.Save(_stream, ImageFormat.Png);
            }
            if (hdc != IntPtr.Zero)
                gs.ReleaseHdc(hdc);
            if (gs != null)
                gs.Dispose();
            if (image != null)
                image.Dispose();

            // In the two-pass case the output stream is still untouched, so only the memory stream
            // is rewound for Image.FromStream below.
            if (!_isEmbedded && _settings.ExportAsImage && mem != null)
            {
                mem.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsImage)
                    AdjustHeader(_stream);
                _stream.Seek(0, SeekOrigin.Begin);
            }
            // Being in finally, OnExported fires even when rendering throws, and before any second
            // pass.
            OnExported();
        }

        // The second pass runs only when the first pass went to the memory stream.
        if (_isEmbedded || !_settings.ExportAsImage || mem == null)
            return;

        Graphics gd = null;
        try
        {
            image = new Bitmap(1, 1);
            gs = Graphics.FromImage(image);
            hdc = gs.GetHdc();

            Image bg = Image.FromStream(mem);
            // The first-pass size is rescaled from the reference bitmap's resolution to the
            // configured DPI and rounded by adding 0.5 before truncation, e.g. 200 px at XDpi 192
            // over 96 gives 400.5, so 400.
            int w = (int)(bg.Width * _settings.XDpi / image.HorizontalResolution + 0.5f);
            int h = (int)(bg.Height * _settings.YDpi / image.VerticalResolution + 0.5f);

            // The final metafile on _stream holds the first pass stretched to w×h.
            emf = new Metafile(_stream, hdc, new RectangleF(0f, 0f, w, h), MetafileFrameUnit.Pixel, _emfType);
            gd = Graphics.FromImage(emf);
            gd.DrawImage(bg, 0, 0, w, h);
        }
        finally
        {
            if (emf != null)
                emf.Dispose();
            if (hdc != IntPtr.Zero)
                gs.ReleaseHdc(hdc);
            if (gs != null)
                gs.Dispose();
            if (image != null)
                image.Dispose();

            // Header adjustment and rewinding run after the metafile is disposed, inside finally
            // so they run even if drawing fails.
            AdjustHeader(_stream);
            _stream.Seek(0, SeekOrigin.Begin);

            if (gd != null)
            {
                gd.Dispose();
                gd = null;
            }
            if (mem != null)
            {
                mem.Close();
                mem = null;
            }
        }
    }

    /// <summary>
    /// Reads the ENHMETAHEADER fields at fixed offsets: bounds at 8, frame at 24, device size in
    /// pixels at 72 and in millimetres at 80. It derives the device pixels per inch and scales the
    /// rectangles and the pixel size by the ratio of that figure to the configured DPI.
    /// </summary>
    private void AdjustHeader(Stream stream)
    {
        _stream.Seek(8, SeekOrigin.Begin);
        byte[] b = new byte[16];
        _stream.Read(b, 0, b.Length);
        int left = BitConverter.ToInt32(b, 0);
        int top = BitConverter.ToInt32(b, 4);
        int right = BitConverter.ToInt32(b, 8);
        int bottom = BitConverter.ToInt32(b, 12);

        _stream.Seek(24, SeekOrigin.Begin);
        byte[] head = new byte[16];
        _stream.Read(head, 0, head.Length);
        int _left = BitConverter.ToInt32(head, 0);
        int _top = BitConverter.ToInt32(head, 4);
        int _right = BitConverter.ToInt32(head, 8);
        int _bottom = BitConverter.ToInt32(head, 12);

        _stream.Seek(72, SeekOrigin.Begin);
        byte[] width = new byte[8];
        _stream.Read(width, 0, width.Length);
        int logicalWidth = BitConverter.ToInt32(width, 0);
        int logicalHeight = BitConverter.ToInt32(width, 4);

        byte[] width1 = new byte[8];
        _stream.Read(width1, 0, width1.Length);
        int physicalWidth = BitConverter.ToInt32(width1, 0);
        int physicalHeight = BitConverter.ToInt32(width1, 4);

        // Despite the name, this is pixels per inch: 1920 px over 508 mm is 1920 / 20 in = 96.
        float physicalWidthInch = logicalWidth / (physicalWidth / 25.4f);
        float physicalHeightInch = logicalHeight / (physicalHeight / 25.4f);

        // E.g. device 96 DPI with XDpi 192 gives 0.5, halving bounds and frame and doubling the
        // pixel size written at 72.
        float widthScale = physicalWidthInch / _settings.XDpi;
        float heightScale = physicalHeightInch / _settings.YDpi;

        // Bounds and frame lie back to back from offset 8 to 40, so eight sequential writes
        // overwrite them in place; the int casts truncate toward zero.
        _stream.Seek(8, SeekOrigin.Begin);

        _stream.Write(BitConverter.GetBytes((int)(left * widthScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(top * heightScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(right * widthScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(bottom * heightScale)), 0, 4);

        _stream.Write(BitConverter.GetBytes((int)(_left * widthScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(_top * heightScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(_right * widthScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(_bottom * heightScale)), 0, 4);

        // Only the pixel size is rewritten and the millimetre size at 80 stays, so the DPI implied
        // by the header becomes XDpi.
        _stream.Seek(72, SeekOrigin.Begin);
        _stream.Write(BitConverter.GetBytes((int)(logicalWidth / widthScale)), 0, 4);
        _stream.Write(BitConverter.GetBytes((int)(logicalHeight / heightScale)), 0, 4);
    }

    public override Bitmap GetImage()
    {
        // This exporter writes only to the stream and has no bitmap to hand out.
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Nulling the field after disposal makes repeated calls harmless.
    /// </summary>
    public override void DisposeGraphics()
    {
        if (_printGraphics != null)
        {
            _printGraphics.Dispose();
            _printGraphics = null;
        }
    }

    public override void Close()
    {
        Finish();
    }
}
