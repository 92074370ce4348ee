/*
 * Renders an export handler's drawing into the target stream, as an EMF or EMF+ metafile where
 * GDI+ allows it and as a PNG bitmap otherwise. Render picks the surface, lets the handler work
 * against a Graphics built on it, and then fixes the EMF header so its bounds and device size
 * match the configured DPI. When the setting kb is on and _writeDirectly is off, the first pass
 * writes into a memory stream, and a second pass redraws that image, scaled, into the target
 * stream. CanCreateMetafile probes GDI+ first, and the static emfType chosen in one Render is kept
 * for later calls.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Represent the class for converting to emf.
/// </summary>
internal class EmfExporter : ImageExporterBase
{
    // Emf default type.
    static EmfType emfType = EmfType.EmfOnly;

    // Picture size in pixels.
    int _width;
    /// <summary>
    /// Render may replace these with values computed from the descriptor's rotation, so they can
    /// differ from the constructor arguments.
    /// </summary>
    int _height;

    ConverterSetting _converterSetting;

    // Emf target stream.
    Stream _emfStream;

    // Object to be convert.
    IExportHandler _handler;

    // Writes straight to the target stream without the resolution pass.
    bool _writeDirectly;

    /// <summary>
    /// Initialize an instance of EmfExporter.
    /// </summary>
    /// <param name="ptWidth">Page width.</param>
    /// <param name="ptHeight">Page height.</param>
    /// <param name="converterSetting">Converter setting.</param>
    /// <param name="emfStream">Emf target stream.</param>
    /// <param name="handler">Object to be convert.</param>
    internal EmfExporter(int ptWidth, int ptHeight, ConverterSetting converterSetting, Stream emfStream, IExportHandler handler)
    {
        // A null stream makes Render return at once without drawing anything.
        _emfStream = emfStream;
        _width = ptWidth;
        _height = ptHeight;
        // A null setting is replaced by a default instance, so later code reads it without a null
        // check.
        _converterSetting = (converterSetting == null) ?
            new ConverterSetting() :
            converterSetting;
        _handler = handler;
    }

    /// <summary>
    /// Renders the picture to the target stream.
    /// </summary>
    public override void Run()
    {
        // Passes false, so GraphicsHelper.aaqg is never applied on this path.
        Render(false);
    }

    /// <summary>
    /// Determines whether a metafile can be created on this system.
    /// </summary>
    /// <returns></returns>
    internal bool CanCreateMetafile()
    {
        // The probe builds a 1x1 metafile over a memory stream from a bitmap's device context, and
        // any exception during that counts as no support.
        bool result = true;

        Bitmap bmp = null;
        Graphics graph = null;
        IntPtr hdc = IntPtr.Zero;
        System.IO.MemoryStream stream = null;
        Metafile mf = null;

        try
        {
            bmp = new Bitmap(1, 1);
            graph = Graphics.FromImage(bmp);
            hdc = graph.GetHdc();
            stream = new System.IO.MemoryStream();
            mf = new Metafile(
                    stream,
                    hdc, new RectangleF(0, 0, 1, 1), MetafileFrameUnit.Pixel, emfType);
        }
        catch
        {
            result = false;
        }
        finally
        {
            // The metafile is disposed before the HDC is released, and the HDC is released before
            // its Graphics is disposed, since ReleaseHdc needs a live Graphics.
            if (mf != null)
                mf.Dispose();
            if (hdc != IntPtr.Zero)
                graph.ReleaseHdc(hdc);
            if (stream != null)
                stream.Dispose();
            if (graph != null)
                graph.Dispose();
            if (bmp != null)
                bmp.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Save the EMF picture to specify the output stream.
    /// </summary>
    public void Render(bool processGraphics)
    {
        MemoryStream consistMs = null;

        Bitmap bmp = null;
        Graphics bmpGraph = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile mf = null;
        Graphics mfGraph = null;

        if (_emfStream == null)
            return;

        consistMs = null;
        bmp = null;
        bmpGraph = null;
        hdc = IntPtr.Zero;
        mf = null;
        bool savedAsPng = false;

        try
        {
            bool canCreateMetafile;
            bmp = new Bitmap(1, 1);
            bmpGraph = Graphics.FromImage(bmp);
            // Probing runs before GetHdc on bmpGraph, because the probe takes and releases its own
            // device context.
            canCreateMetafile = CanCreateMetafile();
            if (canCreateMetafile)
                hdc = bmpGraph.GetHdc();

            CellDescriptor descriptor = _handler as CellDescriptor;

            // Only an Emf save format with a handler carrying one of the two marker interfaces
            // gets EmfPlusOnly, and every other case resets the static field to EmfOnly.
            if (_converterSetting.SaveFormat == ContextMode.Emf &&
                (_handler is IEmfPlusMarker || _handler is IEmfOnlyMarker))
                emfType = EmfType.EmfPlusOnly;
            else
                emfType = EmfType.EmfOnly;

            // A nonzero rotation makes ajrz recompute _width and _height, except for lines and
            // straight connectors.
            if (descriptor != null && descriptor.aqel() != 0)
            {
                int rotation = descriptor.aqel();
                if (descriptor.aqee() != RecordKind2.Line &&
                    descriptor.aqee() != RecordKind2.StraightConnector)
                    MetafileHelper.ajrz(rotation, _width, _height, out _width, out _height);
            }

            // The surface is chosen in this order: a bitmap when metafiles are unsupported, a
            // metafile in the intermediate memory stream when kb is on, a metafile straight into
            // the target, and then per-descriptor rules.
            if (!canCreateMetafile)
            {
                bmp = new Bitmap(_width, _height);
            }
            else if (!_writeDirectly && _converterSetting.kb)
            {
                consistMs = new MemoryStream();
                mf = new Metafile(
                    consistMs,
                    hdc, new RectangleF(0, 0, _width, _height), MetafileFrameUnit.Pixel, emfType);
            }
            else if (descriptor == null)
            {
                mf = new Metafile(
                    _emfStream,
                    hdc, new RectangleF(0, 0, _width, _height), MetafileFrameUnit.Pixel, emfType);
            }
            else
            {
                bool translucent = false;
                if (descriptor.aqee() == RecordKind2.Rectangle ||
                    descriptor.aqee() == RecordKind2.Ellipse)
                {
                    Color fillColor = descriptor.aqen().adeq();
                    // Only partial alpha counts, so A=128 is translucent while A=255 and A=0 are
                    // not, and the translucent case forces EmfPlusOnly.
                    translucent = fillColor.A != 255 && fillColor.A != 0;
                }

                if (translucent)
                    mf = new Metafile(
                        _emfStream,
                        hdc, new RectangleF(0, 0, _width, _height), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
                else if (MetafileHelper.ajrz(descriptor))
                    bmp = new Bitmap(_width, _height);
                else
                    mf = new Metafile(
                        _emfStream,
                        hdc, new RectangleF(0, 0, _width, _height), MetafileFrameUnit.Pixel, emfType);
            }

            if (mf != null)
            {
                aprn = System.Drawing.Graphics.FromImage(mf);
            }
            else
            {
                // A bitmap surface also gets high-quality smoothing and a transparent fill before
                // drawing starts.
                aprn = System.Drawing.Graphics.FromImage(bmp);
                aprn.SmoothingMode = SmoothingMode.HighQuality;
                aprn.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, _width, _height));
            }

            // The wrapped Graphics goes to the base method before the handler's method is called.
            __n5feceb66ffc86f38d952786c(new GraphicsWrapper(aprn));
            aprn.FillRectangle(new SolidBrush(System.Drawing.Color.Empty), 0, 0, _width, _height);
            _handler.__n6b86b273ff34fce19d6b804e();

            if (processGraphics)
                GraphicsHelper.aaqg(aprn);
        }
        finally
        {
            // A null metafile means the bitmap path was taken, so the bitmap is written to the
            // target as PNG. That marks the output so the EMF header rescale is skipped.
            if (mf != null)
            {
                mf.Dispose();
            }
            else
            {
                savedAsPng = true;
                bmp.Save(_emfStream, ImageFormat.Png);
            }
            if (hdc != IntPtr.Zero)
                bmpGraph.ReleaseHdc(hdc);
            if (bmpGraph != null)
                bmpGraph.Dispose();
            if (bmp != null)
                bmp.Dispose();

            // With an intermediate stream, only that stream is rewound so Image.FromStream can
            // read it from the start. Otherwise the target header is rescaled and the target
            // rewound.
            if (!_writeDirectly && _converterSetting.kb && consistMs != null)
            {
                consistMs.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsPng)
                    RescaleHeader(_emfStream);
                _emfStream.Seek(0, SeekOrigin.Begin);
            }

            // Runs inside finally, so it happens even when drawing throws.
            __ne629fa6598d732768f7c726b();
        }

        // The second pass runs only when the intermediate memory stream was used.
        if (_writeDirectly || !_converterSetting.kb || consistMs == null)
            return;

        mfGraph = null;
        try
        {
            bmp = new Bitmap(1, 1);
            bmpGraph = Graphics.FromImage(bmp);
            hdc = bmpGraph.GetHdc();

            Image img = Image.FromStream(consistMs);
            // Scales by configured DPI over the screen resolution of the 1x1 bitmap, rounding to
            // nearest. For example, a 200-pixel width at XDpi 300 and 96 dpi gives 200*300/96+0.5
            // = 625.5, truncated to 625.
            int width = (int)(img.Width * _converterSetting.XDpi / bmp.HorizontalResolution + 0.5f);
            int height = (int)(img.Height * _converterSetting.YDpi / bmp.VerticalResolution + 0.5f);
            mf = new Metafile(
                _emfStream,
                hdc, new RectangleF(0, 0, width, height), MetafileFrameUnit.Pixel, emfType);

            mfGraph = System.Drawing.Graphics.FromImage(mf);
            mfGraph.DrawImage(img, 0, 0, width, height);
        }
        finally
        {
            if (mf != null)
                mf.Dispose();
            if (hdc != IntPtr.Zero)
                bmpGraph.ReleaseHdc(hdc);
            if (bmpGraph != null)
                bmpGraph.Dispose();
            if (bmp != null)
                bmp.Dispose();

            // The redrawn metafile's header gets the same DPI rescale before the stream is rewound
            // for the caller.
            RescaleHeader(_emfStream);
            _emfStream.Seek(0, SeekOrigin.Begin);

            if (mfGraph != null)
            {
                mfGraph.Dispose();
                mfGraph = null;
            }
            if (consistMs != null)
            {
                consistMs.Close();
                consistMs = null;
            }
        }
    }

    /// <summary>
    /// Rescales the bounds, frame and device size in the emf header to the configured resolution.
    /// </summary>
    /// <param name="stream"></param>
    void RescaleHeader(Stream stream)
    {
        // read bounds, frame and device size from the emf header.
        stream.Seek((long)8, SeekOrigin.Begin);
        byte[] intBytes = new byte[16];
        stream.Read(intBytes, 0, 16);
        int left = BitConverter.ToInt32(intBytes, 0);
        int top = BitConverter.ToInt32(intBytes, 4);
        int right = BitConverter.ToInt32(intBytes, 8);
        int bottom = BitConverter.ToInt32(intBytes, 12);
        stream.Seek((long)24, SeekOrigin.Begin);
        byte[] intBytes1 = new byte[16];
        stream.Read(intBytes1, 0, 16);
        int left1 = BitConverter.ToInt32(intBytes1, 0);
        int top1 = BitConverter.ToInt32(intBytes1, 4);
        int right1 = BitConverter.ToInt32(intBytes1, 8);
        int bottom1 = BitConverter.ToInt32(intBytes1, 12);
        stream.Seek((long)72, SeekOrigin.Begin);
        byte[] intBytes2 = new byte[8];
        stream.Read(intBytes2, 0, 8);
        int pixX = BitConverter.ToInt32(intBytes2, 0);
        int pixY = BitConverter.ToInt32(intBytes2, 4);
        byte[] intBytes3 = new byte[8];
        stream.Read(intBytes3, 0, 8);
        int mX = BitConverter.ToInt32(intBytes3, 0);
        int mY = BitConverter.ToInt32(intBytes3, 4);
        // Device DPI is pixels over millimetres divided by 25.4. For example, 1920 px over 508 mm
        // is 96 dpi, and with XDpi 300 the ratio is 0.32.
        float xdpiPerInch = pixX / (mX / 25.4f);
        float ydpiPerInch = pixY / (mY / 25.4f);
        float xRatio = xdpiPerInch / _converterSetting.XDpi;
        float yRatio = ydpiPerInch / _converterSetting.YDpi;

        stream.Seek((long)8, SeekOrigin.Begin);
        // These eight sequential writes cover the bounds and then, continuing at offset 24, the
        // frame. With ratio 0.32, a right edge of 1000 becomes 320.
        stream.Write(BitConverter.GetBytes((int)(left * xRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(top * yRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(right * xRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(bottom * yRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(left1 * xRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(top1 * yRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(right1 * xRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(bottom1 * yRatio)), 0, 4);
        stream.Seek((long)72, SeekOrigin.Begin);

        // The device pixel size is divided by the ratio while millimetres stay unchanged. For
        // example, 1920/0.32 = 6000 px over 20 inches gives exactly XDpi 300.
        stream.Write(BitConverter.GetBytes((int)(pixX / xRatio)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(pixY / yRatio)), 0, 4);
    }

    /// <summary>
    /// Not supported for emf output.
    /// </summary>
    /// <returns></returns>
    public override Bitmap __n4e07408562bedb8b60ce05c1()
    {
        // Always throws, so callers cannot get a bitmap from this exporter.
        throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
    }

    /// <summary>
    /// Dispose resource.
    /// </summary>
    public override void ReleaseGraphics()
    {
        // Setting the field to null makes repeated calls do nothing.
        if (aprn != null)
        {
            aprn.Dispose();
            aprn = null;
        }
    }

    /// <summary>
    /// Completes the export.
    /// </summary>
    public override void Complete()
    {
        // Completion is handed entirely to the inherited method.
        __n8527a891e224136950ff32ca();
    }
}
