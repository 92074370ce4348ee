/// <summary>
/// Draws a DrawingSource into metafileStream as an EMF or EMF+ metafile, or as a PNG when no
/// metafile can be made or a shape needs a raster image. RenderMetafile checks metafile support,
/// sets the static emfType, picks a target, hands a Graphics over it to the base class and calls
/// sourceData.Draw. AdjustHeader then rescales the EMF header to settings.XDpi and YDpi, and the
/// stream is rewound. With ScaleToDpi the drawing first goes to an in-memory metafile, which is
/// then redrawn at a DPI-scaled size into metafileStream.
/// </summary>
internal class MetafileRenderer : ImageExporterBase
{
    /// <summary>
    /// Static, so every instance shares it; CanCreateMetafile tests with whatever value is current,
    /// and RenderMetafile sets it only after that test, so the test uses the previous render's type
    /// or EmfOnly from the static constructor.
    /// </summary>
    internal static System.Drawing.Imaging.EmfType emfType;
    /// <summary>
    /// Pixel size of the output; RenderMetafile swaps these fields in place for a rotated shape, so
    /// after a render they hold the rotated size.
    /// </summary>
    internal int width;
    internal int height;
    internal MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings;
    /// <summary>
    /// AdjustHeader seeks, reads and writes this stream, so it must support all three.
    /// </summary>
    internal System.IO.Stream metafileStream;
    internal DrawingSource sourceData;

    internal MetafileRenderer(int width, int height, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings, System.IO.Stream stream, DrawingSource source)
    {
        metafileStream = stream;
        this.width = width;
        this.height = height;
        // A null settings object becomes a default ConverterSetting, so later code never checks
        // settings for null.
        if (settings == null)
        {
            this.settings = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            this.settings = settings;
        }
        sourceData = source;
    }

    public override void Render()
    {
        // Passes false, so renderGraphics stays open after drawing until DisposeGraphics runs.
        RenderMetafile(false);
    }

    /// <summary>
    /// Returns false if any step of making a 1x1 pixel metafile, with the current emfType, on the
    /// HDC of a 1x1 bitmap throws; the test output goes to a throwaway MemoryStream.
    /// </summary>
    internal bool CanCreateMetafile()
    {
        bool canCreate = true;
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics screenGraphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        System.IO.MemoryStream stream = null;
        System.Drawing.Imaging.Metafile metafile = null;
        try
        {
            bitmap = new System.Drawing.Bitmap(1, 1);
            screenGraphics = System.Drawing.Graphics.FromImage(bitmap);
            hdc = screenGraphics.GetHdc();
            stream = new System.IO.MemoryStream();
            metafile = new System.Drawing.Imaging.Metafile(stream, hdc, new System.Drawing.RectangleF(0f, 0f, 1f, 1f), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
        }
        catch
        {
            canCreate = false;
        }
        finally
        {
            // Cleanup runs in reverse order of creation: the metafile is disposed before its HDC
            // is released, and the HDC is released before its Graphics is disposed.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (hdc != System.IntPtr.Zero)
            {
                screenGraphics.ReleaseHdc(hdc);
            }
            if (screenGraphics != null)
            {
                screenGraphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return canCreate;
    }

    public void RenderMetafile(bool releaseGraphics)
    {
        // With no output stream nothing is drawn and OnRenderCompleted is not raised.
        if (metafileStream == null)
        {
            return;
        }
        System.IO.MemoryStream bufferStream = null;
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics screenGraphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        System.Drawing.Imaging.Metafile metafile = null;
        bool savedAsPng = false;
        try
        {
            bitmap = new System.Drawing.Bitmap(1, 1);
            screenGraphics = System.Drawing.Graphics.FromImage(bitmap);
            bool canCreateMetafile = CanCreateMetafile();
            // The HDC is taken only when the test passed; otherwise hdc stays IntPtr.Zero and
            // cleanup skips ReleaseHdc.
            if (canCreateMetafile)
            {
                hdc = screenGraphics.GetHdc();
            }
            ShapeStyle2 shape = (object)sourceData as ShapeStyle2;
            // EmfPlusOnly is chosen only for an EmfPlus save format with a Worksheet3 or
            // LayoutContext source; every other case, shapes included, resets the shared emfType
            // to EmfOnly.
            if (settings.SaveFormat == FileFormat.EmfPlus && ((object)sourceData is Worksheet3 || (object)sourceData is LayoutContext))
            {
                emfType = System.Drawing.Imaging.EmfType.EmfPlusOnly;
            }
            else
            {
                emfType = System.Drawing.Imaging.EmfType.EmfOnly;
            }
            if (shape != null && shape.GetRotation() != 0)
            {
                int rotation = shape.GetRotation();
                // Lines and straight connectors keep their size; other rotated shapes get the size
                // from GetRotatedSize, written straight back into width and height.
                if (shape.GetItemType() != ItemType.Line && shape.GetItemType() != ItemType.StraightConnector)
                {
                    ImageSizeHelper.GetRotatedSize(rotation, width, height, out width, out height);
                }
            }
            System.Drawing.RectangleF frame = new System.Drawing.RectangleF(0f, 0f, (float)width, (float)height);
            // First match wins: no metafile support gives a full-size bitmap, ScaleToDpi gives a
            // metafile in bufferStream for the resample step, a non-shape source gets a metafile
            // on metafileStream, and a shape goes to the checks below.
            if (!canCreateMetafile)
            {
                bitmap = new System.Drawing.Bitmap(width, height);
            }
            else if (settings.ScaleToDpi)
            {
                bufferStream = new System.IO.MemoryStream();
                metafile = new System.Drawing.Imaging.Metafile(bufferStream, hdc, frame, System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
            }
            else if (shape == null)
            {
                metafile = new System.Drawing.Imaging.Metafile(metafileStream, hdc, frame, System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
            }
            else
            {
                bool translucentFill = false;
                if (shape.GetItemType() == ItemType.Rectangle || shape.GetItemType() == ItemType.Ellipse)
                {
                    System.Drawing.Color fillColor = shape.GetFill().GetColor();
                    // Only partial alpha counts: A = 128 selects EMF+, while A = 255 or A = 0 does
                    // not.
                    translucentFill = fillColor.A != 255 && fillColor.A != 0;
                }
                if (translucentFill)
                {
                    metafile = new System.Drawing.Imaging.Metafile(metafileStream, hdc, frame, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusOnly);
                }
                else if (ImageSizeHelper.RequiresBitmap(shape))
                {
                    // Leaving metafile null here is what makes the finally block write the bitmap
                    // as PNG.
                    bitmap = new System.Drawing.Bitmap(width, height);
                }
                else
                {
                    metafile = new System.Drawing.Imaging.Metafile(metafileStream, hdc, frame, System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
                }
            }
            if (metafile != null)
            {
                renderGraphics = System.Drawing.Graphics.FromImage(metafile);
            }
            else
            {
                // The raster target is cleared to transparent and drawn with anti-aliasing.
                renderGraphics = System.Drawing.Graphics.FromImage(bitmap);
                renderGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                renderGraphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Transparent), new System.Drawing.Rectangle(0, 0, width, height));
            }
            SetGraphicsTarget(new GraphicsWrapper(renderGraphics));
            // Color.Empty has zero alpha, so this fill leaves the target unchanged.
            renderGraphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Empty), 0, 0, width, height);
            sourceData.Draw();
            if (releaseGraphics)
            {
                DisposableScope.Release(renderGraphics);
            }
        }
        finally
        {
            // Disposing the metafile finishes its output in the stream before the header is read
            // and patched below; with no metafile the bitmap is encoded as PNG into metafileStream
            // instead.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            else
            {
                savedAsPng = true;
                bitmap.Save(metafileStream, System.Drawing.Imaging.ImageFormat.Png);
            }
            if (hdc != System.IntPtr.Zero)
            {
                screenGraphics.ReleaseHdc(hdc);
            }
            if (screenGraphics != null)
            {
                screenGraphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            // When buffered, only bufferStream is rewound so Image.FromStream can read it;
            // otherwise the header is patched unless PNG was written, and the output is rewound.
            if (settings.ScaleToDpi && bufferStream != null)
            {
                bufferStream.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsPng)
                {
                    AdjustHeader(metafileStream);
                }
                metafileStream.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            // Runs even if drawing threw; with ScaleToDpi it runs before the resample below writes
            // metafileStream.
            OnRenderCompleted();
        }
        // bufferStream is set only when a metafile was buffered, so the bitmap fallback skips this
        // step.
        if (settings.ScaleToDpi && bufferStream != null)
        {
            System.Drawing.Graphics resampleGraphics = null;
            try
            {
                bitmap = new System.Drawing.Bitmap(1, 1);
                screenGraphics = System.Drawing.Graphics.FromImage(bitmap);
                hdc = screenGraphics.GetHdc();
                System.Drawing.Image image = System.Drawing.Image.FromStream(bufferStream);
                // Rounded to nearest: a 100-pixel image with XDpi 192 on a bitmap reporting 96 dpi
                // gives 100 * 192 / 96 + 0.5 = 200.5, truncated to 200.
                int scaledWidth = (int)(image.Width * settings.XDpi / bitmap.HorizontalResolution + 0.5f);
                int scaledHeight = (int)(image.Height * settings.YDpi / bitmap.VerticalResolution + 0.5f);
                // The buffered drawing is stretched into a new metafile on metafileStream using
                // the current emfType.
                metafile = new System.Drawing.Imaging.Metafile(metafileStream, hdc, new System.Drawing.RectangleF(0f, 0f, (float)scaledWidth, (float)scaledHeight), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
                resampleGraphics = System.Drawing.Graphics.FromImage(metafile);
                resampleGraphics.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
            }
            finally
            {
                if (metafile != null)
                {
                    metafile.Dispose();
                }
                if (hdc != System.IntPtr.Zero)
                {
                    screenGraphics.ReleaseHdc(hdc);
                }
                if (screenGraphics != null)
                {
                    screenGraphics.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                // The resampled header is patched and the stream rewound, as on the direct path.
                AdjustHeader(metafileStream);
                metafileStream.Seek(0L, System.IO.SeekOrigin.Begin);
                if (resampleGraphics != null)
                {
                    resampleGraphics.Dispose();
                    resampleGraphics = null;
                }
                if (bufferStream != null)
                {
                    bufferStream.Close();
                    bufferStream = null;
                }
            }
        }
    }

    /// <summary>
    /// Rescales the EMF header in metafileStream: bounds at offset 8, frame at 24, device pixels at
    /// 72, device millimetres at 80. Device DPI is pixels over millimetres / 25.4, and scale is
    /// device DPI over target DPI. Bounds and frame are multiplied by scale and truncated, the
    /// pixel size is divided by it, and millimetres are kept. For example 1920 pixels over 508 mm
    /// is 96 dpi; with XDpi 192 the scale is 0.5, so a right bound of 200 becomes 100 and the width
    /// 3840.
    /// </summary>
    private void AdjustHeader(System.IO.Stream stream)
    {
        metafileStream.Seek(8L, System.IO.SeekOrigin.Begin);
        byte[] boundsBytes = new byte[16];
        metafileStream.Read(boundsBytes, 0, 16);
        int boundsLeft = System.BitConverter.ToInt32(boundsBytes, 0);
        int boundsTop = System.BitConverter.ToInt32(boundsBytes, 4);
        int boundsRight = System.BitConverter.ToInt32(boundsBytes, 8);
        int boundsBottom = System.BitConverter.ToInt32(boundsBytes, 12);
        metafileStream.Seek(24L, System.IO.SeekOrigin.Begin);
        byte[] frameBytes = new byte[16];
        metafileStream.Read(frameBytes, 0, 16);
        int frameLeft = System.BitConverter.ToInt32(frameBytes, 0);
        int frameTop = System.BitConverter.ToInt32(frameBytes, 4);
        int frameRight = System.BitConverter.ToInt32(frameBytes, 8);
        int frameBottom = System.BitConverter.ToInt32(frameBytes, 12);
        metafileStream.Seek(72L, System.IO.SeekOrigin.Begin);
        byte[] deviceBytes = new byte[8];
        metafileStream.Read(deviceBytes, 0, 8);
        int deviceWidth = System.BitConverter.ToInt32(deviceBytes, 0);
        int deviceHeight = System.BitConverter.ToInt32(deviceBytes, 4);
        byte[] millimeterBytes = new byte[8];
        // No seek is needed: reading continues at offset 80, just after the device size.
        metafileStream.Read(millimeterBytes, 0, 8);
        int millimeterWidth = System.BitConverter.ToInt32(millimeterBytes, 0);
        int millimeterHeight = System.BitConverter.ToInt32(millimeterBytes, 4);
        float deviceDpiX = deviceWidth / (millimeterWidth / 25.4f);
        float deviceDpiY = deviceHeight / (millimeterHeight / 25.4f);
        float scaleX = deviceDpiX / settings.XDpi;
        float scaleY = deviceDpiY / settings.YDpi;
        // Bounds and frame are contiguous from offset 8, so one seek covers all eight values.
        metafileStream.Seek(8L, System.IO.SeekOrigin.Begin);
        metafileStream.Write(System.BitConverter.GetBytes((int)(boundsLeft * scaleX)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(boundsTop * scaleY)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(boundsRight * scaleX)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(boundsBottom * scaleY)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(frameLeft * scaleX)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(frameTop * scaleY)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(frameRight * scaleX)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(frameBottom * scaleY)), 0, 4);
        metafileStream.Seek(72L, System.IO.SeekOrigin.Begin);
        metafileStream.Write(System.BitConverter.GetBytes((int)(deviceWidth / scaleX)), 0, 4);
        metafileStream.Write(System.BitConverter.GetBytes((int)(deviceHeight / scaleY)), 0, 4);
    }

    public override System.Drawing.Bitmap CreatePreviewBitmap()
    {
        // Always throws; this exporter produces no preview bitmap.
        throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    }

    public override void DisposeGraphics()
    {
        // The field is set to null after disposal, so a second call does nothing.
        if (renderGraphics != null)
        {
            renderGraphics.Dispose();
            renderGraphics = null;
        }
    }

    public override void Reset()
    {
        ResetState();
    }

    static MetafileRenderer()
    {
        // Initial value for the first CanCreateMetafile test, before any render sets emfType.
        emfType = System.Drawing.Imaging.EmfType.EmfOnly;
    }
}
