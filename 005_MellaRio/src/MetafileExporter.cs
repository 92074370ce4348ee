/*
 * Draws an export context into an EMF metafile written to the output stream, or into a PNG when
 * GDI cannot create metafiles or the shape is drawn as a bitmap. Run calls Export, which probes
 * metafile support with CanCreateMetafile, picks a drawing surface, lets the context draw itself,
 * then rewrites the EMF header with CorrectMetaHeader so its sizes match the configured DPI. When
 * ScaleByDpi is set and writeDirectly is not, a first pass records into a memory stream and a
 * second pass redraws that image, scaled from screen to configured DPI, into the output.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting.EMF;
using EmfType = System.Drawing.Imaging.EmfType;
using Image = System.Drawing.Image;

/// <summary>
/// Renders an export context into an EMF stream.
/// </summary>
class MetafileExporter : RendererBase
{

    #region Private Fields

    /// <summary>
    /// Metafile type used for the output image.
    /// </summary>
    private static EmfType emftype = EmfType.EmfOnly;
    /// <summary>
    /// Destination for the finished EMF or PNG bytes; Export does nothing while it is null and
    /// leaves it positioned at 0 when done.
    /// </summary>
    private Stream emfStream;
    /// <summary>
    /// Pixel size of the drawing surface; Export overwrites both with the rotated size for rotated
    /// shapes, so the change stays on the instance.
    /// </summary>
    private int emfWidth;
    private int emfHeight;
    private ConverterSetting setting;
    private IExportContext m_sheet;
    /// <summary>
    /// When true, Export records straight into emfStream and skips the DPI rescaling pass even if
    /// ScaleByDpi is set.
    /// </summary>
    private bool writeDirectly;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MetafileExporter"/> class.
    /// </summary>
    internal MetafileExporter(int width, int height, ConverterSetting setting, Stream output, IExportContext sheet)
    {
        emfStream = output;
        emfWidth = width;
        emfHeight = height;
        // A null setting is replaced by a default ConverterSetting so later reads of SaveFormat,
        // ScaleByDpi and the DPI values need no null checks.
        if (setting == null)
        {
            this.setting = new ConverterSetting();
        }
        else
        {
            this.setting = setting;
        }
        this.m_sheet = sheet;
    }

    #endregion

    #region Public Methods
    public override void Run()
    {
        Export(false);
    }


    /// <summary>
    /// Returns true if GDI can create metafiles.
    /// </summary>
    internal bool CanCreateMetafile()
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr hdc = IntPtr.Zero;
        MemoryStream testMs = null;
        Metafile testMetafile = null;
        bool result = true;

        // Builds a throwaway 1x1 metafile on a memory stream with a 1x1 bitmap's device context as
        // reference; any exception turns the result false. It uses whatever value the shared
        // emftype holds at the time of the call.
        try
        {
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();

            testMs = new MemoryStream();
            testMetafile = new Metafile(testMs, hdc, new RectangleF(0, 0, 1, 1),
                    MetafileFrameUnit.Pixel, emftype);
        }
        catch (Exception)
        {
            result = false;
        }
        finally
        {
            if (testMetafile != null)
                testMetafile.Dispose();
            // The HDC is released before the Graphics that handed it out is disposed.
            if (hdc != IntPtr.Zero)
                graphics.ReleaseHdc(hdc);
            if (graphics != null)
                graphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();
            if (testMs != null)
                testMs.Dispose();
        }
        return result;
    }


    /// <summary>
    /// Draws the export context into the output stream.
    /// The EMF image must be closed here,
    /// because it is not closed by GDI+.
    /// </summary>
    public void Export(bool applyStyles)
    {
        if (emfStream == null) return;

        MemoryStream ms = null;
        Bitmap mf = null;
        Graphics g = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile resize = null;
        bool savedAsPng = false;
        ShapeStyle shape = null;
        Graphics PGraph = null;

        try
        {
            mf = new Bitmap(1, 1);
            g = Graphics.FromImage(mf);
            // Without metafile support no HDC is taken and hdc stays zero, which keeps the finally
            // block from calling ReleaseHdc.
            bool canCreateMetafile = CanCreateMetafile();
            if (canCreateMetafile)
                hdc = g.GetHdc();

            shape = m_sheet as ShapeStyle;
            // emftype is static, so this choice also applies to later probes and other instances
            // until the next Export resets it; PDF output of charts gets EMF+ records, everything
            // else plain EMF.
            if (setting.SaveFormat == TokenKind2.Pdf && (m_sheet is ChartArea || m_sheet is ChartModel))
                emftype = EmfType.EmfPlusOnly;
            else
                emftype = EmfType.EmfOnly;

            if (shape != null && shape.Rotation != 0)
            {
                int rotation = shape.Rotation;
                // Lines and straight connectors keep their size; other rotated shapes get a size
                // from RotateSize, written back into emfWidth and emfHeight.
                if (shape.ShapeType != BorderCode.Line && shape.ShapeType != BorderCode.StraightConnector)
                    RecordHelper.RotateSize(rotation, emfWidth, emfHeight, out emfWidth, out emfHeight);
            }

            // Picks the drawing surface, first match wins: a full-size bitmap when metafiles fail,
            // a metafile in a temporary memory stream for the DPI pass, a metafile straight into
            // emfStream for non-shapes, an EMF+ metafile for rectangles and ellipses whose fill
            // alpha is 1 to 254, a bitmap for shapes IsBitmapShape accepts, otherwise a plain
            // metafile.
            if (!canCreateMetafile)
            {
                mf = new Bitmap(emfWidth, emfHeight);
            }
            else if (!writeDirectly && setting.ScaleByDpi)
            {
                ms = new MemoryStream();
                resize = new Metafile(ms, hdc, new RectangleF(0, 0, emfWidth, emfHeight),
                    MetafileFrameUnit.Pixel, emftype);
            }
            else if (shape == null)
            {
                resize = new Metafile(emfStream, hdc, new RectangleF(0, 0, emfWidth, emfHeight),
                    MetafileFrameUnit.Pixel, emftype);
            }
            else if ((shape.ShapeType == BorderCode.Rectangle || shape.ShapeType == BorderCode.Ellipse)
                && shape.Fill.Color.A != 255 && shape.Fill.Color.A != 0)
            {
                resize = new Metafile(emfStream, hdc, new RectangleF(0, 0, emfWidth, emfHeight),
                    MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
            }
            else if (RecordHelper.IsBitmapShape(shape))
            {
                mf = new Bitmap(emfWidth, emfHeight);
            }
            else
            {
                resize = new Metafile(emfStream, hdc, new RectangleF(0, 0, emfWidth, emfHeight),
                    MetafileFrameUnit.Pixel, emftype);
            }

            // A null resize means a bitmap surface, which is smoothed and cleared to transparent;
            // the finally block later saves it as PNG.
            if (resize == null)
            {
                m_graphics = Graphics.FromImage(mf);
                m_graphics.SmoothingMode = SmoothingMode.HighQuality;
                m_graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, emfWidth, emfHeight));
            }
            else
            {
                m_graphics = Graphics.FromImage(resize);
            }

            SetRenderTarget(new GraphicsRenderTarget(m_graphics));
            m_graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, emfWidth, emfHeight);
            m_sheet.Draw();
            // Cell styles, when requested, are written after the content so they draw on top of
            // it.
            if (applyStyles)
                CellStyleWriter.Write(m_graphics);
        }
        finally
        {
            // Disposing the metafile flushes its records to the stream, so it happens before the
            // header is corrected or the stream is rewound.
            if (resize != null)
            {
                resize.Dispose();
            }
            else
            {
                savedAsPng = true;
                mf.Save(emfStream, ImageFormat.Png);
            }
            if (hdc != IntPtr.Zero)
                g.ReleaseHdc(hdc);
            if (g != null)
                g.Dispose();
            if (mf != null)
                mf.Dispose();
            // In the DPI pass only the memory stream is rewound so Image.FromStream reads it from
            // the start; a PNG gets no header fix, since CorrectMetaHeader expects an EMF header.
            if (!writeDirectly && setting.ScaleByDpi)
            {
                ms.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsPng)
                    CorrectMetaHeader(emfStream);
                emfStream.Seek(0, SeekOrigin.Begin);
            }
            EndRender();
        }

        // The second pass runs only when the first one recorded into the memory stream.
        if (writeDirectly || !setting.ScaleByDpi || ms == null)
            return;

        PGraph = null;
        try
        {
            // A fresh 1x1 bitmap supplies both the reference HDC and the screen resolution used
            // for scaling.
            mf = new Bitmap(1, 1);
            g = Graphics.FromImage(mf);
            hdc = g.GetHdc();
            //converts the stream into an image.
            Image image = Image.FromStream(ms);

            //calculates new height and width for the image to be drawn.
            int pdfw = (int)(image.Width * setting.XDpi / mf.HorizontalResolution + 0.5f);
            // Target size is the recorded size scaled from screen to configured DPI, rounded to
            // nearest: 200 pixels wide at 96 dpi with XDpi 144 gives 200*144/96+0.5 = 300.5, so
            // 300.
            int pdfh = (int)(image.Height * setting.YDpi / mf.VerticalResolution + 0.5f);

            resize = new Metafile(emfStream, hdc, new RectangleF(0, 0, pdfw, pdfh),
                MetafileFrameUnit.Pixel, emftype);
            PGraph = Graphics.FromImage(resize);
            // The recorded image is drawn stretched over the whole new metafile, which becomes the
            // output.
            PGraph.DrawImage(image, 0, 0, pdfw, pdfh);
        }
        finally
        {
            if (resize != null)
                resize.Dispose();
            if (hdc != IntPtr.Zero)
                g.ReleaseHdc(hdc);
            if (g != null)
                g.Dispose();
            if (mf != null)
                mf.Dispose();
            // The header fix follows the metafile's disposal, since only then is its header
            // complete in the stream.
            CorrectMetaHeader(emfStream);
            emfStream.Seek(0, SeekOrigin.Begin);
            if (PGraph != null)
            {
                PGraph.Dispose();
                PGraph = null;
            }
            if (ms != null)
            {
                ms.Close();
                ms = null;
            }
        }
    }

    /// <summary>
    /// Needs a readable, writable, seekable stream that starts with an EMF header; reads bounds at
    /// offset 8 and frame at 24, each four 32-bit integers, then the reference device size in
    /// pixels at 72 and in millimetres at 80.
    /// </summary>
    private void CorrectMetaHeader(Stream stream)
    {
        stream.Seek(8, SeekOrigin.Begin);

        byte[] bounds = new byte[16];
        stream.Read(bounds, 0, 16);

        int boundsLeft = BitConverter.ToInt32(bounds, 0);
        int boundsTop = BitConverter.ToInt32(bounds, 4);
        int boundsRight = BitConverter.ToInt32(bounds, 8);
        int boundsBottom = BitConverter.ToInt32(bounds, 12);

        stream.Seek(24, SeekOrigin.Begin);

        byte[] frame = new byte[16];
        stream.Read(frame, 0, 16);

        int frameLeft = BitConverter.ToInt32(frame, 0);
        int frameTop = BitConverter.ToInt32(frame, 4);
        int frameRight = BitConverter.ToInt32(frame, 8);
        int frameBottom = BitConverter.ToInt32(frame, 12);

        stream.Seek(72, SeekOrigin.Begin);
        byte[] szl = new byte[8];
        stream.Read(szl, 0, 8);
        int widthDev = BitConverter.ToInt32(szl, 0);
        int heightDev = BitConverter.ToInt32(szl, 4);

        byte[] szm = new byte[8];
        stream.Read(szm, 0, 8);

        int widthMeter = BitConverter.ToInt32(szm, 0);
        int heightMeter = BitConverter.ToInt32(szm, 4);

        // Pixels per inch of the reference device: 1920 pixels over 508 mm is 1920 / 20 = 96.
        float dpmX = (float)widthDev / (widthMeter / 25.4f);
        float dpmY = (float)heightDev / (heightMeter / 25.4f);

        // Ratio of reference DPI to configured DPI; with 96 and XDpi 192 it is 0.5.
        float xcor = dpmX / (float)setting.XDpi;
        float ycor = dpmY / (float)setting.YDpi;

        // Bounds and frame are scaled by that ratio and written back in place, truncated toward
        // zero; with 0.5 a right bound of 400 becomes 200.
        stream.Seek(8, SeekOrigin.Begin);

        stream.Write(BitConverter.GetBytes((int)(boundsLeft * xcor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(boundsTop * ycor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(boundsRight * xcor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(boundsBottom * ycor)), 0, 4);

        stream.Write(BitConverter.GetBytes((int)(frameLeft * xcor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(frameTop * ycor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(frameRight * xcor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(frameBottom * ycor)), 0, 4);

        // The device size is divided by the ratio instead, so 1920 becomes 3840 and the header
        // describes a device at the configured DPI; the millimetre size is left as read.
        stream.Seek(72, SeekOrigin.Begin);
        stream.Write(BitConverter.GetBytes((int)(widthDev / xcor)), 0, 4);
        stream.Write(BitConverter.GetBytes((int)(heightDev / ycor)), 0, 4);
    }

    public override Bitmap CreateBitmap()
    {
        // This renderer supplies no bitmap; any call throws.
        throw new InvalidOperationException("Not used for EMF");
    }
    public override void DisposeGraphics()
    {
        // Nulling the field after disposal makes repeated calls harmless.
        if (m_graphics != null)
        {
            m_graphics.Dispose();
            m_graphics = null;
        }
    }
    public override void Complete()
    {
        // Completion is handed to the base renderer's FinishExport.
        FinishExport();
    }
    #endregion
}
