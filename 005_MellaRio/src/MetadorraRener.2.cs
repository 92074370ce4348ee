/*
 * Renders the context's drawing into an EMF written to the output stream, sized from the stored
 * width and height, with rotated pictures' sizes adjusted first. With background drawing on, a
 * first pass records into a temporary memory stream. A second pass then reloads that recording as
 * an image and redraws it into the output stream, scaled from the reference bitmap's resolution to
 * the configured DPI. Without background drawing, the first pass writes straight to the output
 * stream. After each pass into the output stream, FixEmfHeader rescales the header's bounds, frame
 * and device size to the configured DPI and rewinds the stream to position zero.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Drawing.Printing;
using MellaRio.Core.Converter.Exporting.EMF;

internal class MetadorraRener : MetadorraRenBase
{
    /// <summary>
    /// Set once in the static constructor, so every instance and every pass records EMF-only unless
    /// a constructor overload without a type is used.
    /// </summary>
    private static EmfType s_recordType;
    private int imageWidth;
    private int imageHeight;
    /// <summary>
    /// Never null after construction, because a null argument is replaced by a default
    /// ConverterSetting, so later reads of IsDrawBackground and the DPI values need no check.
    /// </summary>
    private ConverterSetting setting;
    private Stream m_iStream;
    private ConversionContext _context;
    private bool _alreadyDrawn;

    static MetadorraRener()
    {
        s_recordType = EmfType.EmfOnly;
    }

    internal MetadorraRener(int iWidth, int iHeight, ConverterSetting iSetting, Stream iStream, ConversionContext context)
    {
        m_iStream = iStream;
        imageWidth = iWidth;
        imageHeight = iHeight;
        if (iSetting == null)
            setting = new ConverterSetting();
        else
            setting = iSetting;
        _context = context;
    }

    public override void Convert()
    {
        // With no output stream there is nothing to write, so no GDI+ objects are created.
        if (m_iStream == null)
            return;

        MemoryStream stm = null;
        Bitmap tmpImage = null;
        Graphics tmpGraphics = null;
        IntPtr ipTmpDC = IntPtr.Zero;
        Metafile metafile = null;
        try
        {
            // A 1x1 bitmap supplies a reference device context; its resolution sets the device
            // units the metafile header is recorded in.
            tmpImage = new Bitmap(1, 1);
            tmpGraphics = Graphics.FromImage(tmpImage);
            ipTmpDC = tmpGraphics.GetHdc();
            if (_context is PictureShape && ((PictureShape)_context).GetRotation() != 0)
            {
                int rotation = ((PictureShape)_context).GetRotation();
                // The adjusted size overwrites the stored fields, so every frame rectangle below
                // uses the rotated extents.
                ShapeSizeHelper.AdjustSize(rotation, imageWidth, imageHeight, out imageWidth, out imageHeight);
            }

            if (!_alreadyDrawn && setting.IsDrawBackground)
            {
                stm = new MemoryStream();
                metafile = new Metafile(stm, ipTmpDC, new RectangleF(0, 0, imageWidth, imageHeight),
                                MetafileFrameUnit.Pixel, s_recordType);
            }
            else if (_context is PictureShape
                && (_context as PictureShape).GetFillType() == ShapeFillType.Solid
                && (_context as PictureShape).GetFill().GetColor().A != 255
                && (_context as PictureShape).GetFill().GetColor().A != 0)
            {
                // A partly transparent solid fill (alpha strictly between 0 and 255) uses the
                // constructor's default record type instead of EMF-only.
                metafile = new Metafile(m_iStream, ipTmpDC, new RectangleF(0, 0, imageWidth, imageHeight),
                                MetafileFrameUnit.Pixel);
            }
            else
            {
                metafile = new Metafile(m_iStream, ipTmpDC, new RectangleF(0, 0, imageWidth, imageHeight),
                                MetafileFrameUnit.Pixel, s_recordType);
            }
            m_iDrawGraphics = Graphics.FromImage(metafile);
            SetRenderTarget((RenderTarget)new GraphicsRenderTarget(m_iDrawGraphics));
            // Color.Empty has alpha zero, so this fill leaves the canvas transparent before the
            // context draws.
            m_iDrawGraphics.FillRectangle((new SolidBrush(Color.Empty)), 0, 0, imageWidth, imageHeight);
            _context.Draw();
        }
        finally
        {
            if (metafile != null)
                metafile.Dispose();
            // The device context must be released before its Graphics is disposed.
            if (ipTmpDC != IntPtr.Zero)
                tmpGraphics.ReleaseHdc(ipTmpDC);
            if (tmpGraphics != null)
                tmpGraphics.Dispose();
            if (tmpImage != null)
                tmpImage.Dispose();
            // On the background path the output stream has not been written yet, so only the
            // temporary recording is rewound for reloading.
            if (!_alreadyDrawn && setting.IsDrawBackground)
            {
                stm.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                FixEmfHeader(m_iStream);
                m_iStream.Seek(0, SeekOrigin.Begin);
            }
            ReleaseResources();
        }

        // The second pass runs only when the first pass recorded into the temporary stream.
        if (_alreadyDrawn || !setting.IsDrawBackground || stm == null)
            return;

        Graphics graphic = null;
        try
        {
            Image curImage;
            int iRealW, iRealH;
            tmpImage = new Bitmap(1, 1);
            tmpGraphics = Graphics.FromImage(tmpImage);
            ipTmpDC = tmpGraphics.GetHdc();
            curImage = Image.FromStream(stm);
            // Converts the recorded size to the configured DPI with rounding, e.g. width 200 at
            // 300 DPI over a 96 DPI bitmap gives 200*300/96+0.5 = 625.5, truncated to 625.
            iRealW = (int)(curImage.Width * setting.XDpi / tmpImage.HorizontalResolution + 0.5f);
            iRealH = (int)(curImage.Height * setting.YDpi / tmpImage.VerticalResolution + 0.5f);
            metafile = new Metafile(m_iStream, ipTmpDC,
                                new RectangleF(0, 0, iRealW, iRealH),
                                MetafileFrameUnit.Pixel, s_recordType);
            graphic = Graphics.FromImage(metafile);
            graphic.DrawImage(curImage, 0, 0, iRealW, iRealH);
        }
        finally
        {
            if (metafile != null)
                metafile.Dispose();
            if (ipTmpDC != IntPtr.Zero)
                tmpGraphics.ReleaseHdc(ipTmpDC);
            if (tmpGraphics != null)
                tmpGraphics.Dispose();
            if (tmpImage != null)
                tmpImage.Dispose();
            // Only the final output stream's header is rescaled, after the metafile object has
            // been disposed.
            FixEmfHeader(m_iStream);
            m_iStream.Seek(0, SeekOrigin.Begin);
            if (graphic != null)
            {
                graphic.Dispose();
                graphic = null;
            }
            if (stm != null)
            {
                stm.Close();
                stm = null;
            }
        }
    }

    //修正EMF头信息
    private void FixEmfHeader(Stream iStream)
    {
        //Bounds[16]	RECTL	Inclusive-inclusive bounds in device units
        m_iStream.Seek(8, SeekOrigin.Begin);
        // The bounds are in device units of the reference context and are scaled horizontally by
        // f1 and vertically by f2.
        byte[] bufBounds = new byte[16];
        m_iStream.Read(bufBounds, 0, 16);
        Int32 L = BitConverter.ToInt32(bufBounds, 0);
        Int32 T = BitConverter.ToInt32(bufBounds, 4);
        Int32 R = BitConverter.ToInt32(bufBounds, 8);
        Int32 B = BitConverter.ToInt32(bufBounds, 12);

        //Frame[16]	RECTL	Inclusive-inclusive Picture Frame  of metafile in .01 mm units
        m_iStream.Seek(24, SeekOrigin.Begin);
        byte[] bufFrame = new byte[16];
        m_iStream.Read(bufFrame, 0, 16);
        Int32 L2 = BitConverter.ToInt32(bufFrame, 0);
        Int32 T2 = BitConverter.ToInt32(bufFrame, 4);
        Int32 R2 = BitConverter.ToInt32(bufFrame, 8);
        Int32 B2 = BitConverter.ToInt32(bufFrame, 12);

        //Device[8]	SIZEL	Size of reference device in pels
        //Millimeters[8]	SIZEL	Size of reference device in millimeters
        m_iStream.Seek(72, SeekOrigin.Begin);
        byte[] bufDevice = new byte[8];
        m_iStream.Read(bufDevice, 0, 8);
        Int32 W_device = BitConverter.ToInt32(bufDevice, 0);
        Int32 H_device = BitConverter.ToInt32(bufDevice, 4);

        byte[] bufMillimeters = new byte[8];
        m_iStream.Read(bufMillimeters, 0, 8);
        Int32 W_mm = BitConverter.ToInt32(bufMillimeters, 0);
        Int32 H_mm = BitConverter.ToInt32(bufMillimeters, 4);

        // Reference resolution in pixels per inch, e.g. 1920 pixels over 508 mm is 1920/(508/25.4)
        // = 96.
        float fWidthRate = W_device / (W_mm / 25.4f);
        float fHeightRate = H_device / (H_mm / 25.4f);
        // With 96 reference DPI and 300 configured DPI, f1 is 0.32, so a bound of 999 is written
        // as 319 after truncation toward zero.
        float f1 = fWidthRate / setting.XDpi;
        float f2 = fHeightRate / setting.YDpi;

        // The frame follows the bounds directly, so the eight values are written back without a
        // seek between them.
        m_iStream.Seek(8, SeekOrigin.Begin);
        m_iStream.Write(BitConverter.GetBytes((Int32)(L * f1)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(T * f2)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(R * f1)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(B * f2)), 0, 4);

        m_iStream.Write(BitConverter.GetBytes((Int32)(L2 * f1)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(T2 * f2)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(R2 * f1)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(B2 * f2)), 0, 4);

        m_iStream.Seek(72, SeekOrigin.Begin);
        // The device size is divided rather than multiplied, e.g. 1920/0.32 = 6000, so it matches
        // the rescaled bounds; the millimetre size is left unchanged.
        m_iStream.Write(BitConverter.GetBytes((Int32)(W_device / f1)), 0, 4);
        m_iStream.Write(BitConverter.GetBytes((Int32)(H_device / f2)), 0, 4);
    }

    public override Bitmap GetImage()
    {
        // This renderer only produces stream output, so asking for a bitmap always throws.
        throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Utilities.SR.GetString(MellaRio.Core.Spreadsheet.Utilities.SR.NotSupportedOutputType, typeof(Stream)));
    }

    public override void DisposeGraphics()
    {
        if (m_iDrawGraphics != null)
        {
            m_iDrawGraphics.Dispose();
            m_iDrawGraphics = null;
        }
    }

    public override void Complete()
    {
        // Finishing is delegated to the base class once drawing is done.
        FinishConversion();
    }
}
