/*
 * Renders an ExportContext into a metafile written to a caller-supplied stream. CreateMetaFile
 * takes a reference device context from a 1x1 bitmap, optionally rescales the page by the shape's
 * DPI, records the content through a GraphicsAdapter, and then lets Resize rescale size fields at
 * fixed offsets in the written stream before rewinding it. In image mode the recording first goes
 * to a memory stream, and a second pass loads it as an Image and redraws it into a new metafile on
 * the output stream at a size derived from the setting's DPI. GetBitmap is not supported.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// MetafileExporter is used to render Emf files.
/// </summary>
internal class MetafileExporter : ExportBase
{
    #region Members
    /// <summary>
    /// Static, so one record type is shared by every instance; the translucent-rectangle branch is
    /// the only constructor call that does not pass it.
    /// </summary>
    private static EmfType m_emftype = EmfType.EmfOnly;
    private int m_width;
    private int m_height;
    private ConverterSetting m_setting;
    private Stream m_emfStream;//Save emf dates.
    private ExportContext m_device;
    /// <summary>
    /// Set by the caller before CreateMetaFile; when it is true, the two-pass image route is
    /// skipped even if ExportAsImage is on.
    /// </summary>
    internal bool isThumbnail;
    #endregion

    #region Constructors
    /// <summary>
    /// 
    /// </summary>
    /// <param name="width">Emf page width</param>
    /// <param name="height">Emf page height</param>
    /// <param name="setting">converter setting</param>
    /// <param name="emfStream">Render output stream.</param>
    /// <param name="device">Content to render.</param>
    internal MetafileExporter(int width, int height, ConverterSetting setting, Stream emfStream, ExportContext device)
    {

        m_emfStream = emfStream;

        m_width = width;
        m_height = height;
        // A null setting is replaced with defaults, so later reads of ExportAsImage, XDpi and YDpi
        // need no null check.
        if (setting != null)
            m_setting = setting;
        else m_setting = new ConverterSetting();
        m_device = device;
    }


    #endregion
    #region Implement Interface
    /// <summary>
    /// convert shape
    /// </summary>
    public override void CreateMetaFile()
    {
        // Without an output stream, nothing is drawn and EndExport is not called.
        if (m_emfStream == null)
            return;

        MemoryStream ms = null;
        Bitmap refBitmap = null;
        Graphics refGraphics = null;
        IntPtr refHdc = IntPtr.Zero;

        //converter image to emf image
        Metafile emf = null;

        try
        {
            // The bitmap only supplies the reference device context that the Metafile constructors
            // need; in each finally block its HDC is released before its Graphics is disposed.
            refBitmap = new Bitmap(1, 1);
            refGraphics = Graphics.FromImage(refBitmap);
            refHdc = refGraphics.GetHdc();

            ShapeObject shape = m_device as ShapeObject;
            if (shape != null && shape.Dpi != 0)
            {
                int dpi = shape.Dpi;
                // The scaled size overwrites the width and height fields, so every frame rectangle
                // below uses it.
                ScaleHelper.CalculateDimensionsFromDpi(dpi, m_width, m_height, out m_width, out m_height);
            }

            // Image mode records into a temporary memory stream that is redrawn onto the output in
            // the second pass below; otherwise recording goes straight to the output stream.
            if (!isThumbnail && m_setting.ExportAsImage)
            {
                ms = new MemoryStream();
                emf = new Metafile(ms, refHdc, new RectangleF(0, 0, m_width, m_height), MetafileFrameUnit.Pixel, m_emftype);
            }
            else if (shape != null && shape.Kind == ShapeKind.Rectangle && shape.Fill.Color.A != 255 && shape.Fill.Color.A != 0)
            {
                // A rectangle whose fill alpha lies strictly between 0 and 255, such as 128, is
                // recorded without passing the EmfOnly type; alpha 0 or 255 falls through to the
                // branch below.
                emf = new Metafile(m_emfStream, refHdc, new RectangleF(0, 0, m_width, m_height), MetafileFrameUnit.Pixel);
            }
            else
            {
                emf = new Metafile(m_emfStream, refHdc, new RectangleF(0, 0, m_width, m_height), MetafileFrameUnit.Pixel, m_emftype);
            }

            m_graphics = Graphics.FromImage(emf);
            SetDrawingTarget(new GraphicsAdapter(m_graphics));
            // Fills the whole frame with Color.Empty, whose alpha is 0, before the content draws
            // itself through the adapter.
            m_graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, m_width, m_height);
            m_device.Draw();
        }
        finally
        {
            // Disposing the metafile ends recording, so the stream holds complete data before
            // Resize reads and patches it.
            if (emf != null) emf.Dispose();

            if (refHdc != IntPtr.Zero) refGraphics.ReleaseHdc(refHdc);
            if (refGraphics != null) refGraphics.Dispose();
            if (refBitmap != null) refBitmap.Dispose();

            // The memory stream is only rewound for Image.FromStream; Resize runs only on the
            // output stream.
            if (!isThumbnail && m_setting.ExportAsImage)
            {
                ms.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                Resize(m_emfStream);
                m_emfStream.Seek(0, SeekOrigin.Begin);
            }
            EndExport();
        }

        if (!isThumbnail && m_setting.ExportAsImage && ms != null)
        {
            Graphics preG = null;
            try
            {
                refBitmap = new Bitmap(1, 1);
                refGraphics = Graphics.FromImage(refBitmap);
                refHdc = refGraphics.GetHdc();

                Image image = Image.FromStream(ms);
                // Converts to the target DPI and rounds by adding 0.5 before truncating: width 200
                // at resolution 96 with XDpi 192 gives 400.5, which becomes 400.
                int w = (int)(image.Width * m_setting.XDpi / refBitmap.HorizontalResolution + 0.5f);
                int h = (int)(image.Height * m_setting.YDpi / refBitmap.VerticalResolution + 0.5f);
                emf = new Metafile(m_emfStream, refHdc, new RectangleF(0, 0, w, h), MetafileFrameUnit.Pixel, m_emftype);
                preG = Graphics.FromImage(emf);
                preG.DrawImage(image, 0, 0, w, h);
            }
            finally
            {
                if (emf != null) emf.Dispose();

                if (refHdc != IntPtr.Zero) refGraphics.ReleaseHdc(refHdc);
                if (refGraphics != null) refGraphics.Dispose();
                if (refBitmap != null) refBitmap.Dispose();

                Resize(m_emfStream);
                m_emfStream.Seek(0, SeekOrigin.Begin);

                if (preG != null)
                {
                    preG.Dispose();
                    preG = null;
                }
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
            }
        }
    }
    /// <summary>
    /// Emf stream need to resize.
    /// </summary>
    /// <param name="stream"></param>
    private void Resize(Stream stream)
    {
        // Reads two rectangles of four 32-bit integers at offsets 8 and 0x18, then two size pairs
        // at 0x48 and 0x50, in BitConverter's machine byte order; the stream must be readable,
        // writable and seekable.
        stream.Seek(8, SeekOrigin.Begin);
        byte[] XTL = new byte[16];
        stream.Read(XTL, 0, XTL.Length);
        int XL = BitConverter.ToInt32(XTL, 0);
        int YL = BitConverter.ToInt32(XTL, 0x04);
        int XR = BitConverter.ToInt32(XTL, 0x08);
        int YR = BitConverter.ToInt32(XTL, 0x0C);

        stream.Seek(0x18, SeekOrigin.Begin);
        stream.Read(XTL, 0, 16);
        int XL2 = BitConverter.ToInt32(XTL, 0);
        int YL2 = BitConverter.ToInt32(XTL, 0x04);
        int XR2 = BitConverter.ToInt32(XTL, 0x08);
        int YR2 = BitConverter.ToInt32(XTL, 0x0C);
        float mmwidth, mmheight;
        stream.Seek(0x48, SeekOrigin.Begin);
        stream.Read(XTL, 0, 8);
        int widthemfframe = BitConverter.ToInt32(XTL, 0);
        int heightemfframe = BitConverter.ToInt32(XTL, 4);
        stream.Read(XTL, 0, 8);
        int widthmm = BitConverter.ToInt32(XTL, 0);
        int heightmm = BitConverter.ToInt32(XTL, 4);

        // Frame units per inch, using 25.4 mm per inch: 1920 over 508 mm (20 inches) gives 96.
        mmwidth = widthemfframe / ((float)widthmm / 25.4f);
        mmheight = heightemfframe / ((float)heightmm / 25.4f);

        // Ratio against the setting's DPI: 96 against XDpi 192 gives 0.5, so XR 1000 is written as
        // 500 and the frame width 1920 as 3840, with results truncated toward zero.
        float multix = (float)mmwidth / (float)m_setting.XDpi;
        float multiy = (float)mmheight / (float)m_setting.YDpi;
        //Resize the image.
        stream.Seek(8, SeekOrigin.Begin);
        stream.Write(BitConverter.GetBytes((int)((float)(XL) * multix)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)(YL) * multiy)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)(XR) * multix)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)YR * multiy)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)(XL2) * multix)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)(YL2) * multiy)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)(XR2) * multix)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)((float)YR2 * multiy)), 0, 4);
        // Only the pair at 0x48 is rewritten; the millimetre pair keeps its value.
        stream.Seek(0x48, SeekOrigin.Begin);
        stream.Write(BitConverter.GetBytes((int)(widthemfframe / multix)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(heightemfframe / multiy)), 0, 4);

    }
    /// <summary>
    /// Not available.
    /// </summary>
    /// <returns></returns>
    public override Bitmap GetBitmap()
    {
        throw new InvalidOperationException("You should draw in memorystream.");
    }

    public override void ReleaseGraphics()
    {
        // Sets the field to null after disposing it, so repeated calls do nothing more.
        if (m_graphics != null)
        {
            m_graphics.Dispose();
            m_graphics = null;
        }
    }

    public override void Finish()
    {
        EndDocument();
    }
    #endregion
}
