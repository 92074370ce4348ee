/*
 * Holds a custom shape's geometry and builds it from packed binary data. ReadPoints and
 * ReadCoordinates read each packed item as a uint or ulong, split it into signed halves and pass
 * each half through DecodeLowBits. DecodeLowBits moves the ints just above int.MinValue into a
 * negative band below EncodedBase, and EncodeRange and EncodeNegative produce values in that band
 * and in a positive one. BuildSegments walks 16-bit command words and consumes a running index
 * into a flat value array. It collects segment kinds and values and emits a ChildShape each time a
 * kind-8 word closes a path, then replaces Dimensions with the result. ApplyShapeAdjusts pulls
 * width, height, two readers, two adjust values and extra data out of the shape's property table
 * and hands them to Build.
 */
using System;
using System.Collections;
using Spire.Presentation;

internal partial class ShapeGeometry2
{
    private const double UnusedFactor = 2.9088820866572157e-07;
    internal const int EncodedOffset = 11;
    /// <summary>
    /// Equals EncodedBase minus 12, the result of EncodeRange(1024) and of
    /// DecodeLowBits(int.MinValue); larger inputs to either land further below it.
    /// </summary>
    internal const long EncodedMinBound = -27273042329612L;
    /// <summary>
    /// Anchor of the negative band: EncodeRange maps 320–323 to EncodedBase−8 through
    /// EncodedBase−11, while inputs of 1024 and up, and the escaped ints of DecodeLowBits, land at
    /// EncodedBase−12 and below, so the two groups never overlap.
    /// </summary>
    internal const long EncodedBase = -27273042329600L;
    /// <summary>
    /// Equals EncodeRange(327), which is index 0; each step from 328 to 336 adds one, up to this
    /// value plus 9.
    /// </summary>
    internal const long EncodedMaxBound = 27273042316901L;

    public ShapeGeometry2()
    {
    }

    /// <summary>
    /// Stores verticles in Entries, segments in Commands, formulas in Attributes and paths in
    /// Dimensions, and marks the geometry as Custom.
    /// </summary>
    public ShapeGeometry2(Spire.Presentation.ShapeAdjust[] gathers, FormulaTerm[] formulas,
        ShapeGeometry2.GuideDefinition[] verticles, ShapeGeometry2.FillStyle[] segments, ChildShape[] paths,
        ShapeGeometry2.ConnectorInfo max, ShapeGeometry2.ConnectorInfo min)
    {
        this.Adjustments = gathers;
        this.Entries = verticles;
        this.Commands = segments;
        this.Attributes = formulas;
        this.Dimensions = paths;
        this.ShapeKind = ShapeType.Custom;
        // Connectors and EndHandles are only replaced when max is non-null; min is then wrapped
        // even if it is null, so EndHandles can hold a single null entry, and otherwise both stay
        // null on a new instance.
        if (max != null)
        {
            this.Connectors = new ShapeGeometry2.ConnectorInfo[] { max };
            this.EndHandles = new ShapeGeometry2.ConnectorInfo[] { min };
        }
    }

    /// <summary>
    /// Builds one ConnectorInfo for each item counted by ᜃ(), with the low half as the first
    /// argument and the high half as the second; a ᜁ() result other than 4 or 8 gives null rather
    /// than an empty array.
    /// </summary>
    internal static ConnectorInfo[] ReadPoints(DataReader value)
    {
        switch (value.ᜁ())
        {
            case 4:
                {
                    ConnectorInfo[] array = new ConnectorInfo[value.ᜃ()];
                    for (int i = 0; i < value.ᜃ(); i++)
                    {
                        uint packed = value.ᜁ(i);
                        // The cast to short sign-extends the low 16 bits, so 0xFFFF becomes −1,
                        // and DecodeLowBits returns any short value unchanged.
                        array[i] = new ConnectorInfo(DecodeLowBits((int)(short)(packed & 65535u)), DecodeLowBits((int)(short)(packed >> 16)));
                    }
                    return array;
                }
            case 8:
                {
                    ConnectorInfo[] array = new ConnectorInfo[value.ᜃ()];
                    for (int i = 0; i < value.ᜃ(); i++)
                    {
                        ulong packed = value.ᜂ(i);
                        // Each 32-bit half is used as a full int, so a half of 0x80000005 falls
                        // below DecodeLowBits's threshold and becomes EncodedBase − 17.
                        array[i] = new ConnectorInfo(DecodeLowBits((int)(packed & 4294967295UL)), DecodeLowBits((int)(packed >> 32)));
                    }
                    return array;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Uses the same unpacking as ReadPoints but flattens it: item i writes its low half to slot 2i
    /// and its high half to slot 2i+1, so n items yield 2n longs.
    /// </summary>
    internal static long[] ReadCoordinates(DataReader value)
    {
        switch (value.ᜁ())
        {
            case 4:
                {
                    long[] array = new long[value.ᜃ() * 2];
                    for (int i = 0; i < value.ᜃ(); i++)
                    {
                        uint packed = value.ᜁ(i);
                        array[2 * i] = DecodeLowBits((int)(short)(packed & 65535u));
                        array[2 * i + 1] = DecodeLowBits((int)(short)(packed >> 16));
                    }
                    return array;
                }
            case 8:
                {
                    long[] array = new long[value.ᜃ() * 2];
                    for (int i = 0; i < value.ᜃ(); i++)
                    {
                        ulong packed = value.ᜂ(i);
                        array[2 * i] = DecodeLowBits((int)(packed & 4294967295UL));
                        array[2 * i + 1] = DecodeLowBits((int)(packed >> 32));
                    }
                    return array;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Sorts an int into three encoded bands and leaves everything else unchanged; for example,
    /// 1030 gives EncodedBase − 18, 330 gives 27273042316904 and 321 gives EncodedBase − 9.
    /// </summary>
    private static long EncodeRange(int value, ref int maxIndex)
    {
        if (value >= 1024)
        {
            int offset = value - 1024;
            return -27273042329600L - offset - 11L - 1L;
        }
        if (value >= 327 && value < 337)
        {
            int index = value - 327;
            // maxIndex only ever increases, so across calls it reports the largest 327-based index
            // seen.
            if (index > maxIndex)
            {
                maxIndex = index;
            }
            return index + 27273042316900L + 1L;
        }
        // Values below 320, from 324 to 326, and from 337 to 1023 fall through here unchanged.
        if (value < 320 || value > 323)
        {
            return (long)value;
        }
        // 320–323 become slots 7–10; for example, 321 gives slot 8 and so EncodedBase − 9.
        int slot = value - 320 + 7;
        return -27273042329600L - slot - 1L;
    }

    private static long DecodeLowBits(int value)
    {
        // The threshold is int.MinValue + 4096, so only the lowest 4096 ints are remapped;
        // clearing the sign bit leaves 0–4095, which maps to EncodedBase−12 and below.
        if (value < -2147479552)
        {
            int low = value & 2147483647;
            return -27273042329600L - (long)((ulong)((long)low + 11L + 1L));
        }
        return (long)value;
    }

    private static long EncodeNegative(int value)
    {
        // Uses the same formula as DecodeLowBits's remapped branch but on a plain value, so
        // EncodeNegative(5) equals DecodeLowBits(int.MinValue + 5), which is EncodedBase − 17.
        return -27273042329600L - (long)((ulong)((long)value + 11L + 1L));
    }

    /// <summary>
    /// Interprets each command word by its top nibble, copying coordinates out of values through
    /// the shared cursor index into points and recording matching SegmentKind entries. Both lists
    /// are flushed into a ChildShape on each kind-8 word, and any leftover is flushed at the end.
    /// </summary>
    private void BuildSegments(DataReader commands, ArrayList guides, long[] values, long width, long height)
    {
        ArrayList shapes = new ArrayList();
        ArrayList points = new ArrayList((values == null ? 0 : values.Length) + 16);
        // type, fill and stroke describe the path being collected and go back to their defaults
        // after each flush. needsMove forces an opening ᜁ segment with two values before the first
        // drawing command of each path.
        sprⱺ type = sprⱺ.ᜁ;
        bool fill = true;
        bool stroke = true;
        int start = 0;
        int index = 0;
        // position walks the command words and index walks values; each command decides how far
        // index moves.
        int position = 0;
        bool needsMove = true;
        ArrayList segments = new ArrayList();
        if (commands != null && commands.ᜃ() != 0)
        {
            while (position < commands.ᜃ())
            {
                try
                {
                    // position is advanced before anything can throw, so a failing command is
                    // skipped rather than retried.
                    ushort code = (ushort)commands.ᜁ(position++);
                    // The top four bits pick the command kind; kinds 1, 3, 5, 7, 9 and 12–15 match
                    // no case and are read and ignored.
                    byte kind = (byte)(code >> 12);
                    switch (kind)
                    {
                        case 0:
                            {
                                if (needsMove)
                                {
                                    segments.Add(SegmentKind.ᜁ);
                                    AppendValues(points, values, index, 2);
                                    index += 2;
                                    needsMove = false;
                                }
                                // The low 12 bits give a repeat count from 0 to 4095, and each
                                // repeat takes two values; for example, word 0x0003 appends six
                                // values and three ᜂ segments.
                                int count = code & 4095;
                                AppendValues(points, values, index, count * 2);
                                index += count * 2;
                                while (count-- > 0)
                                {
                                    segments.Add(SegmentKind.ᜂ);
                                }
                                break;
                            }
                        case 2:
                            {
                                if (needsMove)
                                {
                                    segments.Add(SegmentKind.ᜁ);
                                    AppendValues(points, values, index, 2);
                                    index += 2;
                                    needsMove = false;
                                }
                                // Each kind-2 repeat consumes six values; for example, 0x2002
                                // takes twelve values and adds two ᜅ segments.
                                int count = code & 4095;
                                AppendValues(points, values, index, count * 6);
                                index += count * 6;
                                while (count-- > 0)
                                {
                                    segments.Add(SegmentKind.ᜅ);
                                }
                                break;
                            }
                        case 4:
                            // Kind 4 always opens a new ᜁ segment with two values, whatever
                            // needsMove says.
                            segments.Add(SegmentKind.ᜁ);
                            AppendValues(points, values, index, 2);
                            index += 2;
                            needsMove = false;
                            break;
                        case 6:
                            // Kind 6 consumes no values and leaves needsMove as it is, so drawing
                            // commands that follow continue without a new opening segment.
                            segments.Add(SegmentKind.ᜀ);
                            break;
                        case 8:
                            // The low nibble selects the path type; 4 keeps whatever type was set
                            // earlier in this path, for instance ᜀ from escape 10.
                            switch (code & 15)
                            {
                                case 1:
                                    type = sprⱺ.ᜃ;
                                    break;
                                case 2:
                                    type = sprⱺ.ᜅ;
                                    break;
                                case 3:
                                    type = sprⱺ.ᜀ;
                                    break;
                                case 4:
                                    break;
                                case 5:
                                    type = sprⱺ.ᜂ;
                                    break;
                                case 6:
                                    type = sprⱺ.ᜄ;
                                    break;
                                default:
                                    type = sprⱺ.ᜁ;
                                    break;
                            }
                            // When bit 8 is set, stroke is off for this path only; fill may
                            // already have been cleared by escape 11 in the same path.
                            stroke = (code & 256) == 0;
                            // Emits the path over every point collected so far; the resets that
                            // follow make each path start with default type, fill and stroke and
                            // require a fresh opening segment.
                            shapes.Add(new ChildShape((SegmentKind[])segments.ToArray(typeof(SegmentKind)), points, 0, points.Count, width, height, type,
                                fill, stroke));
                            type = sprⱺ.ᜁ;
                            fill = true;
                            stroke = true;
                            segments.Clear();
                            points.Clear();
                            start = points.Count;
                            needsMove = true;
                            break;
                        case 10:
                        case 11:
                            {
                                // The low byte is the value count and bits 8–11 are the escape
                                // code; for example, 0xA402 gives escape 4 and count 2.
                                int count = code & 255;
                                byte escape = (byte)((code & 3840) >> 8);
                                switch (escape)
                                {
                                    case 3:
                                    case 4:
                                    case 5:
                                        // A count of 2 reads four values as left, top, right and
                                        // bottom. It adds a ᜁ segment at right and a ComputeValue
                                        // of top and bottom, then a ᜃ segment whose four values
                                        // are two ComputeValue results from ellipseWidth and
                                        // ellipseHeight, then 0 and 21600000. needsMove is not
                                        // changed here.
                                        if (count == 2)
                                        {
                                            long left = values[index++];
                                            long top = values[index++];
                                            long right = values[index++];
                                            long bottom = values[index++];
                                            segments.Add(SegmentKind.ᜁ);
                                            points.Add(right);
                                            points.Add(ComputeValue(guides, global::ShapeKind.ᜂ, top, bottom, 2L));
                                            segments.Add(SegmentKind.ᜃ);
                                            long ellipseWidth = ComputeValue(guides, global::ShapeKind.ᜁ, right, 0L, left);
                                            long ellipseHeight = ComputeValue(guides, global::ShapeKind.ᜁ, bottom, 0L, top);
                                            points.Add(ComputeValue(guides, global::ShapeKind.ᜀ, ellipseWidth, 1L, 2L));
                                            points.Add(ComputeValue(guides, global::ShapeKind.ᜀ, ellipseHeight, 1L, 2L));
                                            points.Add(0L);
                                            points.Add(21600000L);
                                        }
                                        else if (count % 4 == 0)
                                        {
                                            // Each pass reads eight values and lowers count by
                                            // four, so a count of 8 makes two passes over sixteen
                                            // values. The first pass opens with ᜁ when a path is
                                            // pending, and later passes join with ᜂ.
                                            while (count > 0)
                                            {
                                                long left = values[index++];
                                                long top = values[index++];
                                                long right = values[index++];
                                                long bottom = values[index++];
                                                long startX = values[index++];
                                                long startY = values[index++];
                                                long endX = values[index++];
                                                long endY = values[index++];
                                                if (needsMove)
                                                {
                                                    segments.Add(SegmentKind.ᜁ);
                                                    needsMove = false;
                                                }
                                                else
                                                {
                                                    segments.Add(SegmentKind.ᜂ);
                                                }
                                                points.Add(startX);
                                                points.Add(startY);
                                                // The ᜃ segment gets four values: two ComputeValue
                                                // results from arcWidth and arcHeight, then
                                                // startAngle, then a value derived from sweep below.
                                                segments.Add(SegmentKind.ᜃ);
                                                long arcWidth = ComputeValue(guides, global::ShapeKind.ᜁ, right, 0L, left);
                                                long arcHeight = ComputeValue(guides, global::ShapeKind.ᜁ, bottom, 0L, top);
                                                points.Add(ComputeValue(guides, global::ShapeKind.ᜀ, arcWidth, 1L, 2L));
                                                points.Add(ComputeValue(guides, global::ShapeKind.ᜀ, arcHeight, 1L, 2L));
                                                long centerX = ComputeValue(guides, global::ShapeKind.ᜂ, left, right, 2L);
                                                long centerY = ComputeValue(guides, global::ShapeKind.ᜂ, top, bottom, 2L);
                                                long startDeltaX = ComputeValue(guides, global::ShapeKind.ᜁ, startX, 0L, centerX);
                                                long startDeltaY = ComputeValue(guides, global::ShapeKind.ᜁ, startY, 0L, centerY);
                                                long endDeltaX = ComputeValue(guides, global::ShapeKind.ᜁ, endX, 0L, centerX);
                                                long endDeltaY = ComputeValue(guides, global::ShapeKind.ᜁ, endY, 0L, centerY);
                                                long startAngle = ComputeValue(guides, global::ShapeKind.ᜅ, startDeltaX, startDeltaY, 0L);
                                                long endAngle = ComputeValue(guides, global::ShapeKind.ᜅ, endDeltaX, endDeltaY, 0L);
                                                points.Add(startAngle);
                                                long sweep = ComputeValue(guides, global::ShapeKind.ᜁ, endAngle, 0L, startAngle);
                                                // Escape 5 and escapes 3 and 4 put sweep and its
                                                // ComputeValue variant with 21600000 into opposite
                                                // argument slots of the outer ComputeValue call.
                                                if (escape == 5)
                                                {
                                                    points.Add(ComputeValue(guides, global::ShapeKind.ᜃ, sweep, sweep, ComputeValue(guides, global::ShapeKind.ᜁ, sweep, 21600000L, 0L)));
                                                }
                                                else
                                                {
                                                    points.Add(ComputeValue(guides, global::ShapeKind.ᜃ, sweep, ComputeValue(guides, global::ShapeKind.ᜁ, sweep, 0L, 21600000L), sweep));
                                                }
                                                count -= 4;
                                            }
                                        }
                                        else
                                        {
                                            // Any other count throws. The catch below passes the
                                            // exception to sprὲ.ᜀ and parsing resumes at the next
                                            // word with index not advanced.
                                            throw new Exception("不可能的路徑操作：" + code.ToString());
                                        }
                                        break;
                                    // Escapes 10 and 11 consume no values; they only change the
                                    // type or fill of the path being collected.
                                    case 10:
                                        type = sprⱺ.ᜀ;
                                        break;
                                    case 11:
                                        fill = false;
                                        break;
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                    default:
                                        // A count of 0 does nothing. Otherwise the path is opened
                                        // first if needed, so that index − 2 and index − 1 hold a
                                        // start point.
                                        if (count != 0)
                                        {
                                            if (needsMove)
                                            {
                                                segments.Add(SegmentKind.ᜁ);
                                                AppendValues(points, values, index, 2);
                                                index += 2;
                                                needsMove = false;
                                            }
                                            // startX and startY are the last two values consumed,
                                            // while endX and endY only peek at the next pair to
                                            // compute direction; index does not move here.
                                            long startX = values[index - 2];
                                            long startY = values[index - 1];
                                            long endX = values[index];
                                            long endY = values[index + 1];
                                            long deltaX = ComputeValue(guides, global::ShapeKind.ᜁ, endX, 0L, startX);
                                            long deltaY = ComputeValue(guides, global::ShapeKind.ᜁ, endY, 0L, startY);
                                            // Escape 7 uses −1 and every other escape reaching
                                            // here uses +1; sign and −sign are the two choices
                                            // passed to the ComputeValue call that sets direction.
                                            long sign = escape == 7 ? -1L : 1L;
                                            long direction = ComputeValue(guides, global::ShapeKind.ᜃ, ComputeValue(guides, global::ShapeKind.ᜀ, deltaX, deltaY, 1L), sign, -sign);
                                            // Each repeat reads one value pair and adds a ᜅ
                                            // segment with six values: two control pairs, each
                                            // picked by ComputeValue from turn, then the end pair
                                            // itself.
                                            while (count-- > 0)
                                            {
                                                endX = values[index++];
                                                endY = values[index++];
                                                deltaX = ComputeValue(guides, global::ShapeKind.ᜁ, endX, 0L, startX);
                                                deltaY = ComputeValue(guides, global::ShapeKind.ᜁ, endY, 0L, startY);
                                                long turn = ComputeValue(guides, global::ShapeKind.ᜀ, deltaX, deltaY, direction);
                                                long halfX = ComputeValue(guides, global::ShapeKind.ᜀ, deltaX, 1L, 2L);
                                                long halfY = ComputeValue(guides, global::ShapeKind.ᜀ, deltaY, 1L, 2L);
                                                segments.Add(SegmentKind.ᜅ);
                                                points.Add(ComputeValue(guides, global::ShapeKind.ᜃ, turn, startX, ComputeValue(guides, global::ShapeKind.ᜁ, startX, halfX, 0L)));
                                                points.Add(ComputeValue(guides, global::ShapeKind.ᜃ, turn, ComputeValue(guides, global::ShapeKind.ᜁ, startY, halfY, 0L), startY));
                                                points.Add(ComputeValue(guides, global::ShapeKind.ᜃ, turn, ComputeValue(guides, global::ShapeKind.ᜁ, endX, 0L, halfX), endX));
                                                points.Add(ComputeValue(guides, global::ShapeKind.ᜃ, turn, endY, ComputeValue(guides, global::ShapeKind.ᜁ, endY, 0L, halfY)));
                                                points.Add(endX);
                                                points.Add(endY);
                                            }
                                        }
                                        break;
                                }
                                break;
                            }
                    }
                }
                catch (Exception exception)
                {
                    // Errors are caught per command, so one bad word does not stop parsing;
                    // AppendValues may already have added some values before it threw.
                    sprὲ.ᜀ(exception);
                }
            }
        }
        else if (values == null || values.Length < 4)
        {
            // With no command words and a null or short value array, the method returns before
            // assigning Dimensions, so the earlier geometry stays.
            return;
        }
        else
        {
            segments.Capacity = values.Length / 2;
            segments.Add(SegmentKind.ᜁ);
        }
        // start is 0 after every flush, so this emits a final path whenever points remain after
        // the last kind-8 word.
        if (start < points.Count)
        {
            shapes.Add(new ChildShape((SegmentKind[])segments.ToArray(typeof(SegmentKind)), points, 0, points.Count, width, height, type,
                fill, stroke));
        }
        // Dimensions is replaced even when no path was emitted, which leaves it as an empty array.
        this.Dimensions = (ChildShape[])shapes.ToArray(typeof(ChildShape));
    }

    /// <summary>
    /// Copies source[start] through source[start + count − 1] in order. A count of zero or less
    /// adds nothing, and an index past the end throws after the earlier items have been added.
    /// </summary>
    private static void AppendValues(ArrayList target, long[] source, int start, int count)
    {
        int end = start + count;
        while (start < end)
        {
            target.Add(source[start++]);
        }
    }

    /// <summary>
    /// Reads numbered entries from the shape's property table and calls Build. The as casts turn
    /// entries of any other type into null.
    /// </summary>
    internal void ApplyShapeAdjusts(RenderContext context, ShapeContext shape)
    {
        DataReader vertices = shape.ᜄ().ᜆ()[325] as DataReader;
        DataReader segments = shape.ᜄ().ᜆ()[326] as DataReader;
        // Both sizes default to 21600 when entries 322 or 323 are missing or not NumericValue; a
        // present value is converted by the int cast.
        int width = 21600;
        int height = 21600;
        NumericValue measure = shape.ᜄ().ᜆ()[322] as NumericValue;
        if (measure != null)
        {
            width = (int)measure.ᜁ();
        }
        measure = (shape.ᜄ().ᜆ()[323] as NumericValue);
        if (measure != null)
        {
            height = (int)measure.ᜁ();
        }
        AdjustValue firstAdjust = shape.ᜄ().ᜆ()[342] as AdjustValue;
        AdjustValue secondAdjust = shape.ᜄ().ᜆ()[343] as AdjustValue;
        DataReader extraData = shape.ᜄ().ᜆ()[337] as DataReader;
        // The reader from entry 326 is passed before the one from 325.
        this.Build(width, height, segments, vertices,
            firstAdjust, secondAdjust, extraData);
    }

    internal static readonly ShapeGeometry2.FillStyle[] DefaultCommands;

    internal static readonly ColorSchemeData Catalog;

    /// <summary>
    /// Set by the constructor to a one-element array only when a non-null max is supplied.
    /// </summary>
    internal ShapeGeometry2.ConnectorInfo[] Connectors;

    /// <summary>
    /// Filled together with Connectors; its single entry is the min argument, which may be null.
    /// </summary>
    internal ShapeGeometry2.ConnectorInfo[] EndHandles;

    private ShapeGeometry2 BaseGeometry;

    /// <summary>
    /// Starts as an empty array, so code that reads it finds no entries rather than null unless it
    /// is reassigned.
    /// </summary>
    internal ShapeAdjust[] Adjustments = new ShapeAdjust[0];

    /// <summary>
    /// Receives the constructor's verticles argument.
    /// </summary>
    private ShapeGeometry2.GuideDefinition[] Entries;

    /// <summary>
    /// Receives the constructor's segments argument.
    /// </summary>
    internal ShapeGeometry2.FillStyle[] Commands;

    /// <summary>
    /// Receives the constructor's formulas argument.
    /// </summary>
    private FormulaTerm[] Attributes;

    /// <summary>
    /// Set from the constructor's paths argument and replaced by BuildSegments with the ChildShapes
    /// it emits.
    /// </summary>
    private ChildShape[] Dimensions;

    /// <summary>
    /// Starts as None; the parameterized constructor switches it to Custom.
    /// </summary>
    private ShapeType ShapeKind = ShapeType.None;

    private static readonly string[] Labels;

    private static readonly string[] ModeNames;

    internal static readonly string[] ResourceKeys;

    internal static object[] ResourceValues;

    internal static readonly string[] AdjustNameTable;

    private static readonly EnumValueMapper CodecTable;
}
