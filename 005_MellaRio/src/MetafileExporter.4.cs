/*
 * Writes a graphic device's drawing as an EMF metafile into the output stream. It then rescales
 * the metafile header so the image's resolution matches the DPI in the converter settings. Render
 * borrows a device context from a 1x1 bitmap, records a metafile against it, and passes the
 * recording Graphics to the base through SetGraphics before calling Paint on the device. With
 * text-as-bitmap on and standard rendering off, the first pass records into a memory stream
 * instead. That recording is then reloaded and redrawn, scaled by the settings' DPI, into a second
 * metafile on the output stream.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class MetafileExporter : ExporterBase
{
    #region Field
    /// <summary>
    /// Render reads the header back from this stream and overwrites it, so the stream must support
    /// seeking, reading and writing.
    /// </summary>
    Stream m_outputStream;
    /// <summary>
    /// Graphics that records into the current metafile; DisposeGraphics releases it and sets it to
    /// null.
    /// </summary>
    Graphics imageGraphic;
    int imageWidth;
    int imageHeight;
    /// <summary>
    /// Static, so every instance shares it; the branch for a moved, partly transparent fill does
    /// not use it and takes the constructor's default type.
    /// </summary>
    static EmfType p_EmfType = EmfType.EmfOnly;
    ConverterSetting p_ConverterSetting;
    IGraphicDevice m_graphicDevice;
    #endregion

    #region Constructor
    internal MetafileExporter(int width, int height, ConverterSetting setting, Stream output, IGraphicDevice graphic)
    {
        this.m_outputStream = output;
        this.imageHeight = height; this.imageWidth = width;
        // A null setting is replaced by a default instance, so later reads of RenderTextAsBitmap,
        // XDpi and YDpi never see null.
        this.p_ConverterSetting = setting == null ? new ConverterSetting() : setting;
        this.m_graphicDevice = graphic;
    }
    #endregion

    #region Exporter
    public override void Render()
    {
        MemoryStream stream = null;
        Bitmap bitmap = null;
        Graphics g = null;
        IntPtr deviceContext = IntPtr.Zero;
        Metafile emfFile = null;
        Graphics outputGraphic = null;
        // With no output stream, Render returns before anything is created and Finish is never
        // called.
        if (m_outputStream == null) { return; }
        try
        {
            // The bitmap exists only to supply a device context as the metafile's reference
            // device, so its size does not matter.
            bitmap = new Bitmap(1, 1);
            g = Graphics.FromImage(bitmap);
            deviceContext = g.GetHdc();
            ShapeGraphicDevice shapeDevice = m_graphicDevice as ShapeGraphicDevice;
            // Records into a private memory stream so the result can be reloaded as an Image and
            // redrawn at the settings' DPI in the second pass.
            if (UseStandardImageRendering == false && p_ConverterSetting.RenderTextAsBitmap)
            {
                stream = new MemoryStream();
                emfFile = new Metafile(stream,
                    deviceContext,
                    new RectangleF(0, 0, imageWidth, imageHeight),
                    MetafileFrameUnit.Pixel,
                    p_EmfType);
            }
            else if (shapeDevice != null
                && shapeDevice.GetPlacement() == PlacementMode.Move
                && shapeDevice.GetFill().GetColor().A != 255
                && shapeDevice.GetFill().GetColor().A != 0)
            {
                emfFile = new Metafile(m_outputStream,
                    deviceContext,
                    new RectangleF(0, 0, imageWidth, imageHeight),
                    MetafileFrameUnit.Pixel);
            }
            else
            {
                emfFile = new Metafile(m_outputStream,
                    deviceContext,
                    new RectangleF(0, 0, imageWidth, imageHeight),
                    MetafileFrameUnit.Pixel,
                    p_EmfType);
            }
            imageGraphic = Graphics.FromImage(emfFile);
            // The base draws through this wrapper, so everything the device paints during Paint is
            // recorded into the metafile.
            base.SetGraphics(new GdiGraphicsWrapper(imageGraphic));
            // Color.Empty has alpha 0, so this rectangle over the whole frame leaves nothing
            // visible.
            imageGraphic.FillRectangle(new SolidBrush(Color.Empty), 0, 0, imageWidth, imageHeight);
            m_graphicDevice.Paint();
        }
        finally
        {
            // Disposing the metafile completes the recording, which must happen before
            // RecalcAreaBounds reads the header.
            if (emfFile != null)
            {
                emfFile.Dispose();
            }
            if (deviceContext != IntPtr.Zero)
            {
                g.ReleaseHdc(deviceContext);
            }
            if (g != null)
            {
                g.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            // On the memory-stream path the header is not patched here; the stream is only rewound
            // so Image.FromStream can read it from the start.
            if (UseStandardImageRendering == false && p_ConverterSetting.RenderTextAsBitmap)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                RecalcAreaBounds(m_outputStream);
                m_outputStream.Seek(0, SeekOrigin.Begin); // seek to the start of the file
            }
            // Runs inside finally, so the recording Graphics is released even if painting throws.
            Finish();
        }
        if (UseStandardImageRendering == false && p_ConverterSetting.RenderTextAsBitmap && stream != null)
        {
            try
            {
                // The first pass's bitmap and Graphics were disposed, so a new reference device
                // context is created.
                bitmap = new Bitmap(1, 1);
                g = Graphics.FromImage(bitmap);
                deviceContext = g.GetHdc();
                Image image = Image.FromStream(stream);
                // Scales by the ratio of target DPI to screen DPI and rounds to the nearest whole
                // pixel, e.g. width 200, XDpi 192, resolution 96 gives 200*192/96+0.5 = 400.5,
                // truncated to 400.
                int writeWidth = (int)(image.Width * this.p_ConverterSetting.XDpi / bitmap.HorizontalResolution + 0.5f);
                int writeHeight = (int)(image.Height * this.p_ConverterSetting.YDpi / bitmap.VerticalResolution + 0.5f);
                emfFile = new Metafile(m_outputStream,
                    deviceContext,
                    new RectangleF(0, 0, writeWidth, writeHeight),
                    MetafileFrameUnit.Pixel,
                    p_EmfType);
                outputGraphic = Graphics.FromImage(emfFile);
                outputGraphic.DrawImage(image, 0, 0, writeWidth, writeHeight);
            }
            finally
            {
                if (emfFile != null)
                {
                    emfFile.Dispose();
                }
                if (deviceContext != IntPtr.Zero)
                {
                    g.ReleaseHdc(deviceContext);
                }
                if (g != null)
                {
                    g.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                // The header patch runs in finally, so it applies to whatever the second metafile
                // wrote, even if drawing failed.
                RecalcAreaBounds(m_outputStream);
                m_outputStream.Seek(0, SeekOrigin.Begin); // seek to the start of the file
                if (outputGraphic != null)
                {
                    outputGraphic.Dispose();
                    outputGraphic = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
        }
    }

    /// <summary>
    /// The exporter produces only metafiles, so a bitmap request always throws.
    /// </summary>
    public override Bitmap CreateBitmap()
    {
        throw new InvalidOperationException(RecordTableEnumerator.b("", 11));
    }

    /// <summary>
    /// Sets the field to null, so repeated calls, such as one from Finish, do nothing more.
    /// </summary>
    public override void DisposeGraphics()
    {
        if (imageGraphic != null)
        {
            imageGraphic.Dispose();
            imageGraphic = null;
        }
    }

    public override void Finish()
    {
        DisposeGraphics();
    }
    #endregion

    /// <summary>
    /// Rewrites two rectangles of the EMF header (offsets 8 and 24) and the reference device's
    /// pixel size (offset 72) so the file's effective DPI equals the settings' DPI. Example: 1920
    /// px over 508 mm gives 1920/(508/25.4) = 96 DPI; with XDpi 192, xRatio is 0.5, so a rectangle
    /// coordinate of 1000 becomes 500 and the device width 1920 becomes 3840. The millimeter size
    /// is left as it is, so 3840 px over 508 mm yields exactly 192 DPI. All casts truncate toward
    /// zero.
    /// </summary>
    private void RecalcAreaBounds(Stream imgStrm)
    {
        //using the size info in the EMF header
        //the converterSetting instance must be valid

        imgStrm.Seek(8, SeekOrigin.Begin);
        byte[] fourbyte = new byte[sizeof(int) * 4];
        imgStrm.Read(fourbyte, 0, sizeof(int) * 4);
        int x0frame = BitConverter.ToInt32(fourbyte, 0);
        int y0frame = BitConverter.ToInt32(fourbyte, sizeof(int));
        int x1frame = BitConverter.ToInt32(fourbyte, sizeof(int) * 2);
        int y1frame = BitConverter.ToInt32(fourbyte, sizeof(int) * 3);

        imgStrm.Seek(24, SeekOrigin.Begin);
        byte[] fourbyte2 = new byte[sizeof(int) * 4];
        imgStrm.Read(fourbyte2, 0, sizeof(int) * 4);
        int x0Bnd = BitConverter.ToInt32(fourbyte2, 0);
        int y0Bnd = BitConverter.ToInt32(fourbyte2, sizeof(int));
        int x1Bnd = BitConverter.ToInt32(fourbyte2, sizeof(int) * 2);
        int y1Bnd = BitConverter.ToInt32(fourbyte2, sizeof(int) * 3);

        // fetch the width and height of the reference device, in pixels
        imgStrm.Seek(72, SeekOrigin.Begin);
        byte[] eightbyte = new byte[sizeof(int) * 2];
        imgStrm.Read(eightbyte, 0, sizeof(int) * 2);
        int thousandthPXWidth = BitConverter.ToInt32(eightbyte, 0);
        int thousandthPXHeight = BitConverter.ToInt32(eightbyte, sizeof(int));

        // fetch the width and height of the reference device, in millimeters
        byte[] eightbyte2 = new byte[sizeof(int) * 2];
        // Reads straight on from offset 80, because the millimeter size follows the pixel size in
        // the header.
        imgStrm.Read(eightbyte2, 0, sizeof(int) * 2);
        int thousandthMMWidth = BitConverter.ToInt32(eightbyte2, 0);
        int thousandthMMHeight = BitConverter.ToInt32(eightbyte2, sizeof(int));

        // calculate the pixel density of the reference device
        float widthVirtualDPI = (float)thousandthPXWidth / ((float)thousandthMMWidth / 25.4f);
        float heightVirtualDPI = (float)thousandthPXHeight / ((float)thousandthMMHeight / 25.4f);

        // fetch the ratio of the output device to the virtual DPI of the file
        float xRatio = widthVirtualDPI / p_ConverterSetting.XDpi;
        float yRatio = heightVirtualDPI / p_ConverterSetting.YDpi;

        // The four writes run in sequence, each advancing the stream position by four bytes, so
        // only the start offset is set.
        imgStrm.Seek(8, SeekOrigin.Begin);
        imgStrm.Write(BitConverter.GetBytes((int)((float)x0frame * xRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)y0frame * yRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)x1frame * xRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)y1frame * yRatio)), 0, sizeof(int));

        imgStrm.Seek(24, SeekOrigin.Begin);
        imgStrm.Write(BitConverter.GetBytes((int)((float)x0Bnd * xRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)y0Bnd * yRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)x1Bnd * xRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)y1Bnd * yRatio)), 0, sizeof(int));

        // modify the device pixel-count
        imgStrm.Seek(72, SeekOrigin.Begin);
        imgStrm.Write(BitConverter.GetBytes((int)((float)thousandthPXWidth / xRatio)), 0, sizeof(int));
        imgStrm.Write(BitConverter.GetBytes((int)((float)thousandthPXHeight / yRatio)), 0, sizeof(int));
    }
}
