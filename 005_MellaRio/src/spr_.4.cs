/*
 * Builds a reduced copy of a TrueType font's glyph data and reads glyph outlines, then converts a
 * GDI+ GraphicsPath into figures of line and Bezier segments. The glyph offsets from the loca
 * table must be read first: Subset copies the selected glyphs into a new glyph stream, renumbers
 * composite components and writes matching loca offsets and per-glyph metrics. ReadGlyphOutlines
 * walks the same offsets and follows composite glyphs recursively into their components.
 * ConvertPath walks a path subpath by subpath and run by run, passing each coordinate through the
 * mapper.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds one glyph selection at a time: each Subset or ReadGlyphOutlines call replaces the offsets,
/// and Subset also replaces the three output streams and GlyphMap.
/// </summary>
internal class GlyphTableSubsetter
{
    /// <summary>
    /// Bit values of the flags word that opens each component record of a composite glyph; the code
    /// tests only some of them.
    /// </summary>
    [Flags]
    private enum CompositeGlyphFlags
    {
        ArgumentsAreWords = 0x0001,
        ArgumentsAreXyValues = 0x0002,
        RoundXyToGrid = 0x0004,
        HasScale = 0x0008,
        Reserved = 0x0010,
        MoreComponents = 0x0020,
        HasXyScale = 0x0040,
        HasTwoByTwo = 0x0080,
        HasInstructions = 0x0100,
        UseMyMetrics = 0x0200,
    }

    private sprḚ _reader;
    private bool _isShortLocaFormat;
    private bne _metrics;

    /// <summary>
    /// Filled by WriteGlyphs with new glyph index as key and source glyph index as value, in the
    /// order glyphs are written to the output.
    /// </summary>
    internal apa GlyphMap;

    /// <summary>
    /// Loca offsets relative to the glyph table start; entry i+1 is where glyph i ends, so there is
    /// one more entry than glyphs.
    /// </summary>
    private int[] _glyphOffsets;
    /// <summary>
    /// Glyph indices on the current ReadGlyph call chain, so a composite that refers back to itself
    /// stops instead of recursing forever.
    /// </summary>
    private Hashtable _glyphsInProgress = new Hashtable();
    /// <summary>
    /// Output offsets in the new glyph stream, one per written glyph plus a final end offset.
    /// </summary>
    private ArrayList _newOffsets;
    private MemoryStream _locaStream;
    private MemoryStream _glyphStream;
    private MemoryStream _metricsStream;

    internal MemoryStream LocaData
    {
        get { return _locaStream; }
    }

    internal MemoryStream GlyphData
    {
        get { return _glyphStream; }
    }

    internal MemoryStream MetricsData
    {
        get { return _metricsStream; }
    }

    internal GlyphTableSubsetter(sprḚ reader, bool isShortLocaFormat, bne metrics)
    {
        _reader = reader;
        _isShortLocaFormat = isShortLocaFormat;
        _metrics = metrics;
    }

    /// <summary>
    /// The returned count is one less than the number of offsets because the last offset only marks
    /// the end, e.g. 5 offsets give 4 glyphs.
    /// </summary>
    internal int Subset(sprᜑ locaTable, sprᜑ glyphTable, apa glyphIndices)
    {
        this.ReadGlyphOffsets(locaTable);
        this.WriteGlyphs(glyphTable, glyphIndices);
        this.WriteLocaTable();
        return _newOffsets.Count - 1;
    }

    internal Hashtable ReadGlyphOutlines(sprᜑ locaTable, sprᜑ glyphTable, apa glyphIndices, int outlineValue)
    {
        this.ReadGlyphOffsets(locaTable);

        Hashtable outlines = new Hashtable();

        // glyphIndices maps source index to new index, so inverting it gives new index to source
        // index; each outline is stored under its loop position i.
        apa sourceIndices = Invert(glyphIndices);

        for (int i = 0; i < sourceIndices.ᜁ(); i++)
        {
            ma outline = new ma(outlineValue);
            int glyphIndex = (int)sourceIndices.ᜁ(i);
            this.ReadGlyph(glyphIndex, glyphTable, outline);
            outlines[i] = outline;
        }

        return outlines;
    }

    private void ReadGlyph(int glyphIndex, sprᜑ glyphTable, ma outline)
    {
        // The last offset only marks the end of the final glyph, so an index equal to it or beyond
        // has no data and yields no points.
        if (glyphIndex < 0 || glyphIndex >= _glyphOffsets.Length - 1)
            return;

        if (_glyphsInProgress.ContainsKey(glyphIndex))
            return;

        _glyphsInProgress[glyphIndex] = true;

        try
        {
            _reader.ᜁ().Position = glyphTable.ᜃ + _glyphOffsets[glyphIndex];

            // The contour count is read only to choose the glyph kind, then the reader steps back
            // 2 bytes because both readers start by reading it again.
            short contourCount = _reader.ᜄ();
            _reader.ᜁ().Position -= 2;

            if (contourCount < 0)
                this.ReadCompositeGlyph(outline, glyphTable);
            else
                this.ReadSimpleGlyph(outline);
        }
        finally
        {
            _glyphsInProgress.Remove(glyphIndex);
        }
    }


    private void ReadCompositeGlyph(ma outline, sprᜑ glyphTable)
    {
        // Skips the contour count and the four bounding box values.
        _reader.ᜄ();
        _reader.ᜄ();
        _reader.ᜄ();
        _reader.ᜄ();
        _reader.ᜄ();

        CompositeGlyphFlags flags;

        do
        {
            flags = (CompositeGlyphFlags)_reader.ᜅ();
            int componentIndex = _reader.ᜅ();

            // Component arguments are either two 16-bit values or two single bytes, depending on
            // this flag.
            if ((flags & CompositeGlyphFlags.ArgumentsAreWords) != 0)
            {
                _reader.ᜅ();
                _reader.ᜅ();
            }
            else
            {
                _reader.ᜂ();
                _reader.ᜂ();
            }

            // At most one transform form is read; the reads move the reader past the 2.14 values.
            if ((flags & CompositeGlyphFlags.HasScale) != 0)
            {
                ReadF2Dot14();
            }
            else if ((flags & CompositeGlyphFlags.HasXyScale) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
            }
            else if ((flags & CompositeGlyphFlags.HasTwoByTwo) != 0)
            {
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
                ReadF2Dot14();
            }

            // The recursive read moves the stream to the component glyph, so the position is saved
            // and restored to continue with the next component record.
            long position = _reader.ᜁ().Position;
            this.ReadGlyph(componentIndex, glyphTable, outline);
            _reader.ᜁ().Position = position;
        }
        while ((flags & CompositeGlyphFlags.MoreComponents) != 0);

        // Instructions follow only after the last component, so the flags from the final loop pass
        // decide whether they are skipped.
        if ((flags & CompositeGlyphFlags.HasInstructions) != 0)
        {
            int instructionLength = _reader.ᜅ();
            _reader.ᜁ(instructionLength);
        }
    }

    private float ReadF2Dot14()
    {
        short value = _reader.ᜄ();
        // The arithmetic shift keeps the sign of the top two bits, e.g. 0xC000 (-16384) gives
        // integer part -1 and fraction 0, so -1.0; 0x4000 gives 1.0.
        int integerPart = value >> 14;
        float fraction = (value & 0x3FFF) / (float)0x3FFF;

        return integerPart + fraction;
    }

    private void ReadSimpleGlyph(ma outline)
    {
        int contourCount = _reader.ᜄ();
        _reader.ᜄ();
        _reader.ᜄ();
        _reader.ᜄ();
        _reader.ᜄ();

        int[] contourEnds = new int[contourCount];

        for (int contour = 0; contour < contourCount; contour++)
            contourEnds[contour] = _reader.ᜅ();

        int pointCount = 0;

        // The point count is one more than the largest contour end seen so far, e.g. ends 3 and 7
        // give 4 and then 8 points.
        for (int contour = 0; contour < contourEnds.Length; contour++)
            pointCount = 1 + (pointCount < contourEnds[contour] ? contourEnds[contour] : pointCount);

        int instructionLength = _reader.ᜅ();

        _reader.ᜁ(instructionLength);

        byte[] pointFlags = new byte[pointCount];

        int point = 0;

        while (point < pointCount)
        {
            byte flag = _reader.ᜂ();
            pointFlags[point] = flag;

            bool[] bits = sprញ.ᜀ(pointFlags[point]);

            // A set bits[3] means the next byte repeats this flag for that many further points,
            // capped so the flag array never overruns.
            if (bits[3])
            {
                int repeatCount = _reader.ᜂ();

                for (int repeat = 0; repeat < repeatCount && point + 1 < pointCount; repeat++)
                {
                    point++;
                    pointFlags[point] = flag;
                }
            }

            point++;
        }

        int[] xs = new int[pointCount];

        for (int index = 0; index < pointCount; index++)
        {
            bool[] bits = sprញ.ᜀ(pointFlags[index]);

            // A one-byte value takes its sign from bits[4]; without a one-byte value, a set
            // bits[4] keeps the array's initial 0 and otherwise a 16-bit value is read.
            if (bits[1])
                xs[index] = _reader.ᜂ() * (bits[4] ? 1 : -1);
            else
                xs[index] = bits[4] ? xs[index] : _reader.ᜄ();
        }

        int[] ys = new int[pointCount];

        for (int index = 0; index < pointCount; index++)
        {
            bool[] bits = sprញ.ᜀ(pointFlags[index]);

            // Same scheme as X, using bits[2] for a one-byte value and bits[5] for its sign or a
            // zero value.
            if (bits[2])
                ys[index] = _reader.ᜂ() * (bits[5] ? 1 : -1);
            else
                ys[index] = bits[5] ? ys[index] : _reader.ᜄ();
        }

        int contourIndex = 0;

        // Values are passed as read for each point, without summing; a point ends a contour when
        // its index equals the next stored contour end.
        for (int index = 0; index < pointCount; index++)
        {
            bool[] bits = sprញ.ᜀ(pointFlags[index]);

            bool isContourEnd = contourIndex < contourEnds.Length && contourEnds[contourIndex] == index;

            if (isContourEnd)
                contourIndex++;

            outline.ᜀ().ᜀ(xs[index], ys[index], bits[0], isContourEnd);
        }
    }

    private static apa Invert(apa map)
    {
        apa inverted = new apa();

        for (int i = 0; i < map.ᜁ(); i++)
        {
            int key = map.ᜅ(i);
            int value = (int)map.ᜁ(i);

            // Duplicate values in the source map become duplicate keys here; what apa does with
            // them is left to apa.
            inverted.ᜂ(value, (object)key);
        }

        return inverted;
    }

    private void ReadGlyphOffsets(sprᜑ locaTable)
    {
        _reader.ᜁ().Position = locaTable.ᜃ;

        if (_isShortLocaFormat)
        {
            // Short loca entries are unsigned 16-bit values holding half the offset, so an entry
            // of 0x10 gives byte offset 32.
            int count = locaTable.ᜄ / 2;
            _glyphOffsets = new int[count];

            for (int i = 0; i < count; i++)
                _glyphOffsets[i] = _reader.ᜅ() * 2;
        }
        else
        {
            int count = locaTable.ᜄ / 4;
            _glyphOffsets = new int[count];

            for (int i = 0; i < count; i++)
                _glyphOffsets[i] = _reader.ᜀ();
        }
    }

    private void WriteLocaTable()
    {
        _locaStream = new MemoryStream();
        axn writer = new axn(_locaStream);

        if (_isShortLocaFormat)
        {
            for (int i = 0; i < _newOffsets.Count; i++)
                writer.ᜀ((ushort)((int)_newOffsets[i] / 2));
        }
        else
        {
            for (int i = 0; i < _newOffsets.Count; i++)
                writer.ᜁ((int)_newOffsets[i]);
        }

        writer.ᜁ();
    }

    private void WriteGlyphs(sprᜑ glyphTable, apa glyphIndices)
    {
        GlyphMap = new apa();

        // For new indices shared by several source glyphs, only the first source glyph is kept.
        for (int i = 0; i < glyphIndices.ᜁ(); i++)
        {
            int oldIndex = glyphIndices.ᜅ(i);
            int newIndex = (int)glyphIndices.ᜁ(i);

            if (!GlyphMap.ᜄ(newIndex))
                GlyphMap.ᜂ(newIndex, (object)oldIndex);
        }

        _newOffsets = new ArrayList();
        _glyphStream = new MemoryStream();
        axn glyphWriter = new axn(_glyphStream);
        _metricsStream = new MemoryStream();
        axn metricsWriter = new axn(_metricsStream);

        // GlyphMap.ᜁ() is re-evaluated each pass, so component glyphs appended further down are
        // copied later in this same loop.
        for (int position = 0; position < GlyphMap.ᜁ(); position++)
        {
            int glyphIndex = (int)GlyphMap.ᜁ(position);

            // Glyphs outside the loca range get neither an offset nor metrics, so later glyphs
            // move up one slot in the output.
            if (glyphIndex >= _glyphOffsets.Length - 1)
                continue;

            _newOffsets.Add((int)glyphWriter.ᜀ().Position);

            _reader.ᜁ().Position = glyphTable.ᜃ + _glyphOffsets[glyphIndex];

            int length = _glyphOffsets[glyphIndex + 1] - _glyphOffsets[glyphIndex];
            int remaining = length;

            short contourCount = _reader.ᜄ();

            // Zero-length glyphs only get an offset entry and metrics, with no bytes written.
            if (length > 0)
            {
                // Glyphs with a positive contour count have no glyph indices inside them, so their
                // bytes are copied unchanged.
                if (contourCount > 0)
                {
                    _reader.ᜁ().Position -= 2;

                    byte[] data = _reader.ᜁ(length);

                    glyphWriter.ᜀ(data, 0, data.Length);
                }
                else
                {
                    glyphWriter.ᜀ((int)contourCount);

                    byte[] bounds = _reader.ᜁ(8);

                    glyphWriter.ᜀ(bounds, 0, bounds.Length);

                    remaining -= bounds.Length;

                    CompositeGlyphFlags flags;

                    do
                    {
                        flags = (CompositeGlyphFlags)_reader.ᜅ();

                        glyphWriter.ᜀ((ushort)flags);
                        remaining -= 2;

                        int componentIndex = _reader.ᜅ();

                        object mappedIndex = glyphIndices.ᜈ(componentIndex);

                        int newComponentIndex;

                        // A component not yet selected gets the key after the last GlyphMap entry,
                        // e.g. 6 when the last key is 5, and is added to both maps so it is
                        // written later.
                        if (mappedIndex == null)
                        {
                            newComponentIndex = GlyphMap.ᜅ(GlyphMap.ᜁ() - 1) + 1;
                            glyphIndices.ᜂ(componentIndex, (object)newComponentIndex);
                            GlyphMap.ᜂ(newComponentIndex, (object)componentIndex);
                        }
                        else
                            newComponentIndex = (int)mappedIndex;

                        // The arguments and transform are copied unchanged; only the component
                        // glyph index is rewritten.
                        byte[] componentData = _reader.ᜁ(GetComponentDataSize(flags));

                        glyphWriter.ᜀ((ushort)newComponentIndex);
                        remaining -= 2;

                        glyphWriter.ᜀ(componentData, 0, componentData.Length);
                        remaining -= componentData.Length;
                    }
                    while ((flags & CompositeGlyphFlags.MoreComponents) != 0);

                    if ((flags & CompositeGlyphFlags.HasInstructions) != 0)
                    {
                        int instructionLength = _reader.ᜅ();
                        byte[] instructions = _reader.ᜁ(instructionLength);

                        glyphWriter.ᜀ((ushort)instructionLength);
                        remaining -= 2;

                        glyphWriter.ᜀ(instructions, 0, instructions.Length);
                        remaining -= instructions.Length;
                    }

                    // Any bytes left in the source glyph are skipped and written as zeros, so the
                    // copied record keeps its original length.
                    if (remaining > 0)
                    {
                        _reader.ᜁ(remaining);
                        glyphWriter.ᜀ(new byte[remaining], 0, remaining);
                    }
                }
            }

            // One metrics record per written glyph, taken from the source glyph index, keeps the
            // metrics stream in the same order as the glyph stream.
            sprⲳ metric = _metrics.ᜀ(glyphIndex);

            metric.ᜀ(metricsWriter);
        }

        glyphWriter.ᜁ();

        // Addition binds tighter than &, so the end offset is the position rounded up to a
        // multiple of 4, e.g. 37 becomes 40.
        _newOffsets.Add((int)glyphWriter.ᜀ().Position + 3 & ~3);

        // Writes the zero bytes up to that rounded end, 3 in the 37 example and none when the
        // position is already a multiple of 4.
        glyphWriter.ᜀ(new byte[4], 0, ((int)glyphWriter.ᜀ().Position + 3 & ~3) - (int)glyphWriter.ᜀ().Position);

        metricsWriter.ᜁ();
    }

    private static int GetComponentDataSize(CompositeGlyphFlags flags)
    {
        // Two word arguments take 4 bytes and two byte arguments 2, plus 2, 4 or 8 bytes of
        // transform, e.g. ArgumentsAreWords with HasScale gives 6.
        int size = (flags & CompositeGlyphFlags.ArgumentsAreWords) != 0 ? 4 : 2;

        if ((flags & CompositeGlyphFlags.HasScale) != 0)
            size += 2;
        else if ((flags & CompositeGlyphFlags.HasXyScale) != 0)
            size += 4;
        else if ((flags & CompositeGlyphFlags.HasTwoByTwo) != 0)
            size += 8;

        return size;
    }
}

internal partial class PathConverter
{
    /// <summary>
    /// Each element added to the result is a FigureBuilder; a new one replaces the current figure
    /// when its ᜁ() returns true at the start of a subpath.
    /// </summary>
    internal static sprᶂ ConvertPath(
        System.Drawing.Drawing2D.GraphicsPath path, CoordinateMapper mapper)
    {
        sprᶂ result = new sprᶂ();
        FigureBuilder figure;
        GraphicsPathIterator iterator;

        figure = new FigureBuilder();
        figure.ᜀ(false);
        result.ᜁ((IDrawingElement) figure);

        iterator = new GraphicsPathIterator(path);

        int subpathStart, subpathEnd;
        bool isClosed;

        while (iterator.NextSubpath(out subpathStart, out subpathEnd, out isClosed) > 0)
        {
            if (figure.ᜁ())
            {
                figure = new FigureBuilder();
                figure.ᜀ(false);

                result.ᜁ((IDrawingElement) figure);
            }

            byte pointType;
            int typeStart, typeEnd;

            while (iterator.NextPathType(out pointType, out typeStart, out typeEnd) > 0)
            {
                // A figure with no segments yet gets its start point from the first point of the
                // current subpath.
                if (figure.ᜊ() == null || figure.ᜊ().Count == 0)
                    figure.ᜀ(new PointF(mapper.ᜀ(path.PathPoints[subpathStart].X), mapper.ᜀ(path.PathPoints[subpathStart].Y)));

                if (pointType == (byte)PathPointType.Line)
                {
                    // Each point in the run adds an X and a Y, e.g. a run from 2 to 4 holds 3
                    // points and 6 floats.
                    float[] coordinates = new float[(typeEnd - typeStart + 1) * 2];

                    int coordinate = 0;

                    for (int point = typeStart; point <= typeEnd; point++)
                    {
                        coordinates[coordinate++] = mapper.ᜀ(path.PathPoints[point].X);
                        coordinates[coordinate++] = mapper.ᜀ(path.PathPoints[point].Y);
                    }

                    sprᾶ line = new sprᾶ(coordinates);
                    figure.ᜁ(line);
                }
                else if (pointType == (byte)PathPointType.Bezier)
                {
                    // A run of Bezier points must be a start point plus whole groups of three,
                    // otherwise an ApplicationException is thrown.
                    if (((typeEnd - typeStart) % 3) != 0)
                        throw new System.ApplicationException();

                    // Neighbouring curves share an end point: a run from 0 to 6 gives curves on
                    // points 0 to 3 and 3 to 6.
                    for (int point = typeStart; point < typeEnd; point += 3)
                    {
                        BezierSegment bezier = new BezierSegment();

                        bezier.ᜁ(new PointF(mapper.ᜀ(path.PathPoints[point].X), mapper.ᜀ(path.PathPoints[point].Y)));
                        bezier.ᜃ(new PointF(mapper.ᜀ(path.PathPoints[point + 1].X), mapper.ᜀ(path.PathPoints[point + 1].Y)));
                        bezier.ᜂ(new PointF(mapper.ᜀ(path.PathPoints[point + 2].X), mapper.ᜀ(path.PathPoints[point + 2].Y)));
                        bezier.ᜀ(new PointF(mapper.ᜀ(path.PathPoints[point + 3].X), mapper.ᜀ(path.PathPoints[point + 3].Y)));

                        PathSegment segment = new PathSegment();

                        segment.ᜀ(bezier);

                        figure.ᜁ(segment);
                    }
                }
                else
                {
                    throw new System.NotImplementedException(
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)
                        + pointType);
                }

                // The closed mark is applied after every run of the subpath, not only after its
                // last run.
                if (isClosed)
                    figure.ᜀ(true);
            }
        }

        return result;
    }
}
