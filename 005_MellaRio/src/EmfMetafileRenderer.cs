/*
 * Renders an image surface into an enhanced metafile written to the caller's stream, then rescales
 * the header so the metafile reports the configured DPI. ParseRecord gets a reference device
 * context from a throwaway 1×1 bitmap, creates a Metafile sized to the source, points m_graphics
 * at it, applies drawing options and runs the surface's Parse. When AutoAdjustImageSize is set and
 * isPaintToImage is false, this first pass records into a memory stream, and a second pass redraws
 * that recording into the output stream at a DPI-scaled size. CorrectBound then patches the output
 * header, and the stream is left at position zero.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class EmfMetafileRenderer : ExporterBase
{
    #region Constructors

    /// <summary>
    /// A null setting is replaced by a default ConverterSetting, so later code reads m_setting
    /// without null checks. The stream has to support seeking, reading and writing, because
    /// CorrectBound rewrites its header in place.
    /// </summary>
    internal EmfMetafileRenderer(int sourceWidth, int sourceHeight, ConverterSetting setting, Stream stream, ImageRenderer imgSuf)
    {
        this.m_stream = stream;
        this.m_sourceWidth = sourceWidth;
        this.m_sourceHeight = sourceHeight;

        if (null == setting)
        {
            this.m_setting = new ConverterSetting();
        }
        else
        {
            this.m_setting = setting;
        }

        m_imgSurface = imgSuf;
    }

    #endregion


    #region Public Method

    public override void ParseRecord()
    {
        // With no output stream, nothing is drawn and no state is touched.
        if (this.m_stream == null)
        {
            return;
        }
        MemoryStream mst = null;
        Bitmap bmp = null;
        Graphics mainGraphics = null;
        IntPtr mainDC = IntPtr.Zero;
        Metafile metafile = null;

        #region Frist round pasre record and create graphics
        try
        {
            // The 1×1 bitmap serves only to supply a reference device context for the Metafile
            // constructors below.
            bmp = new Bitmap(1, 1);
            mainGraphics = Graphics.FromImage(bmp);
            mainDC = mainGraphics.GetHdc();

            // A nonzero color index on a background source rescales m_sourceWidth and
            // m_sourceHeight before any metafile is sized from them.
            if (m_imgSurface is BackgroundSource && ((BackgroundSource)m_imgSurface).GetColorIndex() != 0)
            {
                int colo = ((BackgroundSource)m_imgSurface).GetColorIndex();
                SizeScaler.ScaleSize(colo, m_sourceWidth, m_sourceHeight, out m_sourceWidth, out m_sourceHeight);
            }
            // On the auto-adjust path the first pass records into a temporary memory stream, so
            // the second round can load it as an Image and redraw it at the DPI-derived size.
            if (isPaintToImage == false && m_setting.AutoAdjustImageSize)
            {
                mst = new MemoryStream();
                metafile = new Metafile(mst, mainDC, new RectangleF(0, 0, m_sourceWidth, m_sourceHeight), MetafileFrameUnit.Pixel, m_emfType);
            }
            else if (m_imgSurface is BackgroundSource)
            {
                BackgroundSource background = m_imgSurface as BackgroundSource;
                if (background.GetTransparence() == RenderMode.Transparent)
                {
                    // Only a transparent background whose fill alpha is strictly between 0 and 255
                    // takes this constructor, which passes no EmfType. Every other case falls
                    // through to the m_emfType overload below.
                    if (background.GetBackgroundColor().ToColor().A != 255)
                    {
                        Color fillColor = background.GetBackgroundColor().ToColor();
                        if (fillColor.A != 0)
                        {
                            metafile = new Metafile(this.m_stream, mainDC, new RectangleF(0, 0, m_sourceWidth, m_sourceHeight), MetafileFrameUnit.Pixel);
                        }
                    }
                }

                if (metafile == null)
                {
                    metafile = new Metafile(this.m_stream, mainDC, new RectangleF(0, 0, m_sourceWidth, m_sourceHeight), MetafileFrameUnit.Pixel, m_emfType);
                }
            }
            else
            {
                metafile = new Metafile(this.m_stream, mainDC, new RectangleF(0, 0, m_sourceWidth, m_sourceHeight), MetafileFrameUnit.Pixel, m_emfType);

            }

            // m_graphics has to target the metafile and carry the drawing options before the
            // surface's Parse runs.
            m_graphics = Graphics.FromImage(metafile);
            ApplyDrawingOption(new GraphicsTarget(this.m_graphics));
            SolidBrush brush = new SolidBrush(Color.Empty);
            // Color.Empty has all ARGB components zero, so this fill is fully transparent. It
            // records an operation over the whole source rectangle without painting visible
            // pixels.
            m_graphics.FillRectangle(brush, 0, 0, m_sourceWidth, m_sourceHeight);
            m_imgSurface.Parse();


        }
        finally
        {
            // The metafile is disposed before the header is patched below. The device context is
            // released before its Graphics object is disposed.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (mainDC != IntPtr.Zero)
            {
                mainGraphics.ReleaseHdc(mainDC);
            }
            if (mainGraphics != null)
            {
                mainGraphics.Dispose();
            }
            if (bmp != null)
            {
                bmp.Dispose();
            }

            // This cleanup runs even if drawing throws. The auto-adjust path only rewinds the
            // memory stream for re-reading; every other path rescales and rewinds the output
            // stream's header here.
            if (isPaintToImage == false && m_setting.AutoAdjustImageSize)
            {
                mst.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                CorrectBound(this.m_stream);
                this.m_stream.Seek(0, System.IO.SeekOrigin.Begin);
            }
            CloseAllState();
        }
        #endregion

        #region Second round secondly adjust image size
        // mst is non-null only when the first round took the auto-adjust branch and got as far as
        // creating it.
        if (isPaintToImage == false && m_setting.AutoAdjustImageSize && mst != null)
        {
            Graphics printGraphics = null;
            try
            {
                bmp = new Bitmap(1, 1);
                mainGraphics = Graphics.FromImage(bmp);
                mainDC = mainGraphics.GetHdc();

                Image image = Image.FromStream(mst);
                // Converts the recorded size to the target DPI relative to the bitmap's
                // resolution, rounding to the nearest pixel. For example, width 800 at XDpi 192
                // with HorizontalResolution 96 gives (int)(1600 + 0.5) = 1600.
                int width = (int)(image.Width * m_setting.XDpi / bmp.HorizontalResolution + 0.5f);
                int height = (int)(image.Height * m_setting.YDpi / bmp.VerticalResolution + 0.5f);

                // The final metafile is written to the output stream at the scaled size, and the
                // recorded image is stretched to fill it.
                metafile = new Metafile(this.m_stream, mainDC, new RectangleF(0, 0, width, height), MetafileFrameUnit.Pixel, m_emfType);
                printGraphics = Graphics.FromImage(metafile);
                printGraphics.DrawImage(image, 0, 0, width, height);
            }
            finally
            {
                if (metafile != null)
                {
                    metafile.Dispose();
                }
                if (mainDC != IntPtr.Zero)
                {
                    mainGraphics.ReleaseHdc(mainDC);
                }
                if (mainGraphics != null)
                {
                    mainGraphics.Dispose();
                }
                if (bmp != null)
                {
                    bmp.Dispose();
                }
                // The header is patched after this metafile is disposed, then the stream is
                // rewound, and the memory stream is closed last.
                CorrectBound(this.m_stream);
                this.m_stream.Seek(0, System.IO.SeekOrigin.Begin);
                if (printGraphics != null)
                {
                    printGraphics.Dispose();
                    printGraphics = null;
                }
                if (mst != null)
                {
                    mst.Close();
                    mst = null;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Rescales the enhanced-metafile header in place. It reads the two 16-byte rectangles at
    /// offsets 8 and 24, and at offset 72 the reference device size in pixels followed by its size
    /// in millimeters. width / (widthmm / 25.4) gives device pixels per inch, and its ratio to the
    /// configured DPI is the scale: 1920 px over 508 mm is 96, so XDpi 192 gives scaleX 0.5. Both
    /// rectangles are multiplied by the scale (right 1000 becomes 500), the device size is divided
    /// by it (1920 becomes 3840), and each result is truncated to int.
    /// </summary>
    private void CorrectBound(Stream enhEMF)
    {
        enhEMF.Seek(8, SeekOrigin.Begin);
        byte[] rect1 = new byte[16];
        enhEMF.Read(rect1, 0, 16);
        int left = BitConverter.ToInt32(rect1, 0);
        int top = BitConverter.ToInt32(rect1, 4);
        int right = BitConverter.ToInt32(rect1, 8);
        int bottom = BitConverter.ToInt32(rect1, 12);

        enhEMF.Seek(24, SeekOrigin.Begin);
        byte[] rect2 = new byte[16];
        enhEMF.Read(rect2, 0, 16);
        int left1 = BitConverter.ToInt32(rect2, 0);
        int top1 = BitConverter.ToInt32(rect2, 4);
        int right1 = BitConverter.ToInt32(rect2, 8);
        int bottom1 = BitConverter.ToInt32(rect2, 12);

        enhEMF.Seek(72, SeekOrigin.Begin);

        byte[] device = new byte[8];
        enhEMF.Read(device, 0, 8);
        int width = BitConverter.ToInt32(device, 0);
        int height = BitConverter.ToInt32(device, 4);

        byte[] sizemm = new byte[8];
        enhEMF.Read(sizemm, 0, 8);
        int widthmm = BitConverter.ToInt32(sizemm, 0);
        int heightmm = BitConverter.ToInt32(sizemm, 4); ;

        float widthpix_per_mm = width / (widthmm / 25.4f);
        float heightpix_per_mm = height / (heightmm / 25.4f);

        float scaleX = widthpix_per_mm / m_setting.XDpi;
        float scaleY = heightpix_per_mm / m_setting.YDpi;

        //Frame bound paking
        enhEMF.Seek(8, SeekOrigin.Begin);
        // Writes continue sequentially from offset 8, so the second rectangle lands at offset 24
        // without another seek.
        enhEMF.Write(BitConverter.GetBytes((int)(left * scaleX)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(top * scaleY)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(right * scaleX)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(bottom * scaleY)), 0, 4);

        //Device bound packing
        enhEMF.Write(BitConverter.GetBytes((int)(left1 * scaleX)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(top1 * scaleY)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(right1 * scaleX)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(bottom1 * scaleY)), 0, 4);

        //Device packing
        enhEMF.Seek(72, SeekOrigin.Begin);
        // Only the pixel size is rewritten; the millimeter size at offset 80 keeps its value.
        enhEMF.Write(BitConverter.GetBytes((int)(width / scaleX)), 0, 4);
        enhEMF.Write(BitConverter.GetBytes((int)(height / scaleY)), 0, 4);
    }

    #endregion

    public override Bitmap GetBitmap()
    {
        // This renderer produces a metafile in the stream, not a bitmap, so asking for a bitmap
        // always throws.
        throw new InvalidOperationException("Calls wrong method!");
    }

    public override void DisposeGraphics()
    {
        if (this.m_graphics != null)
        {
            // Setting the field to null makes repeated calls do nothing.
            this.m_graphics.Dispose();
            this.m_graphics = null;
        }

    }


    public override void Finish()
    {
        this.ReleaseResources();
    }

    static EmfMetafileRenderer()
    {
        // Every metafile created with m_emfType records only EMF records (EmfType.EmfOnly).
        m_emfType = EmfType.EmfOnly;
    }
}
