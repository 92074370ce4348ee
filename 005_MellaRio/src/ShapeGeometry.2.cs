/*
 * Evaluates shape geometry formulas that are stored as long references. Values below
 * -27273042329600 select guide slots, values above 27273042316900 select Entries counted from one,
 * and anything in between is a literal number. ParseIndex turns formula text into such a reference
 * and appends a new SegmentRecord when the text is not yet known. ComputeGuides fills eleven
 * built-in slots from the box size, then resolves the record formulas in repeated passes until no
 * more can be resolved. BuildPaths runs ComputeGuides once and hands the results to each series to
 * build its path. When State is not Custom, the records and series come from a resolved template,
 * and only Entries is held per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using MellaRio.Core.Shapes;
using MellaRio.Core;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core.Spreadsheet.Formulas;

internal class ShapeGeometry
{
    /// <summary>
    /// Entries are per-instance; references above the entry base read their value through abij().
    /// </summary>
    internal Snapshot[] Entries;
    private CoordinateTriple[] coordinates;
    internal AxisLayout[] Geometries;
    private SegmentRecord[] segments;
    private ChartSeriesData[] seriesData;
    /// <summary>
    /// Template geometry returned by StateResolver.unz. BuildPaths and ComputeGuides read segments
    /// and seriesData from it whenever state is not Custom.
    /// </summary>
    private ShapeGeometry resolved;

    internal ValueRange[] PrimaryRanges;

    internal ValueRange[] SecondaryRanges;

    private RenderMode state = RenderMode.Unset;
    internal const int BuiltInGuideCount = 11;
    /// <summary>
    /// Radians per 1/60000 of a degree (π / 10,800,000). Angle operands are scaled by it on the way
    /// in and results are divided by it on the way out, which keeps angles in those units.
    /// </summary>
    private const double AngleToRadians = 2.9088820866572157E-07;
    /// <summary>
    /// Equals GuideBase minus 12, the reference of the first record slot (slot 11). Values between
    /// it and GuideBase name the built-in slots in FormatReference.
    /// </summary>
    internal const long RecordBase = -27273042329612L;
    internal const long GuideBase = -27273042329600L;
    /// <summary>
    /// The smallest reference that selects an entry: it maps to Entries[0].
    /// </summary>
    internal const long EntryBase = 27273042316901L;

    internal static readonly AxisLayout[] EmptyGeometries = new AxisLayout[0];
    /// <summary>
    /// Indexed by built-in slot number when FormatReference names a built-in guide.
    /// </summary>
    internal static readonly string[] BuiltInNames = new string[] { RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5), RecordTableEnumerator.b("왈黔빪랬趯酴ࡖ뭫죞鞘ొ袦신뒢埤", 5) };

    /// <summary>
    /// Turns formula text into a reference. Text that is wholly a signed integer, with optional
    /// spaces before and after the sign, returns that integer. Other text is looked up in indices,
    /// and unknown text is registered as a new record. Empty text returns long.MaxValue, which
    /// FormatReference prints back as "".
    /// </summary>
    internal static long ParseIndex(string text, IDictionary indices, ArrayList records)
    {
        if (text == "")
        {
            return long.MaxValue;
        }
        int start = 0;
        int end = text.Length;
        while ((start < end) && (text[start] == ' '))
        {
            start++;
        }
        int sign = 1;
        if (text[start] == '-')
        {
            start++;
            sign = -1;
            while ((start < end) && (text[start] == ' '))
            {
                start++;
            }
        }
        else if (text[start] == '+')
        {
            start++;
            while ((start < end) && (text[start] == ' '))
            {
                start++;
            }
        }
        long value = 0L;
        char ch;
        // Reads the leading digits. For example, "  -12" skips the spaces, takes the sign and
        // returns -12 below, because the digits reach the end of the text.
        while ((start < end) && (((ch = text[start]) >= '0') && (ch <= '9')))
        {
            value = (value * 10L) + (ch - '0');
            start++;
        }
        if (start >= end)
        {
            return (sign * value);
        }
        object known = indices[text];
        if (known == null)
        {
            // The new record stores the signed leading number and the trailing digits, each
            // replaced by 1 when it is zero. For example, "3abc5" gives 3 and 5, and "abc" gives 1
            // and 1.
            if (value == 0L)
            {
                value = 1L;
            }
            end--;
            long factor = 1L;
            long suffix = 0L;
            while ((start < end) && ((text[end] >= '0') && (text[end] <= '9')))
            {
                suffix += (text[end--] - '0') * factor;
                factor *= 10L;
            }
            if (suffix == 0L)
            {
                suffix = 1L;
            }
            // The slot is reserved before the record is built, so the index is fixed first. The
            // nested ParseIndex("") call returns at once and does not touch records.
            records.Add(null);
            // With one record, known is -12, which becomes the reference -27273042329612.
            // ResolveValue maps that reference to slot 11, the first record slot.
            known = -records.Count - 11;
            indices[text] = known;
            records[records.Count - 1] = new SegmentRecord(text, ContentKind.MultiplyDivide, ParseIndex("", indices, records), sign * value, suffix, true);
        }
        int index = (int) known;
        if (index >= 0)
        {
            // Non-negative stored indices are offset from 27273042316900, so a stored 1 gives the
            // reference of Entries[0].
            return 27273042316900L + index;
        }
        return -27273042329600L + index;
    }

    /// <summary>
    /// Setting the current value or Custom is ignored. Leaving Custom drops this instance's own
    /// tables. Any other change resolves a template and copies its Entries, so adjustments made
    /// here do not change the shared template.
    /// </summary>
    internal RenderMode State
    {
        get
        {
            return this.state;
        }
        set
        {
            if ((this.state == value) || (value == RenderMode.Custom))
            {
                return;
            }
            if (this.state == RenderMode.Custom)
            {
                this.Entries = null;
                this.coordinates = null;
                this.Geometries = EmptyGeometries;
                this.segments = null;
                this.seriesData = null;
                this.PrimaryRanges = null;
                this.SecondaryRanges = null;
            }
            this.state = value;
            this.resolved = StateResolver.unz(this.state);
            if (this.resolved != null)
            {
                this.Entries = CloneEntries(this.resolved.Entries);
            }
        }
    }

    /// <summary>
    /// Returns null when there is no series data. Otherwise the guides are computed once for the
    /// given size and shared by every series' auxc call; the flag each call returns is not used
    /// here.
    /// </summary>
    internal GraphicsPath[] BuildPaths(float left, float top, float width, float height)
    {
        ShapeGeometry source = this;
        if (this.state != RenderMode.Custom)
        {
            source = this.resolved;
        }
        ChartSeriesData[] data = source.seriesData;
        if (data.Length == 0)
        {
            return null;
        }
        GraphicsPath[] pathArray = new GraphicsPath[data.Length];
        PathPoint[] flags;
        double[] values;
        this.ComputeGuides(width, height, out flags, out values);
        for (int i = 0; i < data.Length; i++)
        {
            bool flag;
            pathArray[i] = data[i].auxc(this, values, flags, left, top, width, height, out flag);
        }
        return pathArray;
    }

    internal float Evaluate(double[] values, PathPoint[] flags, long reference)
    {
        PathPoint pointFlags;
        return this.EvaluateTracked(values, flags, reference, out pointFlags);
    }

    /// <summary>
    /// Unlike EvaluateTracked, this returns NaN for a guide slot that is not yet marked Resolved.
    /// ComputeGuides relies on that NaN to put off formulas whose operands are not ready.
    /// </summary>
    private double ResolveValue(double[] values, PathPoint[] flags, long reference, out PathPoint pointFlags)
    {
        pointFlags = PathPoint.None;
        if (reference > 27273042316900L)
        {
            return this.Entries[(((int) (reference - 27273042316900L)) - 1)].abij();
        }
        if (reference >= -27273042329600L)
        {
            return reference;
        }
        // The guide slot is -27273042329601 minus the reference, so -27273042329601 gives slot 0
        // and -27273042329612 gives slot 11.
        int index = (int) ((-27273042329600L - reference) - 1L);
        if ((flags[index] & PathPoint.Resolved) != PathPoint.Resolved)
        {
            return double.NaN;
        }
        pointFlags = flags[index];
        return values[index];
    }

    public ShapeGeometry()
    {
    }

    /// <summary>
    /// Builds a Custom geometry that owns its tables. The range arrays are created only when
    /// primaryRange is given, and each then holds a single element.
    /// </summary>
    public ShapeGeometry(Snapshot[] entries, SegmentRecord[] segments, CoordinateTriple[] coordinates, AxisLayout[] geometries, ChartSeriesData[] seriesData, ValueRange primaryRange, ValueRange secondaryRange)
    {
        this.Entries = entries;
        this.coordinates = coordinates;
        this.Geometries = geometries;
        this.segments = segments;
        this.seriesData = seriesData;
        this.state = RenderMode.Custom;
        if (primaryRange != null)
        {
            this.PrimaryRanges = new ValueRange[] { primaryRange };
            this.SecondaryRanges = new ValueRange[] { secondaryRange };
        }
    }

    internal static Snapshot[] CloneEntries(Snapshot[] source)
    {
        Snapshot[] copies = new Snapshot[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            copies[i] = new Snapshot(source[i]);
        }
        return copies;
    }

    /// <summary>
    /// Converts a stored value in 1/60000 units to a plain number, for example 5400000 to 90.
    /// </summary>
    internal float EvaluateScaled(double[] values, PathPoint[] flags, long reference)
    {
        PathPoint pointFlags;
        return this.EvaluateTracked(values, flags, reference, out pointFlags) / 60000f;
    }

    /// <summary>
    /// Guide slots are read directly, whatever their flags say. Entries are read from one, and any
    /// other reference is returned as a literal float.
    /// </summary>
    internal float EvaluateTracked(double[] values, PathPoint[] flags, long reference, out PathPoint pointFlags)
    {
        pointFlags = PathPoint.None;
        if (reference < -27273042329600L)
        {
            int index = (int) ((-27273042329600L - reference) - 1L);
            pointFlags = flags[index];
            return (float) values[index];
        }
        if (reference > 27273042316900L)
        {
            return this.Entries[(((int) (reference - 27273042316900L)) - 1)].abij();
        }
        return (float) reference;
    }

    internal void ComputeGuides(float width, float height, out PathPoint[] pointFlags, out double[] guideValues)
    {
        ShapeGeometry source = this;
        if (this.state != RenderMode.Custom)
        {
            source = this.resolved;
        }
        SegmentRecord[] records = source.segments;
        // Slots 0 to 10 are built in and the record formulas follow from slot 11. Slot 0 is
        // 21600000, a full circle in 1/60000 degree. Slots 1 to 6 hold the width, the height, the
        // smaller and larger of the two, and half the width and height. Slots 7 to 10 hold the box
        // edges, tagged with Left, Top, Right and Bottom.
        guideValues = new double[records.Length + 11];
        pointFlags = new PathPoint[records.Length + 11];
        pointFlags[7] = PathPoint.Left;
        pointFlags[8] = PathPoint.Top;
        pointFlags[9] = PathPoint.Right;
        pointFlags[10] = PathPoint.Bottom;
        int firstPending = 0;
        for (int i = 0; i < 11; i++)
        {
            pointFlags[i] |= PathPoint.Resolved;
        }
        guideValues[0] = 21600000.0;
        guideValues[1] = width;
        guideValues[2] = height;
        guideValues[3] = (width > height) ? height : width;
        guideValues[4] = (width > height) ? width : height;
        guideValues[5] = width / 2f;
        guideValues[6] = height / 2f;
        guideValues[7] = 0.0;
        guideValues[8] = 0.0;
        guideValues[9] = width;
        guideValues[10] = height;
        // Starts above zero only so that the first pass runs. Each later pass starts at the lowest
        // formula put off in the pass before. If guide 11 needs guide 12, the first pass computes
        // 12 and puts off 11, and the second pass computes 11. A cycle ends the loop once a pass
        // computes nothing, and its slots stay unresolved.
        int evaluated = 10;
        while ((evaluated > 0) && (firstPending < guideValues.Length))
        {
            int start = firstPending;
            firstPending = guideValues.Length;
            evaluated = 0;
            for (int index = Math.Max(start, 11); index < guideValues.Length; index++)
            {
                if ((pointFlags[index] & PathPoint.Resolved) == PathPoint.Resolved)
                {
                    continue;
                }
                SegmentRecord record = records[index - 11];
                PathPoint firstFlags;
                PathPoint secondFlags;
                PathPoint thirdFlags;
                double first = this.ResolveValue(guideValues, pointFlags, record.kix, out firstFlags);
                double second = this.ResolveValue(guideValues, pointFlags, record.kiy, out secondFlags);
                double third = this.ResolveValue(guideValues, pointFlags, record.kiz, out thirdFlags);
                if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third))
                {
                    if (index < firstPending)
                    {
                        firstPending = index;
                    }
                    continue;
                }
                switch (record.kiw)
                {
                    case ContentKind.MultiplyDivide:
                        guideValues[index] = (first * second) / third;
                        break;

                    case ContentKind.AddSubtract:
                        guideValues[index] = (first + second) - third;
                        break;

                    case ContentKind.AddDivide:
                        guideValues[index] = (first + second) / third;
                        break;

                    case ContentKind.IfElse:
                        guideValues[index] = (first > 0.0) ? second : third;
                        break;

                    case ContentKind.Abs:
                        guideValues[index] = Math.Abs(first);
                        break;

                    case ContentKind.ArcTan2:
                        guideValues[index] = Math.Atan2(second, first) / AngleToRadians;
                        break;

                    case ContentKind.CosArcTan2:
                        guideValues[index] = first * Math.Cos(Math.Atan2(third, second));
                        break;

                    case ContentKind.Cos:
                        guideValues[index] = first * Math.Cos(second * AngleToRadians);
                        break;

                    case ContentKind.Max:
                        guideValues[index] = Math.Max(first, second);
                        break;

                    case ContentKind.Min:
                        guideValues[index] = Math.Min(first, second);
                        break;

                    case ContentKind.Mod:
                        guideValues[index] = Math.Sqrt(((first * first) + (second * second)) + (third * third));
                        break;

                    case ContentKind.Pin:
                        // When the first operand exceeds the second, the result is the first;
                        // otherwise it is the smaller of the second and third.
                        guideValues[index] = (first > second) ? first : ((second > third) ? third : second);
                        break;

                    case ContentKind.SinArcTan2:
                        guideValues[index] = first * Math.Sin(Math.Atan2(third, second));
                        break;

                    case ContentKind.Sin:
                        guideValues[index] = first * Math.Sin(second * AngleToRadians);
                        break;

                    case ContentKind.Sqrt:
                        guideValues[index] = Math.Sqrt(first);
                        break;

                    case ContentKind.Tan:
                        guideValues[index] = first * Math.Tan(second * AngleToRadians);
                        break;

                    case ContentKind.Value:
                        guideValues[index] = first;
                        break;
                }
                // The result takes the union of its operands' flags, so each guide records which
                // box edges it depends on.
                pointFlags[index] = firstFlags | secondFlags | thirdFlags | PathPoint.Resolved;
                evaluated++;
            }
        }
    }

    /// <summary>
    /// Converts a reference back to text. Built-in slots return their name, records return their
    /// own text, long.MaxValue returns "", entries return abig, and literals are written with
    /// XmlConvert as invariant integers.
    /// </summary>
    internal static string FormatReference(long reference, SegmentRecord[] records, Snapshot[] entries)
    {
        if (reference < -27273042329600L)
        {
            if (reference > -27273042329612L)
            {
                return BuiltInNames[(int) (-27273042329601L - reference)];
            }
            return records[(int) (-27273042329612L - reference)].kje();
        }
        if (reference > 27273042316900L)
        {
            if (reference == long.MaxValue)
            {
                return "";
            }
            return entries[(((int) (reference - 27273042316900L)) - 1)].abig;
        }
        return XmlConvert.ToString((int) reference);
    }
}
