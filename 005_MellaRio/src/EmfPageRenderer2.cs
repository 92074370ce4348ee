/*
 * Renders a page or shape through Draw into the output stream, as an EMF metafile or as a PNG when
 * the shape needs a bitmap. WriteEmf picks the metafile type and the target size and records the
 * drawing. It then rewrites the EMF header so that its bounds and device size match the configured
 * XDpi and YDpi. With transparency enabled, the first recording goes into a memory stream. It is
 * then redrawn into a second metafile in the output stream, scaled from the reference device
 * resolution to the configured DPI. The output stream is rewound to its start once writing ends.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfPageRenderer2 : ConverterBase
{
    #region Feilds
    int width;
    int height;
    ConverterSetting converter;
    Stream metafileStream;
    IPageSink fatherFrame;
    bool skipDpiScaling;
    /// <summary>
    /// Static, so the type chosen by one WriteEmf call is shared by every instance, and it is also
    /// the type the transparency pass uses.
    /// </summary>
    static EmfType emfType = EmfType.EmfOnly;
    #endregion

    #region Constructor
    internal EmfPageRenderer2(int width, int height, ConverterSetting converter,
        Stream metaStream, IPageSink fatherFrame)
    {
        this.metafileStream = metaStream;
        this.width = width;
        this.height = height;
        // A null setting is replaced with a default ConverterSetting, so later reads of
        // SaveFormat, IsTransparency and the DPI values need no null check.
        if (converter == null)
            this.converter = new ConverterSetting();
        else
            this.converter = converter;
        this.fatherFrame = fatherFrame;
    }
    #endregion

    #region Override Methods
    public override void WriteEmf()
    {
        // Nothing is rendered without an output stream.
        if (metafileStream == null)
            return;

        MemoryStream localStream = null;
        Bitmap bmp = null;
        Graphics bmpG = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile metafile = null;
        bool savedAsBitmap = false;

        try
        {
            // The 1x1 bitmap exists only to supply a device context that serves as the metafile's
            // reference device.
            bmp = new Bitmap(1, 1);
            bmpG = Graphics.FromImage(bmp);
            hdc = bmpG.GetHdc();
            ShapeStyle shapeStyle = fatherFrame as ShapeStyle;

            // EmfPlusOnly is chosen only when EmfPlus output is requested and the frame is a
            // TextMetrics or ChartData2; every other case records plain EMF.
            if (converter.SaveFormat != PageMeasure.EmfPlus)
                emfType = EmfType.EmfOnly;
            else if (fatherFrame is TextMetrics || fatherFrame is ChartData2)
                emfType = EmfType.EmfPlusOnly;
            else
                emfType = EmfType.EmfOnly;

            // For a rotated shape other than a line or straight connector, the width and height
            // fields are overwritten with the size GetRotatedSize returns. Every frame rectangle
            // below then uses that size.
            if (shapeStyle != null && shapeStyle.Rotation != 0)
            {
                int rotation = shapeStyle.Rotation;
                if (shapeStyle.ShapeKind != CellFlags.Line && shapeStyle.ShapeKind != CellFlags.StraightConnector)
                    MetafileHelper.GetRotatedSize(rotation, width, height, out width, out height);
            }

            // With transparency, the drawing is recorded into a memory stream first; the second
            // pass below redraws it into the output at the configured DPI.
            if (!skipDpiScaling && converter.IsTransparency)
            {
                localStream = new MemoryStream();
                metafile = new Metafile(localStream, hdc,
                    new RectangleF(0, 0, width, height),
                    MetafileFrameUnit.Pixel, emfType);
            }
            else if (shapeStyle == null)
            {
                metafile = new Metafile(metafileStream, hdc,
                    new RectangleF(0, 0, width, height),
                    MetafileFrameUnit.Pixel, emfType);
            }
            else
            {
                // A rectangle or ellipse counts as translucent when its fill alpha lies strictly
                // between 0 and 255, and it is then recorded as EmfPlusOnly regardless of emfType.
                // A fully opaque or fully transparent fill is not translucent.
                bool translucent = false;
                if (shapeStyle.ShapeKind == CellFlags.Rectangle || shapeStyle.ShapeKind == CellFlags.Ellipse)
                {
                    Color fillColor = shapeStyle.Fill.Color;
                    if (fillColor.A != 255)
                    {
                        Color color = shapeStyle.Fill.Color;
                        translucent = color.A != 0;
                    }
                }

                if (translucent)
                    metafile = new Metafile(metafileStream, hdc,
                        new RectangleF(0, 0, width, height),
                        MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
                else if (MetafileHelper.RequiresBitmap(shapeStyle))
                    bmp = new Bitmap(width, height);
                else
                    metafile = new Metafile(metafileStream, hdc,
                        new RectangleF(0, 0, width, height),
                        MetafileFrameUnit.Pixel, emfType);
            }

            // graph is inherited from the base class, so Draw and Dispose both work on the surface
            // chosen here.
            if (metafile == null)
            {
                graph = Graphics.FromImage(bmp);
                graph.SmoothingMode = SmoothingMode.HighQuality;
                graph.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, width, height));
            }
            else
            {
                graph = Graphics.FromImage(metafile);
            }

            Draw(new GraphicsCanvas(graph));
            graph.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
            // The sink is told to finish only after drawing succeeds; an exception skips this call
            // but still runs the cleanup below.
            fatherFrame.Finish();
        }
        finally
        {
            // A null metafile means the drawing went to a bitmap, which is written to the output
            // as PNG. Disposing a metafile completes its recording, so the header can only be
            // patched after this point.
            if (metafile == null)
            {
                savedAsBitmap = true;
                bmp.Save(metafileStream, ImageFormat.Png);
            }
            else
                metafile.Dispose();
            if (hdc != IntPtr.Zero)
                bmpG.ReleaseHdc(hdc);
            if (bmpG != null)
                bmpG.Dispose();
            if (bmp != null)
                bmp.Dispose();
            // The header patch is skipped for PNG output. In the transparency case it waits for
            // the second pass, because that metafile is the one written to the output stream. The
            // memory stream is rewound so that Image.FromStream reads it from the start.
            if (!skipDpiScaling && converter.IsTransparency)
            {
                localStream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (!savedAsBitmap)
                    this.ChangeMetaFileHeaderMessage(metafileStream);
                metafileStream.Seek(0, SeekOrigin.Begin);
            }
            ReleaseResources();
        }

        // The second pass runs only in the transparency case.
        if (skipDpiScaling || !converter.IsTransparency || localStream == null)
            return;

        Graphics fileGraphics = null;
        try
        {
            bmp = new Bitmap(1, 1);
            bmpG = Graphics.FromImage(bmp);
            hdc = bmpG.GetHdc();

            Image tempIm = Image.FromStream(localStream);

            // Scale from the reference device resolution to the configured DPI, rounding to the
            // nearest pixel: a 150-pixel width at XDpi 120 and 96 dpi gives 150 * 120 / 96 + 0.5 =
            // 188.
            int meta_width = (int)(tempIm.Width * converter.XDpi / bmp.HorizontalResolution + 0.5f);
            int meta_height = (int)(tempIm.Height * converter.YDpi / bmp.VerticalResolution + 0.5f);

            metafile = new Metafile(metafileStream, hdc,
                    new RectangleF(0, 0, meta_width, meta_height),
                    MetafileFrameUnit.Pixel, emfType);

            fileGraphics = Graphics.FromImage(metafile);
            fileGraphics.DrawImage(tempIm, 0, 0, meta_width, meta_height);
        }
        finally
        {
            if (metafile != null)
                metafile.Dispose();
            if (hdc != IntPtr.Zero)
                bmpG.ReleaseHdc(hdc);
            if (bmpG != null)
                bmpG.Dispose();
            if (bmp != null)
                bmp.Dispose();
            // The header is patched only after the metafile is disposed, once its recording is in
            // the stream.
            this.ChangeMetaFileHeaderMessage(metafileStream);
            metafileStream.Seek(0, SeekOrigin.Begin);
            if (fileGraphics != null)
            {
                fileGraphics.Dispose();
                fileGraphics = null;
            }
            if (localStream != null)
            {
                localStream.Close();
                localStream = null;
            }
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Change the source metafile header message, in order to draw EMF correct.
    /// 
    /// Reference from :
    /// http://msdn.microsoft.com/en-us/library/cc231211.aspx.
    /// </summary>
    private void ChangeMetaFileHeaderMessage(Stream PictureStream)
    {
        // The offsets follow the EMF header layout: Bounds at 8 and Frame at 24, each four 32-bit
        // integers, then the reference device size in pixels at 72 and in millimetres at 80. The
        // size at 80 is read by the next Read because the stream position has already moved on to
        // it.
        PictureStream.Seek(8, SeekOrigin.Begin);
        byte[] buffer = new byte[16];
        PictureStream.Read(buffer, 0, 16);

        int Bounds_Left = BitConverter.ToInt32(buffer, 0);
        int Bounds_Top = BitConverter.ToInt32(buffer, 4);
        int Bounds_Right = BitConverter.ToInt32(buffer, 8);
        int Bounds_Bottom = BitConverter.ToInt32(buffer, 12);

        PictureStream.Seek(24, SeekOrigin.Begin);
        byte[] buffer1 = new byte[16];
        PictureStream.Read(buffer1, 0, 16);

        int Frame_Left = BitConverter.ToInt32(buffer1, 0);
        int Frame_Top = BitConverter.ToInt32(buffer1, 4);
        int Frame_Right = BitConverter.ToInt32(buffer1, 8);
        int Frame_Bottom = BitConverter.ToInt32(buffer1, 12);

        PictureStream.Seek(72, SeekOrigin.Begin);
        byte[] buffer2 = new byte[8];
        PictureStream.Read(buffer2, 0, 8);

        //Reference device size in pixels
        int hdcWidth = BitConverter.ToInt32(buffer2, 0);
        int hdcHeight = BitConverter.ToInt32(buffer2, 4);

        byte[] buffer3 = new byte[8];
        PictureStream.Read(buffer3, 0, 8);
        //HorzSize in millimeters
        int HorzSize = BitConverter.ToInt32(buffer3, 0);
        //VertSize in millimeters
        int VerSize = BitConverter.ToInt32(buffer3, 4);

        // The ratio of the reference device's pixels per inch to the target DPI scales every
        // value. A 1920-pixel, 508-millimetre width gives 96 pixels per inch, so at XDpi 192
        // HorzRes is 0.5. A Bounds right edge of 1000 then becomes 500 and the device width
        // becomes 3840.
        float pixelX = hdcWidth / (HorzSize / 25.4f); //pixels per inch
        float pixelY = hdcHeight / (VerSize / 25.4f);

        float HorzRes = pixelX / converter.XDpi;
        float VerRes = pixelY / converter.YDpi;

        // The eight writes run consecutively from offset 8, so they rewrite Bounds and then Frame
        // in place.
        PictureStream.Seek(8, SeekOrigin.Begin);
        PictureStream.Write(BitConverter.GetBytes((int)(Bounds_Left * HorzRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(Bounds_Top * VerRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(Bounds_Right * HorzRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(Bounds_Bottom * VerRes)), 0, 4);

        PictureStream.Write(BitConverter.GetBytes((int)(Frame_Left * HorzRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(Frame_Top * VerRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(Frame_Right * HorzRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(Frame_Bottom * VerRes)), 0, 4);

        //change devices resolution .
        PictureStream.Seek(72, SeekOrigin.Begin);
        // The device size is divided by the ratio rather than multiplied, so it moves opposite to
        // Bounds and Frame.
        PictureStream.Write(BitConverter.GetBytes((int)(hdcWidth / HorzRes)), 0, 4);
        PictureStream.Write(BitConverter.GetBytes((int)(hdcHeight / VerRes)), 0, 4);
    }
    #endregion

    public override System.Drawing.Bitmap GetBitmap()
    {
        // This renderer writes only to a stream and offers no bitmap.
        throw new InvalidOperationException();
    }

    public override void Dispose()
    {
        // graph is set to null after disposal, so a second call to Dispose does nothing.
        if (graph != null)
        {
            graph.Dispose();
            graph = null;
        }
    }

    public override void Finish()
    {
        CloseOutput();
    }
}
