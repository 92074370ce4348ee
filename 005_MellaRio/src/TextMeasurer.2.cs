/*
 * Measures text and single glyphs for one font, either in the font's own units or scaled to a
 * requested point size. The size-based methods turn a point size into a pixel size at 96 dpi.
 * GetGlyphMetrics then builds fixed-point scale factors, prefers a device width stored for that
 * pixel size, and otherwise scales the design advance and adds a signed correction byte from a
 * width table in FontManager.Archive. Two process-wide hashtables cache those archive reads by
 * font name, size and style. ReadGlyphBounds and ReadSimpleGlyph parse glyph outlines from the
 * font file on disk and append contour points to cachedOutlines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class TextMeasurer
{
    private FontProvider provider;
    private string fontFamily;
    private string fontName;
    private string displayName;
    private string caption;
    private string fontFilePath;
    private GlyphTable glyphs;
    private FontStyle style;
    private int pointSize;
    private int ascent;
    private int descent;
    private int baseline;
    private int padding;
    private int maxHeight;
    private int leftSideBearing;
    private int advanceWidth;
    private int kerning;
    private int lineGap;
    private int xHeight;
    private int outlineWeight;
    private int hintLevel;
    private int hintMode;
    private int hintFlags;
    private float scale;
    private int unitsPerEm;
    private ushort glyphIndex;
    private FontTable regularTable;
    private FontTable boldTable;
    private GlyphOutline outline;
    private bool isLoaded;
    private RenderContext2 renderer;
    private bool isReady;
    private SortedIndexRecord hinting;
    private bool isCached;
    private bool isDirty;
    private int[] glyphOffsets;
    /// <summary>
    /// Shared by every instance: maps fontName+size+style to an int read from the archive, or -1
    /// when the archive entry was missing, so a failed lookup is not repeated.
    /// </summary>
    private static Hashtable glyphWidthCache;
    /// <summary>
    /// Shared by every instance: maps the suffixed archive entry name to its whole contents, or to
    /// an empty array when the entry was missing.
    /// </summary>
    private static Hashtable widthTableCache;

    /// <summary>
    /// Filled by ReadSimpleGlyph with one Point[] per contour; each parse appends to it and does
    /// not clear earlier arrays.
    /// </summary>
    internal ArrayList cachedOutlines = new ArrayList();

    public TextMeasurer()
    {
    }

    static TextMeasurer()
    {
        // The wrappers make single reads and writes thread-safe, while the lock statements in the
        // loaders keep each check-read-store sequence atomic.
        glyphWidthCache = Hashtable.Synchronized(new Hashtable());
        widthTableCache = Hashtable.Synchronized(new Hashtable());
    }

    public string FontFamily
    {
        get { return fontFamily; }
        set { fontFamily = value; }
    }

    public string FontName
    {
        get { return fontName; }
        set { fontName = value; }
    }

    public string DisplayName
    {
        get { return displayName; }
        set { displayName = value; }
    }

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    public string FontFilePath
    {
        get { return fontFilePath; }
        set { fontFilePath = value; }
    }

    public GlyphTable Glyphs
    {
        get { return glyphs; }
        set { glyphs = value; }
    }

    public FontStyle Style
    {
        get { return style; }
        set { style = value; }
    }

    public int PointSize
    {
        get { return pointSize; }
        set { pointSize = value; }
    }

    /// <summary>
    /// Aliases pointSize, so setting DesignSize or PointSize changes both.
    /// </summary>
    public int DesignSize
    {
        get { return pointSize; }
        set { pointSize = value; }
    }

    public int Ascent
    {
        get { return ascent; }
        set { ascent = value; }
    }

    public int Descent
    {
        get { return descent; }
        set { descent = value; }
    }

    /// <summary>
    /// Only ascent plus descent; lineGap is not included.
    /// </summary>
    public int LineHeight
    {
        get { return ascent + descent; }
    }

    public int Baseline
    {
        get { return baseline; }
        set { baseline = value; }
    }

    public int Padding
    {
        get { return padding; }
        set { padding = value; }
    }

    public int LeftSideBearing
    {
        get { return leftSideBearing; }
        set { leftSideBearing = value; }
    }

    public int AdvanceWidth
    {
        get { return advanceWidth; }
        set { advanceWidth = value; }
    }

    public int Kerning
    {
        get { return kerning; }
        set { kerning = value; }
    }

    public int LineGap
    {
        get { return lineGap; }
        set { lineGap = value; }
    }

    public int MaxHeight
    {
        get { return maxHeight; }
        set { maxHeight = value; }
    }

    public int XHeight
    {
        get { return xHeight; }
        set { xHeight = value; }
    }

    internal SortedIndexRecord Hinting
    {
        get { return hinting; }
        set { hinting = value; }
    }

    public int OutlineWeight
    {
        get { return outlineWeight; }
        set { outlineWeight = value; }
    }

    public int HintLevel
    {
        get { return hintLevel; }
        set { hintLevel = value; }
    }

    public int HintMode
    {
        get { return hintMode; }
        set { hintMode = value; }
    }

    public int HintFlags
    {
        get { return hintFlags; }
        set { hintFlags = value; }
    }

    public float Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public FontProvider Provider
    {
        get { return provider; }
        set { provider = value; }
    }

    public int UnitsPerEm
    {
        get { return unitsPerEm; }
        set { unitsPerEm = value; }
    }

    public ushort GlyphIndex
    {
        get { return glyphIndex; }
        set { glyphIndex = value; }
    }

    internal RenderContext2 Renderer
    {
        get { return renderer; }
        set { renderer = value; }
    }

    internal GlyphOutline Outline
    {
        get { return outline; }
        set { outline = value; }
    }

    internal bool IsLoaded
    {
        get { return isLoaded; }
        set { isLoaded = value; }
    }

    internal FontTable RegularTable
    {
        get { return regularTable; }
        set { regularTable = value; }
    }

    internal FontTable BoldTable
    {
        get { return boldTable; }
        set { boldTable = value; }
    }

    internal bool IsReady
    {
        get { return isReady; }
        set { isReady = value; }
    }

    internal bool IsCached
    {
        get { return isCached; }
        set { isCached = value; }
    }

    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public float ToPixels(float size)
    {
        // Scales Baseline from PointSize units to the given size; for example, Baseline 1600,
        // PointSize 2048 and size 16 give 1600 / (2048 / 16) = 12.5.
        return ScaleLength((float)Baseline, size);
    }

    public float ScaleDescent(float size)
    {
        return ScaleLength((float)Descent, size);
    }

    public int GlyphAdvance(char ch)
    {
        // Returns the glyph's index rather than a width; GetGlyphMetrics and ReadGlyphBounds use
        // it to pick per-glyph device widths and offsets.
        return glyphs.GetGlyph(ch).GetIndex();
    }

    public int MeasureTextWidth(string text)
    {
        // Sums unscaled advance widths in the font's units; an empty string gives 0.
        int width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            Glyph glyph = glyphs.GetGlyph(text[i]);
            width += glyph.GetAdvanceWidth();
        }
        return width;
    }

    public float GetGlyphWidth(char ch, float size)
    {
        Glyph glyph = glyphs.GetGlyph(ch);
        // Scales the design advance to the size and multiplies by about 96/72; an advance of 1024
        // at size 12 with PointSize 2048 gives 6 * 1.3334 ≈ 8.0.
        return glyph.GetAdvanceWidth() * size / PointSize * 1.3334f;
    }

    public float MeasureGlyph(char ch, float size)
    {
        int dpi = 96;
        // Converts points to pixels as size in twips (size * 20) times dpi over 1440, with +720
        // rounding to nearest: size 11 gives (21120 + 720) / 1440 = 15.17, truncated to 15.
        int pixelSize = (int)((size * 20f * dpi + 720f) / 1440f);
        return GetGlyphMetrics(pixelSize, ch, (int)size).Advance;
    }

    public float MeasureString(string text, float size)
    {
        int dpi = 96;
        int pixelSize = (int)((size * 20f * dpi + 720f) / 1440f);
        int total = 0;
        foreach (char ch in text)
        {
            GlyphMetrics metrics = GetGlyphMetrics(pixelSize, ch, (int)size);
            total += metrics.Advance;
        }
        // Sums whole-pixel advances and divides by 1.3333 to get back to points, so 16 pixels
        // become about 12.
        return total / 1.3333f;
    }

    public int MeasureStringPixels(string text, float size)
    {
        int dpi = 96;
        int pixelSize = (int)((size * 20f * dpi + 720f) / 1440f);
        int total = 0;
        foreach (char ch in text)
        {
            GlyphMetrics metrics = GetGlyphMetrics(pixelSize, ch, (int)size);
            total += metrics.Advance;
        }
        return total;
    }

    public float ScaleTextWidth(string text, float size)
    {
        return ScaleLength((float)MeasureTextWidth(text), size);
    }

    public float ScaleLength(float length, float size)
    {
        // Computes length * size / PointSize as a float; if PointSize is 0 the ratio is 0 and the
        // float division yields infinity or NaN instead of throwing.
        float ratio = PointSize / size;
        return length / ratio;
    }

    internal void Attach(IRenderSink sink)
    {
    }

    /// <summary>
    /// Expects pixelSize from the 96 dpi conversion and size as the integer point size, which
    /// selects a row of the width table.
    /// </summary>
    internal GlyphMetrics GetGlyphMetrics(int pixelSize, char ch, int size)
    {
        GlyphMetrics metrics = default(GlyphMetrics);
        int xPixels = pixelSize;
        int yPixels = pixelSize;
        // Clamps to 65535 so the rounded-back pixel size below fits the ushort PixelWidth and
        // PixelHeight.
        if (xPixels >= 65535)
        {
            xPixels = 65535;
        }
        if (yPixels >= 65535)
        {
            yPixels = 65535;
        }

        // Switches to a fixed-point scale of 64 units per pixel, which the +32 >> 6 and +63 >> 6
        // steps below undo.
        xPixels <<= 6;
        yPixels <<= 6;
        int unitsX = PointSize;
        int unitsY = unitsX;
        // Both axes use PointSize as the unit count, so ScaleX and ScaleY are always equal here.
        metrics.ScaleX = FixedMath.Divide(xPixels, unitsX);
        metrics.ScaleY = FixedMath.Divide(yPixels, unitsY);
        // Addition binds tighter than the shift, so this is (x + 32) >> 6, rounding to the nearest
        // pixel: pixelSize 16 becomes 1024, then 1056 >> 6 = 16.
        metrics.PixelWidth = (ushort)(xPixels + 32 >> 6);
        metrics.PixelHeight = (ushort)(yPixels + 32 >> 6);
        // Ascender is rounded up and Descender down from the negated descent, so Descender is zero
        // or negative until it is made positive further down.
        metrics.Ascender = FixedMath.Ceiling(FixedMath.Multiply(Ascent, metrics.ScaleY));
        metrics.Descender = FixedMath.Floor(FixedMath.Multiply(-Descent, metrics.ScaleY));
        metrics.Height = FixedMath.Round(FixedMath.Multiply(LineHeight, metrics.ScaleY));
        metrics.MaxAdvance = FixedMath.Round(FixedMath.Multiply(UnitsPerEm, metrics.ScaleX));

        // Device widths are indexed by glyph index, not by character code.
        int index = GlyphAdvance(ch);
        int deviceWidth = LookupDeviceWidth(index, pixelSize, Outline);
        // Only a positive device width is used; both -1 (no record) and 0 fall through to the
        // scaled design advance.
        if (deviceWidth > 0)
        {
            // Moves the pixel width into the 64-per-pixel scale; (width + 63) >> 6 then takes the
            // ceiling, so 9 pixels give 576 and (576 + 63) >> 6 = 9.
            int width = deviceWidth << 6;
            width = FixedMath.Round(width);
            metrics.Advance = width + 63 >> 6;
        }
        else
        {
            // Fallback: scales the design advance with ScaleX and rounds up to whole pixels the
            // same way.
            Glyph glyph = Glyphs.GetGlyph(ch);
            int width = glyph.GetAdvanceWidth();
            width = FixedMath.Multiply(width, metrics.ScaleX);
            width = FixedMath.Round(width);
            metrics.Advance = width + 63 >> 6;

            // LoadWidthTable returns null outside sizes 2 to 33 and an empty array when the entry
            // is missing; both skip the adjustment.
            byte[] table = LoadWidthTable(FontFamily, size, Style);
            if (table != null && table.Length > 0 && ch <= 127 && ch >= ' ')
            {
                // Rows of 96 bytes, one per size from 2, cover characters 32 to 127; size 10 and
                // 'A' (65) read index 8 * 96 + 33 = 801.
                int adjustment = table[(size - 2) * 96 + ch - 32];
                // Treats the byte as signed, so 200 becomes -56; exactly 128 stays +128 because
                // the test is strictly greater.
                if (adjustment > 128)
                {
                    adjustment -= 256;
                }
                metrics.Advance = metrics.Advance + adjustment;
            }
        }

        // Converts ascender and descender to whole pixels with rounding; Height is then rebuilt
        // from them plus one pixel, replacing the scaled line height.
        metrics.Ascender = metrics.Ascender + 32 >> 6;
        metrics.Descender = Math.Abs(metrics.Descender) + 32 >> 6;
        metrics.Height = metrics.Ascender + metrics.Descender + 1;
        return metrics;
    }

    internal static Size MeasureTextSize(string fontName, int size, string text, FontStyle style)
    {
        int dpi = 96;
        // Same 96 dpi conversion in integer arithmetic; size 12 gives (23040 + 720) / 1440 = 16.
        int pixelSize = (size * 20 * dpi + 720) / 1440;
        TextMeasurer measurer = FontManager.GetMeasurer(fontName, style, false);
        Size result = default(Size);
        foreach (char ch in text)
        {
            GlyphMetrics metrics = measurer.GetGlyphMetrics(pixelSize, ch, size);
            result.Width += metrics.Advance;
            // Height is the largest per-character value: the archived height when
            // TryLoadGlyphWidth finds one, otherwise the scaled baseline in pixels; empty text
            // gives a 0 by 0 size.
            int height = -1;
            if (measurer.TryLoadGlyphWidth(fontName, size, style, ref height))
            {
                metrics.Height = height;
            }
            else
            {
                // Scaled baseline in points times 1.3333 gives pixels, truncated to int.
                metrics.Height = (int)(measurer.ScaleLength((float)measurer.Baseline, (float)size) * 1.3333f);
            }
            if (result.Height < metrics.Height)
            {
                result.Height = metrics.Height;
            }
        }
        return result;
    }

    internal bool TryLoadGlyphWidth(string fontName, int size, FontStyle style, ref int value)
    {
        // Only sizes 2 to 33 are stored, which is 32 entries per style block.
        if (size < 2 || size > 33)
        {
            return false;
        }

        // The key joins the name, the size digits and the FontStyle name, so each combination
        // caches separately.
        string key = string.Concat(fontName, size, style);
        lock (glyphWidthCache)
        {
            // A hit returns without touching the archive; -1 marks an earlier miss.
            object cached = glyphWidthCache[key];
            if (cached != null)
            {
                if ((int)cached == -1)
                {
                    return false;
                }
                value = (int)glyphWidthCache[key];
                return true;
            }

            // The entry name is fontName plus a suffix from FilePassRecord.DecodeString; a null
            // FontManager.Archive counts as a missing entry.
            ArchiveEntry entry = FontManager.Archive == null
                ? null
                : FontManager.Archive.GetEntry(fontName + MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString("", 5));
            if (entry == null)
            {
                // Caches the miss so later calls for the same key return false at once.
                glyphWidthCache[key] = -1;
                return false;
            }

            BinaryReader reader = new BinaryReader(FontManager.Archive.OpenEntry(entry));
            int offset = 0;
            // Only the Bold bit chooses the block: bytes 0 to 31 hold regular values and bytes 32
            // to 63 bold ones, and Italic is ignored.
            if ((style & FontStyle.Bold) != 0)
            {
                offset = 32;
            }
            byte[] data = reader.ReadBytes(64);
            // Size 10 bold reads byte 10 + 32 - 2 = 40; the value comes from a byte, so it is 0 to
            // 255.
            value = data[size + offset - 2];
            glyphWidthCache[string.Concat(fontName, size, style)] = value;
            return true;
        }
    }

    private byte[] LoadWidthTable(string fontName, int size, FontStyle style)
    {
        // Same size range as TryLoadGlyphWidth, matching the 32 rows GetGlyphMetrics indexes by
        // size - 2.
        if (size < 2 || size > 33)
        {
            return null;
        }

        // Only these four style combinations get a suffix; any other, such as one with Underline,
        // keeps the bare font name as the entry name.
        if (style == FontStyle.Regular)
        {
            fontName += MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString("", 7);
        }
        else if (style == FontStyle.Bold)
        {
            fontName += MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString("", 7);
        }
        else if (style == FontStyle.Italic)
        {
            fontName += MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString("", 7);
        }
        else if (style == (FontStyle.Bold | FontStyle.Italic))
        {
            fontName += MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString("", 7);
        }

        lock (widthTableCache)
        {
            // The cache is keyed by the suffixed name, so all sizes of one style share one table.
            if (widthTableCache[fontName] != null)
            {
                return (byte[])widthTableCache[fontName];
            }

            ArchiveEntry entry = FontManager.Archive == null ? null : FontManager.Archive.GetEntry(fontName);
            byte[] table;
            if (entry != null)
            {
                BinaryReader reader = new BinaryReader(FontManager.Archive.OpenEntry(entry));
                table = new byte[(int)entry.GetLength()];
                reader.Read(table, 0, table.Length);
            }
            else
            {
                // Storing an empty array makes a missing entry a cached result that
                // GetGlyphMetrics skips through its Length > 0 check.
                table = new byte[0];
            }
            widthTableCache[fontName] = table;
            return table;
        }
    }

    private static EdgePair GetHorizontalEdges(BoundingBox bounds, Bearings bearings)
    {
        EdgePair edges = new EdgePair();
        // The left edge is the bounding box start minus the left side bearing, and the right edge
        // is one advance further; XMin 50, bearing 20 and advance 500 give 30 to 530.
        edges.Start.X = bounds.XMin - bearings.LeftSideBearing;
        edges.Start.Y = 0;
        edges.End.X = edges.Start.X + bearings.AdvanceWidth;
        edges.End.Y = 0;
        return edges;
    }

    private static int LookupDeviceWidth(int glyphIndex, int pixelSize, GlyphOutline outline)
    {
        // Returns -1 when there are no device-width records, which makes GetGlyphMetrics use the
        // scaled design advance.
        if (outline.Records == null || outline.Records.Length <= 0)
        {
            return -1;
        }

        foreach (OutlineEdge record in outline.Records)
        {
            // The first record for this pixel size wins, and only when the glyph index falls
            // inside its width array.
            if (record.PixelSize == pixelSize && glyphIndex < record.Widths.Length)
            {
                return record.Widths[glyphIndex];
            }
        }
        return -1;
    }

    private static int GetComponentDataSize(GlyphFlags flags)
    {
        int size;
        // Component arguments take 4 bytes as words and 2 as bytes; one transform is then added,
        // checked in the order uniform, x/y, two-by-two, so ArgsAreWords with HasXYScale gives 8.
        if ((flags & GlyphFlags.ArgsAreWords) != 0)
        {
            size = 4;
        }
        else
        {
            size = 2;
        }

        if ((flags & GlyphFlags.HasScale) != 0)
        {
            size += 2;
        }
        else if ((flags & GlyphFlags.HasXYScale) != 0)
        {
            size += 4;
        }
        else if ((flags & GlyphFlags.HasTwoByTwo) != 0)
        {
            size += 8;
        }
        return size;
    }

    private BoundingBox ReadGlyphBounds(char ch, int scaleX, int scaleY)
    {
        BoundingBox bounds = default(BoundingBox);
        using (Stream stream = File.OpenRead(FontFilePath))
        {
            BigEndianReader reader = new BigEndianReader(stream);
            // Rebuilds glyphOffsets from RegularTable on every call; isLoaded picks 16-bit entries
            // stored halved (10 means byte 20) or 32-bit entries read as they are.
            reader.GetStream().Position = (long)RegularTable.Offset;
            if (isLoaded)
            {
                int count = RegularTable.Length / 2;
                glyphOffsets = new int[count];
                for (int i = 0; i < count; i++)
                {
                    glyphOffsets[i] = reader.ReadUInt16() * 2;
                }
            }
            else
            {
                int count = RegularTable.Length / 4;
                glyphOffsets = new int[count];
                for (int i = 0; i < count; i++)
                {
                    glyphOffsets[i] = reader.ReadInt32();
                }
            }

            int index = GlyphAdvance(ch);
            // Glyph data sits at BoldTable.Offset plus the glyph's offset, and its length is the
            // gap to the next glyph's offset.
            reader.GetStream().Position = (long)(BoldTable.Offset + glyphOffsets[index]);
            int length = glyphOffsets[index + 1] - glyphOffsets[index];
            int remaining = length;
            short contourCount = reader.ReadInt16();
            // A zero-length glyph has no outline, so it returns an empty box; the contour count is
            // read first and then ignored in this case.
            if (length <= 0)
            {
                return default(BoundingBox);
            }

            // A positive contour count means a simple glyph; the stream steps back 2 bytes because
            // ReadSimpleGlyph reads the count itself.
            if (contourCount > 0)
            {
                reader.GetStream().Position -= 2L;
                return ReadSimpleGlyph(reader, scaleX, scaleY);
            }

            // For composite glyphs the bounds are the header's raw font units and are not scaled
            // by scaleX or scaleY.
            bounds.XMin = reader.ReadInt16();
            bounds.YMin = reader.ReadInt16();
            bounds.XMax = reader.ReadInt16();
            bounds.YMax = reader.ReadInt16();

            GlyphFlags flags;
            // Each component is flags, a 2-byte glyph index that is discarded, then arguments
            // sized by GetComponentDataSize, repeated while MoreComponents is set.
            do
            {
                flags = (GlyphFlags)reader.ReadUInt16();
                remaining -= 2;
                reader.ReadUInt16();
                byte[] arguments = reader.ReadBytes(GetComponentDataSize(flags));
                remaining -= 2;
                remaining -= arguments.Length;
            }
            while ((flags & GlyphFlags.MoreComponents) != 0);

            // Only the last component's flags decide whether an instruction block follows.
            if ((flags & GlyphFlags.HasInstructions) != 0)
            {
                int instructionLength = reader.ReadUInt16();
                reader.ReadBytes(instructionLength);
            }

            // Consumes any bytes left in the glyph's recorded length.
            if (remaining > 0)
            {
                reader.ReadBytes(remaining);
            }
        }
        return bounds;
    }

    private BoundingBox ReadSimpleGlyph(BigEndianReader reader, int scaleX, int scaleY)
    {
        BoundingBox bounds = default(BoundingBox);
        // The header bounds read here are replaced by bounds computed from the scaled points
        // below.
        int contourCount = reader.ReadInt16();
        bounds.XMin = reader.ReadInt16();
        bounds.YMin = reader.ReadInt16();
        bounds.XMax = reader.ReadInt16();
        bounds.YMax = reader.ReadInt16();

        ushort[] endPoints = new ushort[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = reader.ReadUInt16();
        }

        ushort instructionLength = reader.ReadUInt16();
        byte[] instructions = new byte[instructionLength];
        for (int i = 0; i < instructionLength; i++)
        {
            instructions[i] = reader.ReadByte();
        }

        // The last contour end point gives the highest point index, so there are lastPoint + 1
        // points.
        int lastPoint = endPoints[endPoints.Length - 1];
        byte[] flags = new byte[lastPoint + 1];
        for (int i = 0; i <= lastPoint; i++)
        {
            flags[i] = reader.ReadByte();
            // Bit 8 means the next byte is a repeat count, so flag 9 followed by 3 applies to four
            // points in all.
            if ((flags[i] & 8) != 0)
            {
                byte repeated = flags[i];
                int repeatCount = reader.ReadByte();
                while (repeatCount > 0)
                {
                    i++;
                    flags[i] = repeated;
                    repeatCount--;
                }
            }
        }

        Point[] points = new Point[lastPoint + 1];
        int position = 0;
        // X deltas: with bit 2 set a byte is read and bit 16 gives its sign (5 becomes -5 when bit
        // 16 is clear); with bit 2 clear, bit 16 means a delta of 0 and otherwise a signed 16-bit
        // value is read.
        for (int i = 0; i <= lastPoint; i++)
        {
            int delta = 0;
            byte flag = flags[i];
            if ((flag & 2) != 0)
            {
                delta = reader.ReadByte();
                if ((flag & 16) == 0)
                {
                    delta = -delta;
                }
            }
            else if ((flag & 16) == 0)
            {
                delta = reader.ReadInt16();
            }
            position += delta;
            points[i].X = FixedMath.Multiply(position, scaleX);
            // Masking with -19 clears bits 2 and 16, the x-coordinate bits, after they are used.
            flags[i] = (byte)(flag & -19);
        }

        position = 0;
        // Y deltas use the same scheme with bits 4 and 32 and are read only after all x values, so
        // the passes must stay in this order.
        for (int i = 0; i <= lastPoint; i++)
        {
            int delta = 0;
            byte flag = flags[i];
            if ((flag & 4) != 0)
            {
                delta = reader.ReadByte();
                if ((flag & 32) == 0)
                {
                    delta = -delta;
                }
            }
            else if ((flag & 32) == 0)
            {
                delta = reader.ReadInt16();
            }
            position += delta;
            points[i].Y = FixedMath.Multiply(position, scaleY);
            flags[i] = (byte)(flag & -19);
        }

        // The bounds start at the first point and grow to the min and max of all scaled points.
        Point first = points[0];
        bounds.XMin = first.X;
        bounds.XMax = first.X;
        bounds.YMax = first.Y;
        bounds.YMin = first.Y;
        foreach (Point point in points)
        {
            if (point.X > bounds.XMax)
            {
                bounds.XMax = point.X;
            }
            if (point.X < bounds.XMin)
            {
                bounds.XMin = point.X;
            }
            if (point.Y > bounds.YMax)
            {
                bounds.YMax = point.Y;
            }
            if (point.Y < bounds.YMin)
            {
                bounds.YMin = point.Y;
            }
        }

        // Each contour's points go into their own array, appended to cachedOutlines, so every call
        // adds more arrays to that shared list.
        int start = 0;
        for (int contour = 0; contour < endPoints.Length; contour++)
        {
            int end = endPoints[contour] - 1;
            Point[] contourPoints = new Point[end - start + 1];
            for (int p = end; p >= start; p--)
            {
                contourPoints[p - start] = points[p];
            }
            start = endPoints[contour] - 1;
            cachedOutlines.Add(contourPoints);
        }
        return bounds;
    }
}
