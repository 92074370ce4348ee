/*
 * Holds a shape model made of sheet values, guide formulas and paths, and evaluates it for a given
 * size. References are packed into one long range: values below ArrayRefBase point at computed
 * guide slots, values from ArrayRefBase up to ExternalRefBase minus one are literal numbers, and
 * larger values index the sheets array. ParseReference builds such references from text,
 * ComputeGuides fills the slot table for a width and height, and BuildPaths hands that table to
 * each path. When Kind is not Custom, guides and paths come from a template while sheet values
 * stay in this instance.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorkbookModel
{
    /// <summary>
    /// Set by the Kind setter; when Kind is not Custom, BuildPaths and ComputeGuides read paths and
    /// guides from it instead of from this instance.
    /// </summary>
    private WorkbookModel template;
    internal NamedValue[] sheets;
    private ArcAnchor[] anchors;
    internal ArcDefinition[] arcs;
    private FormulaToken3[] guides;
    private ShapePath[] paths;
    internal FieldPair[] anchorsStart;
    internal FieldPair[] anchorsEnd;
    internal static readonly ArcDefinition[] EmptyTables;
    internal static readonly string[] BuiltinNames;
    /// <summary>
    /// Number of fixed slots at the front of the value table filled by ComputeGuides; guide formula
    /// i lives in slot i plus this offset.
    /// </summary>
    internal const int IndexOffset = 11;
    internal const long NameRefLimit = -27273042329612L;
    internal const long ArrayRefBase = -27273042329600L;
    internal const long ExternalRefBase = 27273042316901L;
    private const double AngleUnit = 2.9088820866572157E-07;
    /// <summary>
    /// Turns text into a packed reference. Empty text gives long.MaxValue, and text that is only an
    /// optional sign and digits gives that signed number, so "-5" yields -5. Any other text is
    /// looked up whole in names; an unseen name is registered once as a new MultiplyDivide token
    /// and cached, so repeating the same text reuses its entry.
    /// </summary>
    internal static long ParseReference(string text, IDictionary names, ArrayList tokens)
    {
        if (text == "")
        {
            return long.MaxValue;
        }
        int start = 0;
        int end = text.Length;
        while (start < end && text[start] == ' ')
        {
            start++;
        }
        int sign = 1;
        char first = text[start];
        if (first == '-' || first == '+')
        {
            start++;
            if (first == '-')
            {
                sign = -1;
            }
            while (start < end && text[start] == ' ')
            {
                start++;
            }
        }
        long number = 0L;
        for (; start < end; start++)
        {
            char c = text[start];
            if (c < '0' || c > '9')
            {
                break;
            }
            number = number * 10L + (c - '0');
        }
        if (start >= end)
        {
            return sign * number;
        }
        object entry = names[text];
        if (entry == null)
        {
            // Leading digits default to 1 when absent, as does the trailing digit run below; for
            // "3ab20" the number is 3 and the suffix 20.
            if (number == 0L)
            {
                number = 1L;
            }
            int last = end - 1;
            long multiplier = 1L;
            long suffix = 0L;
            // The scan stops before start, so digits already consumed as the leading number are
            // never counted again in the suffix.
            while (start < last && text[last] >= '0' && text[last] <= '9')
            {
                suffix += (text[last] - '0') * multiplier;
                last--;
                multiplier *= 10L;
            }
            if (suffix == 0L)
            {
                suffix = 1L;
            }
            // A placeholder is added first so Count already includes the new slot; with one token
            // the entry is -12, which maps to ArrayRefBase - 12 and resolves to value slot 11, the
            // first guide slot.
            tokens.Add(null);
            entry = -tokens.Count - IndexOffset;
            names[text] = entry;
            tokens[tokens.Count - 1] = new FormulaToken3(text, PathCommandKind.MultiplyDivide, ParseReference("", names, tokens), sign * number, suffix, true);
        }
        // A non-negative entry n becomes ExternalRefBase - 1 + n, which ResolveOperand reads as
        // sheets[n - 1]; a negative entry is added to ArrayRefBase.
        int index = (int)entry;
        if (index >= 0)
        {
            return ExternalRefBase - 1L + index;
        }
        return ArrayRefBase + index;
    }

    /// <summary>
    /// Setting Custom or the current kind is ignored. Leaving Custom discards the custom tables,
    /// then the template for the new kind is fetched and, if present, its sheets are rebuilt into a
    /// new array held by this instance.
    /// </summary>
    internal RenderMode2 Kind
    {
        get
        {
            return kind;
        }
        set
        {
            if (kind == value || value == RenderMode2.Custom)
            {
                return;
            }
            if (kind == RenderMode2.Custom)
            {
                sheets = null;
                anchors = null;
                arcs = EmptyTables;
                guides = null;
                paths = null;
                anchorsStart = null;
                anchorsEnd = null;
            }
            kind = value;
            template = ModelFactory.Create(kind);
            if (template != null)
            {
                sheets = CloneSheets(template.sheets);
            }
        }
    }

    public WorkbookModel()
    {
    }

    /// <summary>
    /// Builds a Custom model from explicit tables; the anchor pair arrays are created only when
    /// start is non-null, and end is then wrapped as given.
    /// </summary>
    public WorkbookModel(NamedValue[] sheets, FormulaToken3[] guides, ArcAnchor[] anchors, ArcDefinition[] arcs, ShapePath[] paths, FieldPair start, FieldPair end)
    {
        this.sheets = sheets;
        this.anchors = anchors;
        this.arcs = arcs;
        this.guides = guides;
        this.paths = paths;
        kind = RenderMode2.Custom;
        if (start != null)
        {
            anchorsStart = new FieldPair[1] { start };
            anchorsEnd = new FieldPair[1] { end };
        }
    }

    /// <summary>
    /// Allocates a new array of the same length holding a new NamedValue built from each source
    /// entry; source must be non-null.
    /// </summary>
    internal static NamedValue[] CloneSheets(NamedValue[] source)
    {
        NamedValue[] copy = new NamedValue[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            copy[i] = new NamedValue(source[i]);
        }
        return copy;
    }

    /// <summary>
    /// Returns null when there are no paths. The guide table is computed once for the given size
    /// and shared by every path, while this instance, not the template, is passed so sheet values
    /// come from here.
    /// </summary>
    internal System.Drawing.Drawing2D.GraphicsPath[] BuildPaths(float left, float top, float width, float height)
    {
        WorkbookModel source = this;
        if (kind != RenderMode2.Custom)
        {
            source = template;
        }
        ShapePath[] sourcePaths = source.paths;
        if (sourcePaths.Length == 0)
        {
            return null;
        }
        System.Drawing.Drawing2D.GraphicsPath[] result = new System.Drawing.Drawing2D.GraphicsPath[sourcePaths.Length];
        CellFlags2[] flags;
        double[] values;
        ComputeGuides(width, height, out flags, out values);
        for (int i = 0; i < sourcePaths.Length; i++)
        {
            bool ignored;
            result[i] = sourcePaths[i].BuildPath(this, values, flags, left, top, width, height, out ignored);
        }
        return result;
    }

    /// <summary>
    /// Returns sheet values and literals directly. For a slot reference it returns NaN until that
    /// slot is flagged Evaluated, which ComputeGuides treats as a dependency still pending;
    /// otherwise it also hands back the slot's flags. For example ArrayRefBase - 8 maps to slot 7,
    /// the left edge, with flag Left.
    /// </summary>
    private double ResolveOperand(double[] values, CellFlags2[] flags, long reference, out CellFlags2 resultFlags)
    {
        resultFlags = CellFlags2.None;
        if (reference > ExternalRefBase - 1L)
        {
            return sheets[(int)(reference - ExternalRefBase)].GetValue();
        }
        if (reference >= ArrayRefBase)
        {
            return reference;
        }
        int index = (int)(ArrayRefBase - reference - 1L);
        if ((flags[index] & CellFlags2.Evaluated) != CellFlags2.Evaluated)
        {
            return double.NaN;
        }
        resultFlags = flags[index];
        return values[index];
    }

    /// <summary>
    /// Same lookup as ResolveSingle, with the result divided by 60000.
    /// </summary>
    internal float ResolveScaled(double[] values, CellFlags2[] flags, long reference)
    {
        CellFlags2 ignored;
        return ResolveSingle(values, flags, reference, out ignored) / 60000f;
    }

    internal float ResolveSingle(double[] values, CellFlags2[] flags, long reference)
    {
        CellFlags2 ignored;
        return ResolveSingle(values, flags, reference, out ignored);
    }

    /// <summary>
    /// Uses the same ranges as ResolveOperand but reads slots without checking the Evaluated flag,
    /// narrowing the value to float.
    /// </summary>
    internal float ResolveSingle(double[] values, CellFlags2[] flags, long reference, out CellFlags2 resultFlags)
    {
        resultFlags = CellFlags2.None;
        if (reference < ArrayRefBase)
        {
            int index = (int)(ArrayRefBase - reference - 1L);
            resultFlags = flags[index];
            return (float)values[index];
        }
        if (reference > ExternalRefBase - 1L)
        {
            return sheets[(int)(reference - ExternalRefBase)].GetValue();
        }
        return reference;
    }

    /// <summary>
    /// Fills slots 0 to 10 with fixed size values and then evaluates each guide formula into the
    /// slots after them, returning both tables.
    /// </summary>
    internal void ComputeGuides(float width, float height, out CellFlags2[] flags, out double[] values)
    {
        WorkbookModel source = this;
        if (kind != RenderMode2.Custom)
        {
            source = template;
        }
        FormulaToken3[] formulas = source.guides;
        values = new double[formulas.Length + IndexOffset];
        flags = new CellFlags2[formulas.Length + IndexOffset];
        // Edge slots carry a side flag that spreads to every guide computed from them, since each
        // result ORs its operands' flags.
        flags[7] = CellFlags2.Left;
        flags[8] = CellFlags2.Top;
        flags[9] = CellFlags2.Right;
        flags[10] = CellFlags2.Bottom;
        for (int i = 0; i < IndexOffset; i++)
        {
            flags[i] |= CellFlags2.Evaluated;
        }
        values[0] = 21600000.0;
        values[1] = width;
        values[2] = height;
        // Slot 3 is the smaller and slot 4 the larger side: width 200 and height 100 give 100 and
        // 200, with centres 100 and 50 in slots 5 and 6.
        values[3] = width > height ? height : width;
        values[4] = width > height ? width : height;
        values[5] = width / 2f;
        values[6] = height / 2f;
        values[7] = 0.0;
        values[8] = 0.0;
        values[9] = width;
        values[10] = height;
        // Evaluation repeats in passes: each pass handles guides whose operands are ready, using
        // results from earlier in the same pass, and defers the rest. The next pass starts at the
        // lowest deferred slot. The loop ends when nothing is deferred or a pass evaluates
        // nothing, so guides in a reference cycle stay unevaluated. evaluatedCount starts nonzero
        // only to enter the loop.
        int firstPending = 0;
        int evaluatedCount = 10;
        while (evaluatedCount > 0 && firstPending < values.Length)
        {
            int previousPending = firstPending;
            // Reset so that if no guide is deferred in this pass, the loop condition fails and
            // evaluation stops.
            firstPending = values.Length;
            evaluatedCount = 0;
            for (int i = Math.Max(previousPending, IndexOffset); i < values.Length; i++)
            {
                if ((flags[i] & CellFlags2.Evaluated) == CellFlags2.Evaluated)
                {
                    continue;
                }
                FormulaToken3 token = formulas[i - IndexOffset];
                CellFlags2 firstFlags;
                CellFlags2 secondFlags;
                CellFlags2 thirdFlags;
                double first = ResolveOperand(values, flags, token.Value, out firstFlags);
                double second = ResolveOperand(values, flags, token.SecondValue, out secondFlags);
                double third = ResolveOperand(values, flags, token.ThirdValue, out thirdFlags);
                // An operand resolving to NaN defers this guide to a later pass, where it is
                // retried once its inputs are set.
                if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third))
                {
                    if (i < firstPending)
                    {
                        firstPending = i;
                    }
                    continue;
                }
                switch (token.Kind)
                {
                case PathCommandKind.MultiplyDivide:
                    values[i] = first * second / third;
                    break;
                case PathCommandKind.AddSubtract:
                    values[i] = first + second - third;
                    break;
                case PathCommandKind.AddDivide:
                    values[i] = (first + second) / third;
                    break;
                case PathCommandKind.IfElse:
                    values[i] = first > 0.0 ? second : third;
                    break;
                case PathCommandKind.Abs:
                    values[i] = Math.Abs(first);
                    break;
                case PathCommandKind.ArcTan:
                    // Angle operands are multiplied by AngleUnit before the trigonometric call and
                    // ArcTan divides its result by it, so stored angles use one scaled unit in
                    // both directions.
                    values[i] = Math.Atan2(second, first) / AngleUnit;
                    break;
                case PathCommandKind.CosArcTan:
                    values[i] = first * Math.Cos(Math.Atan2(third, second));
                    break;
                case PathCommandKind.Cos:
                    values[i] = first * Math.Cos(second * AngleUnit);
                    break;
                case PathCommandKind.Max:
                    values[i] = Math.Max(first, second);
                    break;
                case PathCommandKind.Min:
                    values[i] = Math.Min(first, second);
                    break;
                case PathCommandKind.Mod:
                    values[i] = Math.Sqrt(first * first + second * second + third * third);
                    break;
                case PathCommandKind.Pin:
                    values[i] = first > second ? first : (second > third ? third : second);
                    break;
                case PathCommandKind.SinArcTan:
                    values[i] = first * Math.Sin(Math.Atan2(third, second));
                    break;
                case PathCommandKind.Sin:
                    values[i] = first * Math.Sin(second * AngleUnit);
                    break;
                case PathCommandKind.Sqrt:
                    values[i] = Math.Sqrt(first);
                    break;
                case PathCommandKind.Tan:
                    values[i] = first * Math.Tan(second * AngleUnit);
                    break;
                case PathCommandKind.Value:
                    values[i] = first;
                    break;
                }
                // A kind not matched above leaves the slot at 0, but it is still marked Evaluated
                // and counted.
                flags[i] = firstFlags | secondFlags | thirdFlags | CellFlags2.Evaluated;
                evaluatedCount++;
            }
        }
    }

    /// <summary>
    /// Reverses ParseReference: ArrayRefBase - 1 down to ArrayRefBase - 11 give the fixed slot
    /// names, ArrayRefBase - 12 and below give token names starting at tokens[0], the literal range
    /// gives its decimal text, larger values give a sheet name, and long.MaxValue gives empty text.
    /// </summary>
    internal static string FormatReference(long reference, FormulaToken3[] tokens, NamedValue[] names)
    {
        if (reference < ArrayRefBase)
        {
            if (reference > NameRefLimit)
            {
                return BuiltinNames[(int)(ArrayRefBase - 1L - reference)];
            }
            return tokens[(int)(NameRefLimit - reference)].GetName();
        }
        if (reference <= ExternalRefBase - 1L)
        {
            return XmlConvert.ToString((int)reference);
        }
        if (reference != long.MaxValue)
        {
            return names[(int)(reference - ExternalRefBase)].Name;
        }
        return "";
    }

    /// <summary>
    /// Starts as None, so the first assignment of a different non-custom kind loads a template.
    /// </summary>
    private RenderMode2 kind = RenderMode2.None;

    /// <summary>
    /// EmptyTables is the shared zero-length arcs array used when Kind leaves Custom, and
    /// BuiltinNames holds one name per fixed slot, matching IndexOffset.
    /// </summary>
    static WorkbookModel()
    {
        EmptyTables = new ArcDefinition[0];
        BuiltinNames = new string[11] { "", "", "", "", "", "", "", "", "", "", "" };
    }
}
