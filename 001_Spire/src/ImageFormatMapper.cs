using System;
using System.Drawing;

internal class ImageFormatMapper
{
    /// <summary>
    /// Matches the extension case-insensitively and without a leading dot, so "jfif" gives Jpeg but
    /// ".png" falls through to the fallback. An unmatched extension returns the supplied format,
    /// except that null, Icon, MemoryBmp, Wmf and Exif all become Bmp. The extension must not be
    /// null, because ToUpper is called on it.
    /// </summary>
    public static System.Drawing.Imaging.ImageFormat GetImageFormat(String extension, System.Drawing.Imaging.ImageFormat format)
    {
        switch (extension.ToUpper())
        {
            case "PNG": return System.Drawing.Imaging.ImageFormat.Png;
            case "EMF": return System.Drawing.Imaging.ImageFormat.Emf;
            case "GIF": return System.Drawing.Imaging.ImageFormat.Gif;
            case "JPG": return System.Drawing.Imaging.ImageFormat.Jpeg;
            case "JPEG": return System.Drawing.Imaging.ImageFormat.Jpeg;
            case "JPE": case "JFIF": return System.Drawing.Imaging.ImageFormat.Jpeg;
            case "TIFF": return System.Drawing.Imaging.ImageFormat.Tiff;
            case "bmp": return System.Drawing.Imaging.ImageFormat.Bmp;
            case "BMP": return System.Drawing.Imaging.ImageFormat.Bmp;
            case "DIB": return System.Drawing.Imaging.ImageFormat.Bmp;
        }
        // A null format reaches here only when the extension is unrecognised, and it then defaults
        // to Bmp.
        if (format == null) return System.Drawing.Imaging.ImageFormat.Bmp;
        if (format == System.Drawing.Imaging.ImageFormat.Icon) return System.Drawing.Imaging.ImageFormat.Bmp;
        if (format == System.Drawing.Imaging.ImageFormat.MemoryBmp) return System.Drawing.Imaging.ImageFormat.Bmp;
        if (format == System.Drawing.Imaging.ImageFormat.Wmf) return System.Drawing.Imaging.ImageFormat.Bmp;
        if (format == System.Drawing.Imaging.ImageFormat.Exif) return System.Drawing.Imaging.ImageFormat.Bmp;
        return format;
    }
    /// <summary>
    /// Overwrites every element of the caller's array in place with (0, 0) and returns nothing. A
    /// null array is ignored.
    /// </summary>
    public static void ClearPoints(System.Drawing.PointF[] points)
    {
        if (points == null) { return; }
        for (int i = 0; i < points.Length; i++) { points[i] = new System.Drawing.PointF(0f, 0f); }
    }
    /// <summary>
    /// Builds a new PointF from the same X and Y values.
    /// </summary>
    public static System.Drawing.PointF ClonePoint(System.Drawing.PointF point) { return new System.Drawing.PointF(point.X, point.Y); }
}
