/*
 * Renders a cell, given as a format, an entry and a width and height, to an image file, a caller's
 * stream or an in-memory Bitmap, with every route going through one factory call that builds the
 * render context. The file routes derive the image format from the path's extension; the stream
 * and Bitmap routes take it from the settings. A second class builds a zigzag outline that
 * alternates between an outer ellipse and a smaller inner ellipse.
 */
using System;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using System.Drawing.Drawing2D;

internal partial class ImageExporter
{
    public static void ExportToFile(string A_0, CellFormat8 A_1, CellEntry2 A_2, int A_3, int A_4)
    {
        // A null or empty path returns without creating a file. Comparing null with string.Empty
        // gives false rather than throwing, so the check order is harmless.
        if (A_0 == string.Empty || A_0 == null)
        {
            return;
        }
        ImageFormat format = ImageFormat.Bmp;
        // The resolver receives the extension together with Bmp as the starting format. This is
        // the only route that has no settings to take a format from.
        format = ImageFormatResolver.ResolveImageFormat(Path.GetExtension(A_0), format);
        IPartHolder imageOpt = new ExportContext2(A_0, null, A_1, A_2, A_3, A_4);

        // FileMode.Create creates the file or truncates an existing one before rendering. The
        // using block disposes the stream after the context is closed.
        using (FileStream stream = new FileStream(A_0, FileMode.Create))
        {
            // The settings argument is null here, unlike in SaveToFile.
            RenderContext2 image = CreateRenderContext(A_3, A_4, stream, format, null, imageOpt);

            if (image != null)
            {
               image.Close();
            }
        }
    }

    public static Bitmap RenderToBitmap(ConverterSetting A_0, CellFormat8 A_1, CellEntry2 A_2, int A_3, int A_4)
    {
        ImageFormat format = A_0.ImageFormat;
        IPartHolder imageOpt = new ExportContext2(A_0, A_1, A_2, A_3, A_4);
        // No stream is passed, so the result is taken back through ToBitmap. The method returns
        // null when the factory returns no context.
        RenderContext2 image = CreateRenderContext(A_3, A_4, null, format, A_0, imageOpt);
        if (image != null)
        {
            return image.ToBitmap();
        }
        else
        {
            return null;
        }
    }

    public static void SaveToFile(string A_0, ConverterSetting A_1, CellFormat8 A_2, CellEntry2 A_3, int A_4, int A_5)
    {
        if (A_0 == string.Empty || A_0 == null)
        {
            return;
        }
        ImageFormat format = A_1.ImageFormat;
        format = ImageFormatResolver.ResolveImageFormat(Path.GetExtension(A_0), format);
        IPartHolder imageOpt = new ExportContext2(A_0, A_1, A_2, A_3, A_4, A_5);

        using (FileStream stream = new FileStream(A_0, FileMode.Create))
        {
            RenderContext2 image = CreateRenderContext(A_4, A_5, stream, format, A_1, imageOpt);
            if (image != null)
            {
                image.Close();
            }
        }
    }

    /// <summary>
    /// The stream belongs to the caller and is not disposed here.
    /// </summary>
    public static void ExportToStream(Stream A_0, ConverterSetting A_1, CellFormat8 A_2, CellEntry2 A_3, int A_4, int A_5)
    {
        if (A_0 == null)
        {
            return;
        }
        ImageFormat format = A_1.ImageFormat;
        IPartHolder imageOpt = new ExportContext2(A_0, A_1, A_2, A_3, A_4, A_5);
        RenderContext2 image = CreateRenderContext(A_4, A_5, A_0, format, A_1, imageOpt);
        if (image != null)
        {
            image.Close();
        }
    }

    private static RenderContext2 CreateRenderContext(int A_0, int A_1, Stream A_2, ImageFormat A_3, ConverterSetting A_4, IPartHolder A_5)
    {
        // The renderer type is read from the factory's default on every call.
        int index = EmfGraphicsFactory.DefaultRendererType;
        return EmfGraphicsFactory.Create(index, A_0, A_1, A_3, A_4, A_2, A_5);
    }
}

internal class ArcShape2 : ShapePainter2
{
    internal ArcShape2(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3)
        : base(A_0, A_1, A_2, A_3)
    {

    }

    /// <summary>
    /// The inner radius offset is the adjust value divided by 100000, times the smaller side when
    /// the shape is wider than tall and otherwise the larger side; the default is 38542. For a 200
    /// by 100 box, the offset is 38.542, num10 is 11.458 and num13 is 77.084. num12 is then
    /// 154.168, so the inner ellipse keeps the outer aspect ratio.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        float left = A_0.X;
        float top = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float num5 = 0.0f;
        if (ShapeData.Current != null && ShapeData.Current.AdjustValues.Count > 0)
        {
            if (width > height)
            {
                num5 = (float)Math.Min(width, height) * Convert.ToSingle(ShapeData.Current.AdjustValues[0]) / 100000f;
            }
            else
            {
                num5 = (float)Math.Max(width, height) * Convert.ToSingle(ShapeData.Current.AdjustValues[0]) / 100000f;
            }
        }
        else
        {
            if (width > height)
            {
                num5 = (float)Math.Min(width, height) * 38542f / 100000f;
            }
            else
            {
                num5 = (float)Math.Max(width, height) * 38542f / 100000f;
            }
        }
        float num10 = A_0.Height / 2f - num5;
        float num13 = height - 2f * num10;
        float num12 = (num13 * width / height);
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Each of the 24 steps covers 15 degrees. It draws from the outer ellipse to the inner
        // ellipse at the half angle and back out to the outer ellipse. The sine is negated because
        // y grows downward, and every coordinate is truncated to a whole number.
        for (int index = 0; index < 24; ++index)
        {
            points[0] = new PointF((float)(int)(left + width / 2f + (Math.Cos(AngleConversion.DegreesToRadians((double)index * 15.0))) * width / 2.0),
                                   (float)(int)(top + height / 2f + (-Math.Sin(AngleConversion.DegreesToRadians((double)index * 15.0)) * height / 2.0)));
            points[2] = new PointF((float)(int)(left + width / 2f + (Math.Cos(AngleConversion.DegreesToRadians((double)(index + 1) * 15.0))) * width / 2.0),
                                   (float)(int)(top + height / 2f + (-Math.Sin(AngleConversion.DegreesToRadians((double)(index + 1) * 15.0))) * height / 2.0));
            points[1] = new PointF((float)(int)(left + width / 2f + (Math.Cos(AngleConversion.DegreesToRadians(7.5 + (double)index * 15.0))) * num12 / 2.0),
                                   (float)(int)(top + height / 2f + (-Math.Sin(AngleConversion.DegreesToRadians(7.5 + (double)index * 15.0))) * num13 / 2.0));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
