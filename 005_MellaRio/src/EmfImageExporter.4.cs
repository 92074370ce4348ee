/*
 * Records text drawing calls as content elements and later renders them into either an EMF
 * metafile or a raster bitmap written to the output stream. Each text call is aligned within its
 * box, turned into a ContentStream carrying clip, text, font, colour and position, and appended to
 * the element list ido. Image and clip calls record nothing. GetTransform applies a 0.75 scale to
 * idn, and SaveImage wraps idn in a PageDocument sized from idv and idw, then paints it with
 * ShapeRenderer according to the format idx.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime;

internal class EmfImageExporter : ConverterBase
{
    public EmfImageExporter(int width, int height, System.Drawing.Imaging.ImageFormat imageFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, ConversionContext virtualPage)
        : base(width, height, imageFormat, setting, stream, virtualPage) { }
    public override System.Drawing.Bitmap __n5feceb66ffc86f38d952786c()
    {
        return null;
    }
    public override void __n5feceb66ffc86f38d952786c(System.Drawing.Image image, Rectangle destRect,
        int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit)
    {
    }
    public override void __n5feceb66ffc86f38d952786c(System.Drawing.Brush brush, Region region)
    {
        throw new NotSupportedException();
    }
    protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode mode)
    {
    }
    protected override void __n5feceb66ffc86f38d952786c(string text, Font font, 
        Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        if (brush == null)
            throw new ArgumentNullException("");
        if (font == null)
            throw new ArgumentNullException("");

        // Alignment is adjusted only for a format whose line alignment is not Near; otherwise the
        // text is drawn at (x, y) as given, and horizontal alignment is also applied only inside
        // this branch.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF sizeF = ieh(text, font, new SizeF(width, height));
            float boundsWidth = width, boundsHeight = height;
            // An infinite width zeroes both bounds, so Center and Far offsets turn negative and
            // are dropped by the positive checks below.
            if (float.IsPositiveInfinity(width))
                boundsWidth = boundsHeight = 0;

            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
                throw new ArgumentNullException("");

            float offsetX = 0.0f, offsetY = 0.0f;
            // Example: a box height of 100 and a measured text height of 20 give offsetY = (100 -
            // 20) / 2 = 40 for Center and 80 for Far.
            if (format.LineAlignment == StringAlignment.Center)
                offsetY = (boundsHeight - sizeF.Height) / 2;
            else if (format.LineAlignment == StringAlignment.Far)
                offsetY = boundsHeight - sizeF.Height;
            if (format.Alignment == StringAlignment.Center)
                offsetX = (boundsWidth - sizeF.Width) / 2;
            else if (format.Alignment == StringAlignment.Far)
                offsetX = boundsWidth - sizeF.Width;

            // Only positive offsets are applied, so text larger than its box keeps its original x
            // or y instead of moving up or left.
            if (offsetX > 0)
                x = x + offsetX;
            if (offsetY > 0)
                y = y + offsetY;
        }

        this.DrawText(text, font, brush, x, y);
    }
    private float GetFontSize(Font font)
    {
        float value;

        // Point sizes pass through; pixel and display sizes are converted with MathUtil.autc using
        // __n19581e27de7ced00ff1ce50b(); any other unit throws. The result is then multiplied by
        // idj.
        if (font.Unit == GraphicsUnit.Point)
        {
            value = font.Size;
        }
        else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
        {
            value = (float)MathUtil.autc(font.Size, __n19581e27de7ced00ff1ce50b());
        }
        else
        {
            throw new NotSupportedException();
        }
        return value * idj;
    }
    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
    {
    }
    private void DrawText(string text, Font font, Brush brush, float x, float y)
    {
        ContentStream r = new ContentStream();
        // The stream is filled in a fixed order: a clone of idk.kdf() wrapped by ieh, the text,
        // the mapped font, the colour, then the position.
        r.__nd6d824abba4afde81129c71d(ConverterBase.ieh(idk.kdf().Clone()));
        r.__nd6d824abba4afde81129c71d(text);
        FontMapper facade = (FontMapper)RendererRegistry.__n6b86b273ff34fce19d6b804e();
        r.__nd6d824abba4afde81129c71d(facade.__n5feceb66ffc86f38d952786c(font.Name, GetFontSize(font), font.Style));
        // Only a SolidBrush keeps its colour; any other brush kind draws in black.
        if (brush is SolidBrush)
            r.__nd6d824abba4afde81129c71d(ColorOperator.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
        else
            r.__nd6d824abba4afde81129c71d(ColorOperator.__ne7f6c011776e8db7cd330b54(Color.Black));

        // y is shifted by a value read back from the content stream, and both coordinates go
        // through ieh before the point is added.
        r.__nd6d824abba4afde81129c71d(new PointF(this.ieh(x), this.ieh(y + r.__n9f1f9dce319c4700ef28ec8c().__n6f4b6612125fb3a0daecd279())));
        ((ElementList)ido).__n29db0c6782dbd5000559ef4d(r);
    }

    /// <summary>
    /// The factor is ignored and the value is returned unchanged.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value, float factor)
    {
        return value;
    }
    internal override float __n5feceb66ffc86f38d952786c(float value)
    {
        return this.ieh(value, __n19581e27de7ced00ff1ce50b());
    }
    public override Matrix GetTransform()
    {
        // If iea is set its method runs first; then idn either gets a new 0.75 by 0.75 scaling
        // matrix or has 0.75, 0.75 passed to the one it already holds.
        if (iea != null)
        {
            iea.__n6b86b273ff34fce19d6b804e();
        }
        if (idn.__nd6d824abba4afde81129c71d() == null)
            idn.__nd6d824abba4afde81129c71d(new TransformMatrix(0.75f, 0, 0, 0.75f, 0, 0));
        else
            idn.__nd6d824abba4afde81129c71d().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);

        return idn;
    }

    public override void SaveImage()
    {
        // Page width and height are derived from idv and idw through MathUtil.autc, each with its
        // own factor.
        float width = (float)MathUtil.autc(idv, __n19581e27de7ced00ff1ce50b());
        float height = (float)MathUtil.autc(idw, __n4a44dc15364204a80fe80e90());
        PageDocument metafile = new PageDocument(
            new SizeF(width, height), 0);
        metafile.__n29db0c6782dbd5000559ef4d(idn);

        GraphicsUnit unit = GraphicsUnit.Pixel;

        // Only ImageFormat.Emf produces a metafile; every other format is rasterised and saved
        // with idx.
        if (idx.Equals(ImageFormat.Emf))
            SaveMetafile(metafile, unit);
        else
            SaveRaster(metafile, unit);
    }
    private void SaveRaster(PageDocument document,
            GraphicsUnit unit)
    {
        Bitmap bmp = null;
        Graphics graphics = null;
        try
        {
            // The bitmap is idv by idw pixels, and the painted result is written to idz in format
            // idx.
            bmp = new Bitmap(idv, idw);
            graphics = Graphics.FromImage(bmp);
            graphics.PageUnit = unit;

            ShapeRenderer painter = new ShapeRenderer();
            painter.__n9400f1b21cb527d7fa3d3eab(document, graphics);

            bmp.Save(idz, idx);
        }
        finally
        {
            // The Graphics is disposed before the bitmap it draws on.
            if (graphics != null)
                graphics.Dispose();

            if (bmp != null)
                bmp.Dispose();
        }
    }
    private void SaveMetafile(PageDocument document,
        GraphicsUnit unit)
    {
        Bitmap bmp = null;
        Graphics basegraphics = null;
        IntPtr intPtr = IntPtr.Zero;
        Metafile metafile = null;
        Graphics metaGraphics = null;
        try
        {
            // The 1x1 bitmap at resolution ieb only supplies a reference device context for the
            // metafile; nothing is painted onto it here.
            bmp = new Bitmap(1, 1);
            bmp.SetResolution(ieb, ieb);

            basegraphics = Graphics.FromImage(bmp);
            intPtr = basegraphics.GetHdc();

            // The metafile records straight into idz with a frame of idv by idw pixels.
            metafile = new Metafile(idz, intPtr,
                new RectangleF(0, 0, idv, idw),
                MetafileFrameUnit.Pixel, MetadorraRener.audy);

            metaGraphics = Graphics.FromImage(metafile);
            metaGraphics.PageUnit = unit;

            ShapeRenderer painter = new ShapeRenderer();
            painter.__n9400f1b21cb527d7fa3d3eab(document, metaGraphics);
        }
        finally
        {
            // Each resource is null-checked so a failure partway through setup still releases
            // whatever was created.
            if (metafile != null)
                metafile.Dispose();

            if (metaGraphics != null)
                metaGraphics.Dispose();

            // release the dc handle
            if (basegraphics != null)
            {
                // The handle must go back to basegraphics before that Graphics is disposed; the
                // zero check skips it when GetHdc never returned.
                if (intPtr != IntPtr.Zero)
                    basegraphics.ReleaseHdc(intPtr);
                basegraphics.Dispose();
            }

            if (bmp != null)
                bmp.Dispose();
        }
    }
}
