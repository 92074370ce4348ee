/*
 * Renders a page into an EMF+ dual metafile written to the supplied stream. Render builds a 1x1
 * bitmap at the chosen resolution to get a reference device context. It then opens a metafile of
 * the pixel size on the output stream and hands a Graphics on it to the text measurer and the
 * painter. Cleanup always rewinds the stream and calls Present. Flush disposes the Graphics that
 * Render leaves open.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.Presentation.Collections;

internal class MetafileRenderer : GraphicsCanvas
{
    private int pixelWidth;
    private int pixelHeight;
    private ImageOptions resolution;
    private Stream outputStream;
    private ExportContext painter;
    private Graphics graphics;

    internal MetafileRenderer(int width, int height, ImageOptions options, Stream metaStream, ExportContext provider)
    {
        outputStream = metaStream;
        pixelWidth = width;
        pixelHeight = height;
        // A null options argument falls back to a default ImageOptions, so Render can always read
        // a resolution.
        if (options == null)
        {
            resolution = new ImageOptions();
        }
        else
        {
            resolution = options;
        }
        painter = provider;
    }

    public override void Render()
    {
        System.Drawing.Bitmap bmpBitMap = null;

        System.Drawing.Graphics bmpMap = null;    //Graphics 封装一个 GDI+ 绘图图面    

        IntPtr bmpIntPtrHDC = IntPtr.Zero;

        System.Drawing.Imaging.Metafile drawMetaFile = null;

        if (outputStream == null)
        {
            // Without an output stream nothing is drawn and Present is not called.
            return;
        }
        try
        {
            bmpBitMap = new Bitmap(1, 1);
            // The 1x1 bitmap only supplies the resolution and device context that the metafile is
            // recorded against.
            bmpBitMap.SetResolution((float)resolution.HorizontalResolution, (float)resolution.VerticalResolution);
            bmpMap = System.Drawing.Graphics.FromImage(bmpBitMap);
            bmpIntPtrHDC = bmpMap.GetHdc();          //获取GRAPH绘图后指向内存地址的句柄。    
            drawMetaFile = new System.Drawing.Imaging.Metafile(outputStream, bmpIntPtrHDC, new RectangleF(0f, 0f, (float)pixelWidth, (float)pixelHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);

            graphics = Graphics.FromImage(drawMetaFile);

            SetTextMeasure(new TextMeasurer2(graphics));
            // Color.Empty has zero alpha, so this fill covers the frame without painting anything
            // visible.
            graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, pixelWidth, pixelHeight);

            painter.Paint();
        }
        finally
        {
            // The metafile is disposed first so its data is finished in the stream. Only then are
            // the device context and bitmap released and the stream rewound for Present.
            if (drawMetaFile != null)
            {
                drawMetaFile.Dispose();
            }

            if (bmpIntPtrHDC != IntPtr.Zero)
            {
                bmpMap.ReleaseHdc(bmpIntPtrHDC);    //释放一个设备环境
            }

            if (bmpMap != null)
            {
                bmpMap.Dispose();
            }

            if (bmpBitMap != null)
            {
                bmpBitMap.Dispose();
            }

            outputStream.Seek(0, System.IO.SeekOrigin.Begin);
            Present();
        }
    }

    public override Bitmap ResetClip()
    {
        throw new InvalidOperationException(AnimationEffectCollection.DecryptString("", 15));
    }

    /// <summary>
    /// Flush is what disposes the Graphics created in Render. It sets the field to null so a second
    /// call does nothing.
    /// </summary>
    public override void Flush()
    {
        if (graphics != null)
        {
            graphics.Dispose();
            graphics = null;
        }
    }

    public override void Close()
    {
        ReleaseResources();
    }
}
