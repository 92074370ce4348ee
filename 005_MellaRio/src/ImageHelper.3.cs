internal partial class ImageHelper {
    /// <summary>
    /// Picks an ImageFormat by comparing the lowercased extension against strings from
    /// FilePassRecord.b. The groups are tested in the order Png, Emf, Gif, Jpeg, Tiff, Bmp, and the
    /// first match wins. extension must not be null, since ToLower is called on it.
    /// </summary>
    public static System.Drawing.Imaging.ImageFormat GetFormatFromExtension(string extension, System.Drawing.Imaging.ImageFormat defaultFormat) {
        extension = extension.ToLower();
        if (extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))
            return System.Drawing.Imaging.ImageFormat.Png;
        if (extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))
            return System.Drawing.Imaging.ImageFormat.Emf;
        if (extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))
            return System.Drawing.Imaging.ImageFormat.Gif;
        if (extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)
            || extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)
            || extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)
            || extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        if (extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)
            || extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))
            return System.Drawing.Imaging.ImageFormat.Tiff;
        if (extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)
            || extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12)
            || extension == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 12))
            return System.Drawing.Imaging.ImageFormat.Bmp;
        // When nothing matches, a missing default or one of Icon, MemoryBmp, Wmf or Exif falls
        // back to Bmp. Any other default is returned unchanged.
        if (defaultFormat == null
            || defaultFormat == System.Drawing.Imaging.ImageFormat.Icon
            || defaultFormat == System.Drawing.Imaging.ImageFormat.MemoryBmp
            || defaultFormat == System.Drawing.Imaging.ImageFormat.Wmf
            || defaultFormat == System.Drawing.Imaging.ImageFormat.Exif)
            return System.Drawing.Imaging.ImageFormat.Bmp;
        return defaultFormat;
    }

    public static void ZeroPoints(System.Drawing.PointF[] points) {
        if (points != null) {
            for (int i = 0; i < points.Length; ++i) {
                // The ref local writes straight into the array element, so the caller's points
                // become (0, 0). A null array is left alone.
                ref System.Drawing.PointF pt = ref points[i];
                pt = new System.Drawing.PointF(0, 0);
            }
        }
    }

    /// <summary>
    /// PointF is a value type, so this returns an equal, independent copy, the same as returning
    /// point itself.
    /// </summary>
    public static System.Drawing.PointF ClonePoint(System.Drawing.PointF point) {
        return new System.Drawing.PointF(point.X, point.Y);
    }
}
