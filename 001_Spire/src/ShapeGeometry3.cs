/*
 * Turns binary shape property records into custom-shape geometry. Packed vertex words are split
 * into coordinate halves and decoded either into plain numbers or into references that sit in
 * reserved ranges of long near MinOffset and MaxValue. ReadSegments walks a segment-info stream
 * against those decoded vertices, building command and coordinate lists and cutting them into
 * ShapePath objects. Arc and quadrant coordinates are produced through EvaluateFormula calls that
 * receive the guides list. LoadFromRecord fetches the records from the shape's property table and
 * passes them with the width and height to BuildGeometry.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;

internal partial class ShapeGeometry3
{
    private const double Epsilon = 2.9088820866572157E-07;
    internal const int Version = 11;
    internal const long MinOffset = -27273042329612L;
    /// <summary>
    /// DecodeValue, DecodeReference and GuideReference all count downward from this literal. Guide
    /// references therefore start at MinOffset, which is 12 lower, for guide 0, and go further
    /// down. The four codes 320 to 323 land in the gap between the two constants.
    /// </summary>
    internal const long MaxOffset = -27273042329600L;
    /// <summary>
    /// DecodeReference maps adjust index i, from 0 to 9, to MaxValue + i, so adjust references lie
    /// just above this value.
    /// </summary>
    internal const long MaxValue = 27273042316901L;
    private static readonly string[] AttributeNames2;
    private GuideDefinition[] Guides;
    internal AdjustEntry[] Edges;
    private ShapeAttribute[] Attributes;
    private ShapePath[] paths;
    internal ValuePair[] HorizontalPairs;
    internal ValuePair[] Columns;
    private ShapeGeometry3 Parent;
    internal static readonly AdjustEntry[] DefaultCommands;
    internal static readonly StringIndexMap DefaultCatalog;
    private static readonly string[] DefaultNames;
    internal static readonly string[] AttributeNames;
    internal static object[] Arguments;
    internal static readonly string[] KeyNames;
    private static readonly EnumPairMap cache;
    /// <summary>
    /// Starts as an empty array rather than null, so a geometry made with the parameterless
    /// constructor still has an adjustment list to read.
    /// </summary>
    internal Spire.Presentation.ShapeAdjust[] Adjustments = new Spire.Presentation.ShapeAdjust[0];
    /// <summary>
    /// Stays None for the parameterless constructor; the full constructor sets it to Custom.
    /// </summary>
    private Spire.Presentation.ShapeType shapeKind = Spire.Presentation.ShapeType.None;

    public ShapeGeometry3()
    {
    }

    /// <summary>
    /// Stores the given arrays as they are. HorizontalPairs and Columns are set only when
    /// horizontalPair is non-null, and each then holds one element; column is stored even when it
    /// is null.
    /// </summary>
    public ShapeGeometry3(Spire.Presentation.ShapeAdjust[] adjustments, ShapeAttribute[] attributes, GuideDefinition[] guides, AdjustEntry[] edges, ShapePath[] shapePaths, ValuePair horizontalPair, ValuePair column)
    {
        this.Adjustments = adjustments;
        this.Guides = guides;
        this.Edges = edges;
        this.Attributes = attributes;
        this.paths = shapePaths;
        this.shapeKind = Spire.Presentation.ShapeType.Custom;
        if (horizontalPair != null)
        {
            this.HorizontalPairs = new ValuePair[] { horizontalPair };
            this.Columns = new ValuePair[] { column };
        }
    }

    /// <summary>
    /// Returns null for any element size other than 4 or 8. Otherwise it returns one ValuePair per
    /// element, with the low half of the element as the first value and the high half as the
    /// second.
    /// </summary>
    internal static ValuePair[] ReadValuePairs(BinaryRecordReader reader)
    {
        ValuePair[] flagArray;
        int size = reader.ElementSize();
        if ((size != 4) && (size != 8))
        {
            return null;
        }
        flagArray = new ValuePair[reader.Count()];
        int index = 0;
        if (size == 4)
        {
            while (index < reader.Count())
            {
                uint num4 = reader.GetUInt32(index);
                // The short casts sign-extend each 16-bit half; for example 0xFFFF0010 gives (16,
                // -1). A short can never fall below DecodeValue's threshold, so 4-byte elements
                // always decode to plain numbers.
                flagArray[index] = new ValuePair(DecodeValue((short) (num4 & 0xffff)), DecodeValue((short) (num4 >> 0x10)));
                index++;
            }
            return flagArray;
        }
        while (index < reader.Count())
        {
            ulong num5 = reader.GetUInt64(index);
            // 8-byte elements split into two 32-bit signed halves, and only these can carry
            // encoded guide references.
            flagArray[index] = new ValuePair(DecodeValue((int) (num5 & uint.MaxValue)), DecodeValue((int) (num5 >> 0x20)));
            index++;
        }
        return flagArray;
    }

    /// <summary>
    /// Decodes the same way as ReadValuePairs but flattens the result into x, y, x, y order. The
    /// array length is twice the element count, and null is returned for an unsupported element
    /// size.
    /// </summary>
    internal static long[] ReadValues(BinaryRecordReader reader)
    {
        long[] numArray;
        int size = reader.ElementSize();
        if ((size != 4) && (size != 8))
        {
            return null;
        }
        numArray = new long[reader.Count() * 2];
        int index = 0;
        if (size == 4)
        {
            while (index < reader.Count())
            {
                uint num2 = reader.GetUInt32(index);
                numArray[2 * index] = DecodeValue((short) (num2 & 0xffff));
                numArray[(2 * index) + 1] = DecodeValue((short) (num2 >> 0x10));
                index++;
            }
            return numArray;
        }
        while (index < reader.Count())
        {
            ulong num3 = reader.GetUInt64(index);
            numArray[2 * index] = DecodeValue((int) (num3 & uint.MaxValue));
            numArray[(2 * index) + 1] = DecodeValue((int) (num3 >> 0x20));
            index++;
        }
        return numArray;
    }

    /// <summary>
    /// Maps a small integer code to a decoded value. Codes 1024 and up give the same value as
    /// GuideReference(value - 1024), so 1026 becomes guide 2. Codes 327 to 336 become adjust
    /// references MaxValue + (value - 327), so 329 gives MaxValue + 2, and maxAdjust is raised to
    /// the highest such index seen. Codes 320 to 323 give MaxOffset - 8 down to MaxOffset - 11.
    /// Every other code passes through unchanged.
    /// </summary>
    private static long DecodeReference(int value, ref int maxAdjust)
    {
        if (value >= 1024)
        {
            return (-27273042329600L - (value - 1024) - 11L - 1L);
        }
        if ((value >= 327) && (value < 337))
        {
            int index = value - 327;
            if (index > maxAdjust)
            {
                maxAdjust = index;
            }
            return (index + 27273042316900L + 1L);
        }
        if ((value >= 320) && (value <= 323))
        {
            return (-27273042329600L - (value - 320 + 7) - 1L);
        }
        return value;
    }

    private static long DecodeValue(int value)
    {
        // The threshold equals int.MinValue + 4096, so only the lowest 4096 ints count as encoded.
        // Masking off the sign bit leaves an index from 0 to 4095, and the result equals
        // GuideReference(index); for example int.MinValue + 5 decodes to guide 5.
        if (value < -2147479552)
        {
            return (-27273042329600L - (value & 0x7fffffff) - 11L - 1L);
        }
        return (long) value;
    }

    /// <summary>
    /// Index 0 yields MinOffset, and each higher index lies one lower.
    /// </summary>
    private static long GuideReference(int index)
    {
        return (-27273042329600L - index - 11L - 1L);
    }

    /// <summary>
    /// Each segment's top 4 bits select its kind. vertexIndex is a cursor into vertices that
    /// advances as the segments consume coordinates. commands and values collect the current path
    /// until a kind-8 segment ends it. needMove makes the first drawing segment of each path emit
    /// an implicit MoveTo.
    /// </summary>
    private void ReadSegments(BinaryRecordReader segmentInfo, ArrayList guides, long[] vertices, long width, long height)
    {
        ArrayList pathList = new ArrayList();
        ArrayList values = new ArrayList((vertices == null) ? 16 : (vertices.Length + 16));
        PathFillMode fill = PathFillMode.Normal;
        bool stroke = true;
        bool extrusionOk = true;
        int vertexIndex = 0;
        int segmentIndex = 0;
        bool needMove = true;
        ArrayList commands = new ArrayList();
        if ((segmentInfo != null) && (segmentInfo.Count() != 0))
        {
            while (segmentIndex < segmentInfo.Count())
            {
                // Any exception, such as running past the end of vertices, is logged and the loop
                // goes on with the next segment. segmentIndex has already advanced, and any values
                // added before the failure stay in the current path.
                try
                {
                    // Only the low 16 bits of each stored element are used as the segment word.
                    ushort segment = (ushort) segmentInfo.GetUInt32(segmentIndex++);
                    int count;
                    byte escape;
                    switch ((byte) (segment >> 12))
                    {
                        case 0:
                            if (needMove)
                            {
                                commands.Add(PathCommand.MoveTo);
                                CopyValues(values, vertices, vertexIndex, 2);
                                vertexIndex += 2;
                                needMove = false;
                            }
                            // The low 12 bits give the number of lines, each taking two values;
                            // for example 0x0003 adds three LineTo commands and six values.
                            count = segment & 4095;
                            CopyValues(values, vertices, vertexIndex, count * 2);
                            vertexIndex += count * 2;
                            while (count-- > 0)
                            {
                                commands.Add(PathCommand.LineTo);
                            }
                            break;

                        case 2:
                            if (needMove)
                            {
                                commands.Add(PathCommand.MoveTo);
                                CopyValues(values, vertices, vertexIndex, 2);
                                vertexIndex += 2;
                                needMove = false;
                            }
                            count = segment & 4095;
                            // Each cubic curve takes six values: two control points and the end
                            // point.
                            CopyValues(values, vertices, vertexIndex, count * 6);
                            vertexIndex += count * 6;
                            while (count-- > 0)
                            {
                                commands.Add(PathCommand.CubicBezierTo);
                            }
                            break;

                        case 4:
                            commands.Add(PathCommand.MoveTo);
                            CopyValues(values, vertices, vertexIndex, 2);
                            vertexIndex += 2;
                            needMove = false;
                            break;

                        case 6:
                            // Close adds a command but consumes no vertices.
                            commands.Add(PathCommand.Close);
                            break;

                        case 8:
                            // The low 4 bits choose the fill. Code 4 leaves fill as it is, so a
                            // fill of None set earlier by escape 10 survives to the ShapePath.
                            switch (segment & 15)
                            {
                                case 0:
                                    fill = PathFillMode.Normal;
                                    break;

                                case 1:
                                    fill = PathFillMode.LightenLess;
                                    break;

                                case 2:
                                    fill = PathFillMode.DarkenLess;
                                    break;

                                case 3:
                                    fill = PathFillMode.None;
                                    break;

                                case 4:
                                    break;

                                case 5:
                                    fill = PathFillMode.Lighten;
                                    break;

                                case 6:
                                    fill = PathFillMode.Darken;
                                    break;

                                default:
                                    fill = PathFillMode.Normal;
                                    break;
                            }
                            // Bit 256 being set turns off extrusion for this path only.
                            extrusionOk = (segment & 256) == 0;
                            pathList.Add(new ShapePath((PathCommand[]) commands.ToArray(typeof(PathCommand)), values, 0, values.Count, width, height, fill, stroke, extrusionOk));
                            // Resets fill, stroke, extrusion and the buffers so that the next path
                            // starts from the defaults and with a MoveTo.
                            fill = PathFillMode.Normal;
                            stroke = true;
                            extrusionOk = true;
                            commands.Clear();
                            values.Clear();
                            needMove = true;
                            break;

                        case 10:
                        case 11:
                            // In escape segments the low 8 bits are a count and bits 8 to 11 are
                            // the escape code; for example 0xA604 is kind 10, escape 6, count 4.
                            count = segment & 255;
                            escape = (byte) ((segment & 3840) >> 8);
                            switch (escape)
                            {
                                case 3:
                                case 4:
                                case 5:
                                    // When the count is 2, the four values form a bounding box
                                    // drawn as a single closed ellipse. It starts at the right
                                    // edge at mid-height and uses half the width and half the
                                    // height as radii, a start of 0 and the constant 21600000 as
                                    // sweep.
                                    if (count == 2)
                                    {
                                        long left = vertices[vertexIndex++];
                                        long top = vertices[vertexIndex++];
                                        long right = vertices[vertexIndex++];
                                        long bottom = vertices[vertexIndex++];
                                        commands.Add(PathCommand.MoveTo);
                                        values.Add(right);
                                        values.Add(EvaluateFormula(guides, EffectKind.AddDivide, top, bottom, 2L));
                                        commands.Add(PathCommand.ArcTo);
                                        long ellipseWidth = EvaluateFormula(guides, EffectKind.AddSubtract, right, 0L, left);
                                        long ellipseHeight = EvaluateFormula(guides, EffectKind.AddSubtract, bottom, 0L, top);
                                        values.Add(EvaluateFormula(guides, EffectKind.MultiplyDivide, ellipseWidth, 1L, 2L));
                                        values.Add(EvaluateFormula(guides, EffectKind.MultiplyDivide, ellipseHeight, 1L, 2L));
                                        values.Add(0L);
                                        values.Add(21600000L);
                                        break;
                                    }
                                    // Otherwise the count must be a multiple of 4; anything else
                                    // throws, which the surrounding handler logs. Each group of 4
                                    // consumes eight values: the box corners, then the start and
                                    // end points.
                                    if ((count % 4) != 0)
                                    {
                                        throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 17) + segment.ToString());
                                    }
                                    for (; count > 0; count -= 4)
                                    {
                                        long boxLeft = vertices[vertexIndex++];
                                        long boxTop = vertices[vertexIndex++];
                                        long boxRight = vertices[vertexIndex++];
                                        long boxBottom = vertices[vertexIndex++];
                                        long startX = vertices[vertexIndex++];
                                        long startY = vertices[vertexIndex++];
                                        long endX = vertices[vertexIndex++];
                                        long endY = vertices[vertexIndex++];
                                        // The arc's start point begins a new subpath with MoveTo
                                        // if needed, or else is joined to the previous point by a
                                        // line.
                                        if (needMove)
                                        {
                                            commands.Add(PathCommand.MoveTo);
                                            needMove = false;
                                        }
                                        else
                                        {
                                            commands.Add(PathCommand.LineTo);
                                        }
                                        values.Add(startX);
                                        values.Add(startY);
                                        commands.Add(PathCommand.ArcTo);
                                        long boxWidth = EvaluateFormula(guides, EffectKind.AddSubtract, boxRight, 0L, boxLeft);
                                        long boxHeight = EvaluateFormula(guides, EffectKind.AddSubtract, boxBottom, 0L, boxTop);
                                        values.Add(EvaluateFormula(guides, EffectKind.MultiplyDivide, boxWidth, 1L, 2L));
                                        values.Add(EvaluateFormula(guides, EffectKind.MultiplyDivide, boxHeight, 1L, 2L));
                                        // The angles are taken from the box center to the start
                                        // and end points, and the sweep is their difference.
                                        long centerX = EvaluateFormula(guides, EffectKind.AddDivide, boxLeft, boxRight, 2L);
                                        long centerY = EvaluateFormula(guides, EffectKind.AddDivide, boxTop, boxBottom, 2L);
                                        long startDeltaX = EvaluateFormula(guides, EffectKind.AddSubtract, startX, 0L, centerX);
                                        long startDeltaY = EvaluateFormula(guides, EffectKind.AddSubtract, startY, 0L, centerY);
                                        long endDeltaX = EvaluateFormula(guides, EffectKind.AddSubtract, endX, 0L, centerX);
                                        long endDeltaY = EvaluateFormula(guides, EffectKind.AddSubtract, endY, 0L, centerY);
                                        long startAngle = EvaluateFormula(guides, EffectKind.ArcTan, startDeltaX, startDeltaY, 0L);
                                        long endAngle = EvaluateFormula(guides, EffectKind.ArcTan, endDeltaX, endDeltaY, 0L);
                                        values.Add(startAngle);
                                        long sweep = EvaluateFormula(guides, EffectKind.AddSubtract, endAngle, 0L, startAngle);
                                        // Escape 5 passes sweep + 21600000 as the IfElse
                                        // alternative. Escapes 3 and 4 pass sweep - 21600000 in
                                        // the other operand position, so the two groups adjust the
                                        // sweep in opposite directions.
                                        if (escape == 5)
                                        {
                                            values.Add(EvaluateFormula(guides, EffectKind.IfElse, sweep, sweep, EvaluateFormula(guides, EffectKind.AddSubtract, sweep, 21600000L, 0L)));
                                        }
                                        else
                                        {
                                            values.Add(EvaluateFormula(guides, EffectKind.IfElse, sweep, EvaluateFormula(guides, EffectKind.AddSubtract, sweep, 0L, 21600000L), sweep));
                                        }
                                    }
                                    break;

                                case 10:
                                    // Escapes 10 and 11 only change flags for the current path and
                                    // consume no vertices.
                                    fill = PathFillMode.None;
                                    break;

                                case 11:
                                    stroke = false;
                                    break;

                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                default:
                                    // A zero count is a no-op, which also avoids reading
                                    // vertices[vertexIndex] beyond the data.
                                    if (count == 0)
                                    {
                                        break;
                                    }
                                    if (needMove)
                                    {
                                        commands.Add(PathCommand.MoveTo);
                                        CopyValues(values, vertices, vertexIndex, 2);
                                        vertexIndex += 2;
                                        needMove = false;
                                    }
                                    // The previous point is the last two consumed values, and the
                                    // first pending point fixes the direction sign. Escape 7
                                    // reverses that sign.
                                    long fromX = vertices[vertexIndex - 2];
                                    long fromY = vertices[vertexIndex - 1];
                                    long toX = vertices[vertexIndex];
                                    long toY = vertices[vertexIndex + 1];
                                    long deltaX = EvaluateFormula(guides, EffectKind.AddSubtract, toX, 0L, fromX);
                                    long deltaY = EvaluateFormula(guides, EffectKind.AddSubtract, toY, 0L, fromY);
                                    long direction = (escape == 7) ? -1L : 1L;
                                    long sign = EvaluateFormula(guides, EffectKind.IfElse, EvaluateFormula(guides, EffectKind.MultiplyDivide, deltaX, deltaY, 1L), direction, -direction);
                                    // Each point becomes a cubic whose control points come from
                                    // IfElse on the delta product scaled by sign. Each control
                                    // point either keeps a coordinate of the end point or moves it
                                    // by half the delta.
                                    while (count-- > 0)
                                    {
                                        toX = vertices[vertexIndex++];
                                        toY = vertices[vertexIndex++];
                                        deltaX = EvaluateFormula(guides, EffectKind.AddSubtract, toX, 0L, fromX);
                                        deltaY = EvaluateFormula(guides, EffectKind.AddSubtract, toY, 0L, fromY);
                                        long test = EvaluateFormula(guides, EffectKind.MultiplyDivide, deltaX, deltaY, sign);
                                        long halfX = EvaluateFormula(guides, EffectKind.MultiplyDivide, deltaX, 1L, 2L);
                                        long halfY = EvaluateFormula(guides, EffectKind.MultiplyDivide, deltaY, 1L, 2L);
                                        commands.Add(PathCommand.CubicBezierTo);
                                        values.Add(EvaluateFormula(guides, EffectKind.IfElse, test, fromX, EvaluateFormula(guides, EffectKind.AddSubtract, fromX, halfX, 0L)));
                                        values.Add(EvaluateFormula(guides, EffectKind.IfElse, test, EvaluateFormula(guides, EffectKind.AddSubtract, fromY, halfY, 0L), fromY));
                                        values.Add(EvaluateFormula(guides, EffectKind.IfElse, test, EvaluateFormula(guides, EffectKind.AddSubtract, toX, 0L, halfX), toX));
                                        values.Add(EvaluateFormula(guides, EffectKind.IfElse, test, toY, EvaluateFormula(guides, EffectKind.AddSubtract, toY, 0L, halfY)));
                                        values.Add(toX);
                                        values.Add(toY);
                                    }
                                    break;
                            }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    ErrorLogger.Log(exception);
                }
            }
        }
        else
        {
            // With no segment info, fewer than four vertex values means the method returns early
            // and leaves the paths field untouched.
            if ((vertices == null) || (vertices.Length < 4))
            {
                return;
            }
            // Reserves room for one command per vertex pair.
            commands.Capacity = vertices.Length / 2;
            commands.Add(PathCommand.MoveTo);
        }
        // Flushes a trailing path that no kind-8 segment ended, but only if it holds coordinates.
        if (values.Count > 0)
        {
            pathList.Add(new ShapePath((PathCommand[]) commands.ToArray(typeof(PathCommand)), values, 0, values.Count, width, height, fill, stroke, extrusionOk));
        }
        // Replaces the paths field; it becomes an empty array when no path was produced.
        this.paths = (ShapePath[]) pathList.ToArray(typeof(ShapePath));
    }

    /// <summary>
    /// Appends source[start] through source[start + length - 1] in order. Running past the end of
    /// source throws after the earlier elements have already been appended.
    /// </summary>
    private static void CopyValues(ArrayList target, long[] source, int start, int length)
    {
        int end = start + length;
        while (start < end)
        {
            target.Add(source[start++]);
        }
    }

    /// <summary>
    /// Looks up property 325 for vertices, 326 for segment info, 0x156 and 0x157 as data sources,
    /// and 0x151 for handles. The 'as' casts turn a missing or differently typed entry into null
    /// for BuildGeometry.
    /// </summary>
    internal void LoadFromRecord(ShapeContext shape, RenderContext4 context)
    {
        BinaryRecordReader vertices = context.GetShape().GetProperties()[325] as BinaryRecordReader;
        BinaryRecordReader segmentInfo = context.GetShape().GetProperties()[326] as BinaryRecordReader;
        // Width and height both default to 0x5460 unless FlagsRecord2 entries at 0x142 and 0x143
        // override them.
        int width = 0x5460;
        int height = 0x5460;
        FlagsRecord2 record = context.GetShape().GetProperties()[0x142] as FlagsRecord2;
        if (record != null)
        {
            width = (int) record.Flags;
        }
        record = context.GetShape().GetProperties()[0x143] as FlagsRecord2;
        if (record != null)
        {
            height = (int) record.Flags;
        }
        ShapeDataSource guides = context.GetShape().GetProperties()[0x156] as ShapeDataSource;
        ShapeDataSource inscribe = context.GetShape().GetProperties()[0x157] as ShapeDataSource;
        BinaryRecordReader handles = context.GetShape().GetProperties()[0x151] as BinaryRecordReader;
        this.BuildGeometry(width, height, segmentInfo, vertices, guides, inscribe, handles);
    }
}
