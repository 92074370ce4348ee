/*
 * Turns a hatch brush into PNG bytes of an 8x8 tile and keeps them in a shared table keyed by
 * style and both colors, so equal brushes reuse one array. GetOrCreatePattern builds the key and
 * checks the table under a lock; on a miss it builds the tile with CreatePattern and stores it
 * under the same lock.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

/// <summary>
/// Provides cached bitmap content for <see cref="HatchBrush"/> patterns.
/// </summary>
internal partial class HatchPatternCache
{
    #region Constants

    /// <summary>
    /// Bitmap size.
    /// </summary>
    internal const int PatternSize = 8;

    #endregion

    private static readonly byte[] HatchPatternData;
    private static readonly Hashtable Patterns;
    private static readonly object SyncRoot;
    private HatchPatternCache()
    {
    }
    /// <summary>
    /// Gets content of bitmap.
    /// </summary>
    /// <param name="brush">The hatch brush.</param>
    /// <returns>Content of bitmap</returns>
    internal static byte[] GetOrCreatePattern(HatchBrush brush)
    {
        string key = GetKey(brush);
        lock (SyncRoot)
        {
            byte[] content = (byte[])Patterns[key];
            if (content != null)
                return content;
        }
        // The lookup is repeated here because another thread may have stored this key between the
        // two locks; without it both threads would build the tile and the later one would
        // overwrite the earlier.
        lock (SyncRoot)
        {
            byte[] content1 = (byte[])Patterns[key];
            if (content1 == null)
            {
                content1 = CreatePattern(brush);
                Patterns[key] = content1;
            }
            return content1;
        }
    }
    private static byte[] CreatePattern(HatchBrush brush)
    {
        var b = new byte[8];
        // Each style owns eight consecutive bytes, one per row; style 3 reads bytes 24 to 31.
        Array.Copy(HatchPatternData, (int)brush.HatchStyle * 8, b, 0, 8);
        var bitmap = new PatternBitmap(8, 8);
        try
        {
            for (var i = 0; i < 8; i++)
            {
                for (var j = 0; j < 8; j++)
                {
                    // The shift is applied before the mask, so column j tests bit 7-j of row byte
                    // i, and rows are written bottom-up; a row byte of 128 paints column 0 in the
                    // foreground and the rest in the background.
                    bitmap.SetPixel(j, 7 - i, (b[i] & 128 >> j) > 0 ? brush.ForegroundColor : brush.BackgroundColor);
                }
            }
            var memoryStream = new MemoryStream();
            bitmap.Save(memoryStream, ImageFormat2.Png);
            return StreamHelper.ReadStreamBytes(memoryStream, false);
        }
        finally
        {
            if (bitmap != null)
                ((IDisposable)bitmap).Dispose();
        }
    }
    private static string GetKey(HatchBrush brush)
    {
        // Colors enter the key as full ARGB values, so brushes differing only in alpha get
        // separate entries.
        return string.Format("{0}-{1}-{2}", brush.HatchStyle, NumberFormatter2.ToHexString(brush.BackgroundColor.ToArgb()), NumberFormatter2.ToHexString(brush.ForegroundColor.ToArgb()));
    }
    static HatchPatternCache()
    {
        Patterns = new Hashtable();
        SyncRoot = new object();
    }
}
