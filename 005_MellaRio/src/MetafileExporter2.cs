internal partial class MetafileExporter2 : ImageExportBase
{
    /// <summary>
    /// Stores the target stream in axda, the pixel width and height in axcx and axcy, and the part
    /// to draw in axdb; a null setting is replaced by a new default ConverterSetting, so later
    /// members can read axcz without a null check.
    /// </summary>
    internal MetafileExporter2(int A_0, int A_1, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_2, System.IO.Stream A_3, IPartHolder A_4)
    {
        axda = A_3;
        axcx = A_0;
        axcy = A_1;
        if (A_2 == null)
        {
            axcz = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            axcz = A_2;
        }
        axdb = A_4;
    }

    /// <summary>
    /// Writes the metafile without the extra call to spr5890.abob that WriteMetafile makes when
    /// given true.
    /// </summary>
    public override void __n4e07408562bedb8b60ce05c1()
    {
        WriteMetafile(false);
    }

    /// <summary>
    /// Tests whether a metafile can be recorded here by creating a 1x1 one against the device
    /// context of a 1x1 bitmap; any exception during creation yields false. It uses the current
    /// static axcw, so the EMF type tested is whichever was set last.
    /// </summary>
    internal bool CanCreateMetafile()
    {
        bool result = true;
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics graphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        System.IO.MemoryStream memoryStream = null;
        System.Drawing.Imaging.Metafile metafile = null;
        try
        {
            try
            {
                bitmap = new System.Drawing.Bitmap(1, 1);
                graphics = System.Drawing.Graphics.FromImage(bitmap);
                hdc = graphics.GetHdc();
                memoryStream = new System.IO.MemoryStream();
                metafile = new System.Drawing.Imaging.Metafile(memoryStream, hdc, new System.Drawing.RectangleF(0f, 0f, 1f, 1f), System.Drawing.Imaging.MetafileFrameUnit.Pixel, axcw);
            }
            catch
            {
                result = false;
            }
        }
        finally
        {
            // Objects are released in reverse order of creation; the HDC is released only if
            // GetHdc succeeded, and before its Graphics is disposed.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (hdc != System.IntPtr.Zero)
            {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Renders axdb into axda, using a 1x1 bitmap as the reference device context. The output is
    /// one of three: an EMF recorded straight into axda, an EMF recorded into memory and then
    /// redrawn into axda at the configured DPI, or a PNG from a bitmap when no metafile can be made
    /// or the shape needs a raster. A true argument adds a call to spr5890.abob on the drawing
    /// surface after rendering.
    /// </summary>
    public void WriteMetafile(bool A_0)
    {
        // With no target stream nothing is created or rendered.
        if (axda == null)
        {
            return;
        }
        System.IO.MemoryStream memoryStream = null;
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics graphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        System.Drawing.Imaging.Metafile metafile = null;
        bool savedAsPng = false;
        try
        {
            bitmap = new System.Drawing.Bitmap(1, 1);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
            // The HDC is taken only when metafile creation works, so the finally block can test
            // hdc against Zero to decide whether to release it.
            bool canCreateMetafile = CanCreateMetafile();
            if (canCreateMetafile)
            {
                hdc = graphics.GetHdc();
            }
            ShapeStyle5 shape = axdb as ShapeStyle5;
            // Charts exported for SVG are recorded as EMF+ only, and every other case uses plain
            // EMF; the choice goes into the static axcw and so also affects later
            // CanCreateMetafile calls.
            if (axcz.SaveFormat == ArgumentKind2.SVG && (axdb is ChartModel || axdb is ChartModel4))
            {
                axcw = System.Drawing.Imaging.EmfType.EmfPlusOnly;
            }
            else
            {
                axcw = System.Drawing.Imaging.EmfType.EmfOnly;
            }
            // For a rotated shape other than a line or straight connector, GroupRecordStore.akwy
            // recomputes axcx and axcy from the rotation, and every canvas below is sized with the
            // new values.
            if (shape != null && shape.arnl() != 0)
            {
                int rotation = shape.arnl();
                if (shape.arne() != FormatCode.Line && shape.arne() != FormatCode.StraightConnector1)
                {
                    GroupRecordStore.akwy(rotation, axcx, axcy, out axcx, out axcy);
                }
            }
            // Without metafile support rendering falls back to a full-size bitmap, which the
            // finally block saves as PNG.
            if (!canCreateMetafile)
            {
                bitmap = new System.Drawing.Bitmap(axcx, axcy);
            }
            else if (!axdc && axcz.bdhz)
            {
                // When axdc is false and bdhz is set, the metafile is recorded into memory rather
                // than into axda; after rendering it is read back as an image and redrawn into
                // axda at the configured DPI.
                memoryStream = new System.IO.MemoryStream();
                metafile = new System.Drawing.Imaging.Metafile(memoryStream, hdc, new System.Drawing.RectangleF(0f, 0f, axcx, axcy), System.Drawing.Imaging.MetafileFrameUnit.Pixel, axcw);
            }
            else if (shape == null)
            {
                // With no shape the metafile is recorded directly into the target stream.
                metafile = new System.Drawing.Imaging.Metafile(axda, hdc, new System.Drawing.RectangleF(0f, 0f, axcx, axcy), System.Drawing.Imaging.MetafileFrameUnit.Pixel, axcw);
            }
            else
            {
                bool semiTransparentFill = false;
                // Only rectangles and ellipses are checked; a fill alpha strictly between 0 and
                // 255, such as 128, counts as semi-transparent, while 0 or 255 does not.
                if (shape.arne() == FormatCode.Rectangle || shape.arne() == FormatCode.Ellipse)
                {
                    semiTransparentFill = shape.arnn().aehc().A != 255 && shape.arnn().aehc().A != 0;
                }
                if (semiTransparentFill)
                {
                    // Semi-transparent fills are recorded as EMF+ only, whatever axcw holds.
                    metafile = new System.Drawing.Imaging.Metafile(axda, hdc, new System.Drawing.RectangleF(0f, 0f, axcx, axcy), System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusOnly);
                }
                else if (GroupRecordStore.akwy(shape))
                {
                    // When GroupRecordStore.akwy(shape) is true the shape is drawn into a bitmap,
                    // which is later saved as PNG instead of a metafile.
                    bitmap = new System.Drawing.Bitmap(axcx, axcy);
                }
                else
                {
                    metafile = new System.Drawing.Imaging.Metafile(axda, hdc, new System.Drawing.RectangleF(0f, 0f, axcx, axcy), System.Drawing.Imaging.MetafileFrameUnit.Pixel, axcw);
                }
            }
            // Exactly one of metafile or bitmap is the drawing target; arai is the Graphics used
            // for rendering and the one ReleaseGraphics disposes.
            if (metafile != null)
            {
                arai = System.Drawing.Graphics.FromImage(metafile);
            }
            else
            {
                // A bitmap target gets high-quality smoothing and is filled with transparent color
                // so that unpainted pixels stay clear in the PNG.
                arai = System.Drawing.Graphics.FromImage(bitmap);
                arai.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                arai.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Transparent), new System.Drawing.Rectangle(0, 0, axcx, axcy));
            }
            // Passes a wrapper of arai to __n5feceb66ffc86f38d952786c before axdb's
            // __n6b86b273ff34fce19d6b804e is called.
            __n5feceb66ffc86f38d952786c(new spr9926(arai));
            // Color.Empty has alpha 0, so this fill spans the canvas without changing any visible
            // pixel.
            arai.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Empty), 0, 0, axcx, axcy);
            axdb.__n6b86b273ff34fce19d6b804e();
            if (A_0)
            {
                spr5890.abob(arai);
            }
        }
        finally
        {
            // Disposing the metafile completes its recording into the stream. When there is no
            // metafile the bitmap is saved as PNG into axda, and savedAsPng keeps the EMF header
            // rewrite below from touching PNG bytes.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            else
            {
                savedAsPng = true;
                bitmap.Save(axda, System.Drawing.Imaging.ImageFormat.Png);
            }
            if (hdc != System.IntPtr.Zero)
            {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            // On the memory path the memory stream is rewound so Image.FromStream can read the EMF
            // from its start; on the other paths the EMF header in axda is rescaled and axda is
            // rewound for the caller.
            if (!axdc && axcz.bdhz)
            {
                memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsPng)
                {
                    ScaleMetafileHeader(axda);
                }
                axda.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            // Runs on every exit from the rendering block, including while an exception
            // propagates.
            __n624b60c58c9d8bfb6ff1886c();
        }
        // The second pass runs only on the memory path; a null memoryStream covers the cases where
        // it was never created.
        if (axdc || !axcz.bdhz || memoryStream == null)
        {
            return;
        }
        System.Drawing.Graphics metafileGraphics = null;
        try
        {
            // A new 1x1 bitmap supplies the reference HDC for the final metafile, because the
            // first one was disposed above.
            bitmap = new System.Drawing.Bitmap(1, 1);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();
            System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
            // Converts the image's pixel size from the reference bitmap's resolution to the
            // configured DPI and rounds it: a width of 100 at 96 dpi with XDpi 300 gives (int)(100
            // * 300 / 96 + 0.5) = (int)313.0 = 313.
            int width = (int)(image.Width * axcz.XDpi / bitmap.HorizontalResolution + 0.5f);
            int height = (int)(image.Height * axcz.YDpi / bitmap.VerticalResolution + 0.5f);
            // The final metafile goes into axda with the same EMF type, and the recorded image is
            // drawn stretched to the scaled size.
            metafile = new System.Drawing.Imaging.Metafile(axda, hdc, new System.Drawing.RectangleF(0f, 0f, width, height), System.Drawing.Imaging.MetafileFrameUnit.Pixel, axcw);
            metafileGraphics = System.Drawing.Graphics.FromImage(metafile);
            metafileGraphics.DrawImage(image, 0, 0, width, height);
        }
        finally
        {
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (hdc != System.IntPtr.Zero)
            {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            // The header rescale and rewind come after the metafile is disposed, so the finished
            // header is already in axda.
            ScaleMetafileHeader(axda);
            axda.Seek(0L, System.IO.SeekOrigin.Begin);
            if (metafileGraphics != null)
            {
                metafileGraphics.Dispose();
                metafileGraphics = null;
            }
            if (memoryStream != null)
            {
                // The intermediate memory stream is closed and cleared once its content has been
                // redrawn into axda.
                memoryStream.Close();
                memoryStream = null;
            }
        }
    }

    /// <summary>
    /// Rewrites the EMF header in axda so it reports the configured DPI. It reads rclBounds at
    /// offset 8, rclFrame at 24, szlDevice in pixels at 72 and szlMillimeters at 80, and takes the
    /// reference device DPI as pixels per inch. Bounds and frame are multiplied by device DPI over
    /// configured DPI, and the device size is divided by the same factor.
    /// </summary>
    private void ScaleMetafileHeader(System.IO.Stream stream)
    {
        axda.Seek(8L, System.IO.SeekOrigin.Begin);
        byte[] boundsBytes = new byte[16];
        axda.Read(boundsBytes, 0, 16);
        int boundsLeft = System.BitConverter.ToInt32(boundsBytes, 0);
        int boundsTop = System.BitConverter.ToInt32(boundsBytes, 4);
        int boundsRight = System.BitConverter.ToInt32(boundsBytes, 8);
        int boundsBottom = System.BitConverter.ToInt32(boundsBytes, 12);
        axda.Seek(24L, System.IO.SeekOrigin.Begin);
        byte[] frameBytes = new byte[16];
        axda.Read(frameBytes, 0, 16);
        int frameLeft = System.BitConverter.ToInt32(frameBytes, 0);
        int frameTop = System.BitConverter.ToInt32(frameBytes, 4);
        int frameRight = System.BitConverter.ToInt32(frameBytes, 8);
        int frameBottom = System.BitConverter.ToInt32(frameBytes, 12);
        axda.Seek(72L, System.IO.SeekOrigin.Begin);
        byte[] deviceBytes = new byte[8];
        axda.Read(deviceBytes, 0, 8);
        int deviceWidth = System.BitConverter.ToInt32(deviceBytes, 0);
        int deviceHeight = System.BitConverter.ToInt32(deviceBytes, 4);
        byte[] millimeterBytes = new byte[8];
        axda.Read(millimeterBytes, 0, 8);
        int millimeterWidth = System.BitConverter.ToInt32(millimeterBytes, 0);
        int millimeterHeight = System.BitConverter.ToInt32(millimeterBytes, 4);
        // For example, 1920 pixels across 508 mm gives 1920 / (508 / 25.4) = 96 dpi; with XDpi
        // 192, scaleX is 0.5, so a bounds right of 400 is written as 200 and the device width as
        // 3840.
        float deviceDpiX = deviceWidth / (millimeterWidth / 25.4f);
        float deviceDpiY = deviceHeight / (millimeterHeight / 25.4f);
        float scaleX = deviceDpiX / axcz.XDpi;
        float scaleY = deviceDpiY / axcz.YDpi;
        // Bounds and frame lie next to each other, so eight writes from offset 8 cover both
        // rectangles; each cast to int truncates toward zero.
        axda.Seek(8L, System.IO.SeekOrigin.Begin);
        axda.Write(System.BitConverter.GetBytes((int)(boundsLeft * scaleX)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(boundsTop * scaleY)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(boundsRight * scaleX)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(boundsBottom * scaleY)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(frameLeft * scaleX)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(frameTop * scaleY)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(frameRight * scaleX)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(frameBottom * scaleY)), 0, 4);
        // Only szlDevice is rewritten; szlMillimeters at offset 80 keeps its value.
        axda.Seek(72L, System.IO.SeekOrigin.Begin);
        axda.Write(System.BitConverter.GetBytes((int)(deviceWidth / scaleX)), 0, 4);
        axda.Write(System.BitConverter.GetBytes((int)(deviceHeight / scaleY)), 0, 4);
    }

    /// <summary>
    /// This exporter gives no bitmap through this member; every call throws
    /// InvalidOperationException.
    /// </summary>
    public override System.Drawing.Bitmap GetBitmap()
    {
        throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u16f4\u26bb\u74da\uedb8\ua401\uedb8\ue993\u309c\ud718\uf0cb\ufb5a\ua401\ueae0\u7cb6\u080b", 18));
    }

    /// <summary>
    /// Disposes the drawing Graphics created in WriteMetafile and clears the field, so a repeated
    /// call does nothing.
    /// </summary>
    public override void ReleaseGraphics()
    {
        if (arai != null)
        {
            arai.Dispose();
            arai = null;
        }
    }

    public override void Cleanup()
    {
        __n35135aaa6cc23891b40cb3f3();
    }

    /// <summary>
    /// The static EMF type starts as plain EMF, so a CanCreateMetafile call before any write tests
    /// EmfOnly.
    /// </summary>
    static MetafileExporter2()
    {
        axcw = System.Drawing.Imaging.EmfType.EmfOnly;
    }
}
