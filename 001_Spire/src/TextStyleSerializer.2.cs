/*
 * Converts paragraph and text-range formatting between object properties and flat key/value
 * strings. On the read side, the Apply* methods fetch a value per key from a PropertySource
 * through scy and parse it with ValueScanner, falling back mostly to NaN or -1 when the key is
 * missing. On the write side, the Build* methods fill a SortedList through the Store* helpers, and
 * FormatAttributes joins it into one space-separated key="value" string. The fill, line, color and
 * gradient helpers serve both directions and build their keys by appending suffixes such as
 * ":fill" or ":gsLst" to a prefix the caller passes in. Enumerated values travel as names through
 * the NamedIndexList tables.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class TextStyleSerializer
{
    /// <summary>
    /// Characters that Quote must escape. Text containing none of them is only wrapped in single
    /// quotes.
    /// </summary>
    private static readonly char[] EscapedChars = new char[] { '\'', '\\', '\n' };
    /// <summary>
    /// In each NamedIndexList below, the integer from IndexOf is cast straight to an enum on read,
    /// and NameAt turns the enum value back into a name on write, so each table's mapping must line
    /// up with the enum it serves.
    /// </summary>
    static readonly NamedIndexList RightToLeftNames = new NamedIndexList(-1, true, new string[] { "ctr", "just", "dist" });
    static readonly NamedIndexList AlignmentNames = new NamedIndexList(-1, true, new string[] { "ctr", "just", "justLow", "r", "l" });
    static readonly NamedIndexList HangingPunctuationNames = new NamedIndexList(0, true, new string[] { "punctLvl2", "punctLvl1" });
    static readonly NamedIndexList FillTypeNames = new NamedIndexList(1, true, new string[] { "grpFill", "solidFill" });
    static readonly NamedIndexList SchemeColorNames = new NamedIndexList(0, true, new string[] { "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "bg1", "bg2", "dk1", "dk2", "folHlink", "hlink", "lt1", "lt2", "phClr", "tx1", "tx2" });
    static readonly NamedIndexList GradientShapeNames = new NamedIndexList(0, true, new string[] { "circle", "linear", "rect", "shape" });
    static readonly NamedIndexList ScaledNames = new NamedIndexList(0, true, new string[] { "0", "1" });
    static readonly NamedIndexList DashStyleNames = new NamedIndexList(0, true, new string[] { "dash", "dot", "dashDot", "lgDash", "lgDashDot", "lgDashDotDot", "sysDash", "sysDashDot", "sysDashDotDot", "sysDot", "solid" });
    static readonly NamedIndexList JoinStyleNames = new NamedIndexList(0, true, new string[] { "bevel", "miter", "round" });
    static readonly NamedIndexList CapStyleNames = new NamedIndexList(0, true, new string[] { "flat", "sq", "rnd" });
    static readonly NamedIndexList LineStyleNames = new NamedIndexList(0, true, new string[] { "default", "thickBetweenThin", "thickThin", "thinThick", "thin" });
    static readonly NamedIndexList PenAlignmentNames = new NamedIndexList(0, true, new string[] { "ctr", "in" });
    static readonly NamedIndexList BaselineNames = new NamedIndexList(0, true, new string[] { "base", "sub1", "sub2", "super1", "super2", "subscript", "subscript40000", "superscript", "super40000" });
    static readonly NamedIndexList TabAlignmentNames = new NamedIndexList(0, true, new string[] { "center", "decimal", "left", "right" });
    /// <summary>
    /// Fills A_1 from A_0's "a:" keys. Missing measures become NaN and missing or unrecognised enum
    /// names become -1. A_2 scales tab positions given as plain numbers; the tab list is parsed
    /// last and is skipped when "a:tab" is absent.
    /// </summary>
    public static void ApplyParagraphProperties(PropertySource A_0, Spire.Presentation.TextParagraphProperties A_1, float A_2)
    {
        A_1.SpaceBefore = ReadMeasure(A_0, "a:spcBef", float.NaN);
        A_1.LineSpacing = ReadSpacing(A_0, "a:lnSpc", float.NaN);
        A_1.SpaceAfter = ReadMeasure(A_0, "a:spcAft", float.NaN);
        A_1.Indent = ReadMeasure(A_0, "a:indent", float.NaN);
        A_1.LeftMargin = ReadMeasure(A_0, "a:marL", float.NaN);
        A_1.RightMargin = ReadMeasure(A_0, "a:marR", float.NaN);
        A_1.Alignment = (TextAlignmentType)ReadIndex(A_0, "a:algn", AlignmentNames, -1);
        A_1.RightToLeft = (TriState)ReadIndex(A_0, "a:rtl", RightToLeftNames, -1);
        A_1.HangingPunctuation = (TriState)ReadIndex(A_0, "a:hangingPunct", HangingPunctuationNames, -1);
        string c = A_0.scy("a:tab");
        if (null == c)
        {
            return;
        }
        // Tab stops are appended with this alignment until an alignment token changes it, so stops
        // before the first token are Left.
        TabAlignmentType a = TabAlignmentType.Left;
        ValueScanner d = new ValueScanner(c);
        CaseInsensitiveComparer g = CaseInsensitiveComparer.DefaultInvariant;
        while (true)
        {
            // p is taken before the first reading and passed back to hii before each later
            // reading, so all three attempts start from the same point in the tab string.
            int p = d.hih();
            float f = d.hij(float.NaN);
            if (!float.IsNaN(f))
            {
                // A number read by hij is scaled by A_2/100. For example, A_2 = 720 and f = 50
                // give a position of 360.
                A_1.TabStopsList.Append(new TabStop(A_2 / 100d * f, a));
                continue;
            }
            d.hii(p);
            // When the first attempt gives no number, hik is tried, and its result is used as the
            // position unscaled.
            float h = d.hik(float.NaN);
            if (!float.IsNaN(h))
            {
                A_1.TabStopsList.Append(new TabStop(h, a));
                continue;
            }
            d.hii(p);
            string e = d.hik();
            // A null or empty token is the only way out of the loop, so the tab list ends when the
            // scanner yields no more tokens.
            if (e == null || e == "")
            {
                return;
            }
            // The tokens are compared case-insensitively. A token other than l, ctr, r or dec
            // changes nothing, and the loop goes on to the next item.
            if (0 == g.Compare(e, "l"))
            {
                a = TabAlignmentType.Left;
            }
            else if (0 == g.Compare(e, "ctr"))
            {
                a = TabAlignmentType.Center;
            }
            else if (0 == g.Compare(e, "r"))
            {
                a = TabAlignmentType.Right;
            }
            else if (0 == g.Compare(e, "dec"))
            {
                a = TabAlignmentType.Decimal;
            }
        }
    }
    /// <summary>
    /// Fills A_1 from A_0's run-level "a:" keys: fonts, size, bold, italic, underline or strike,
    /// language, highlight fill and the super- or subscript distance. Keys that are absent mostly
    /// leave NaN or TriState.Null.
    /// </summary>
    public static void ApplyRangeProperties(PropertySource A_0, DefaultTextRangeProperties A_1)
    {
        string d;
        CaseInsensitiveComparer c = CaseInsensitiveComparer.DefaultInvariant;
        string[] y = ReadStringList(A_0, "a:latin");
        string[] x = ReadStringList(A_0, "a:ea");
        string[] i = ReadStringList(A_0, "a:cs");
        string[] z = ReadStringList(A_0, "a:sym");

        // Only the first name in each font list is used. The Latin font falls back to the first
        // "a:sym" name when "a:latin" is missing or empty.
        if (y != null && y.Length > 0)
        {
            A_1.LatinFont = new TextFont(y[0]);
        }
        else if (z != null && z.Length > 0)
        {
            A_1.LatinFont = new TextFont(z[0]);
        }
        if (x != null && x.Length > 0)
        {
            A_1.EastAsianFont = new TextFont(x[0]);
        }
        if (i != null && i.Length > 0)
        {
            A_1.ComplexScriptFont = new TextFont(i[0]);
        }
        A_1.FontHeight = ReadMeasure(A_0, "a:sz", float.NaN);

        d = A_0.scy("a:i");
        if (d == null)
        {
            A_1.IsItalic = TriState.Null;
        }
        else if (c.Compare(d, "0") == 0)
        {
            A_1.IsItalic = TriState.False;
        }
        else if (c.Compare(d, "1") == 0 || c.Compare(d, "True") == 0)
        {
            A_1.IsItalic = TriState.True;
        }
        else
        {
            A_1.IsItalic = TriState.Null;
        }

        d = A_0.scy("a:b");
        if (d == null)
        {
            A_1.IsBold = TriState.Null;
        }
        else
        {
            ValueScanner a = new ValueScanner(d);
            a.hiq();
            // After hiq, a leading digit means a numeric weight. hij returns int.MinValue when no
            // number is read, which maps to Null. Otherwise 700 and above is bold: "400" gives
            // False and "700" gives True.
            if (a.hir() >= '0' && a.hir() <= '9')
            {
                int e = a.hij(int.MinValue);
                if (e == int.MinValue)
                {
                    A_1.IsBold = TriState.Null;
                }
                else if (e < 700)
                {
                    A_1.IsBold = TriState.False;
                }
                else
                {
                    A_1.IsBold = TriState.True;
                }
            }
            else
            {
                // A non-numeric value is read as a word. "True" or "bold" give True, "False" or
                // "normal" give False, and anything else gives Null.
                string w = a.hik();
                if (c.Compare(w, "True") == 0 || c.Compare(w, "bold") == 0)
                {
                    A_1.IsBold = TriState.True;
                }
                else if (c.Compare(w, "False") == 0 || c.Compare(w, "normal") == 0)
                {
                    A_1.IsBold = TriState.False;
                }
                else
                {
                    A_1.IsBold = TriState.Null;
                }
            }
        }

        d = A_0.scy("a:u");
        if (d != null)
        {
            string u = new ValueScanner(d).hik();
            // "sngStrike" sets strikethrough and "sng" sets underline. Any other value leaves both
            // properties as they were.
            if (c.Compare(u, "sngStrike") == 0)
            {
                A_1.TextStrikethroughType = TextStrikethroughType.Single;
            }
            else if (c.Compare(u, "sng") == 0)
            {
                A_1.TextUnderlineType = TextUnderlineType.Single;
            }
        }

        d = A_0.scy("a:minSz");
        if (d != null)
        {
            A_1.FontMinSize = new ValueScanner(d).hik(float.NaN);
        }

        d = A_0.scy("a:lang");
        if (d != null)
        {
            A_1.Language = d;
        }

        // The "a:hlinkClick" and "a:highlight" prefixes are expanded by the helpers into keys such
        // as "a:highlight:fill".
        ApplyLineFormat(A_0, "a:hlinkClick", A_1.TextLineFormat);
        ApplyFill(A_0, "a:highlight", A_1.Fill);
        // A plain "a:solidFill" value is used only when the highlight keys left the fill
        // UnDefined, so the highlight fill takes precedence.
        if (A_1.Fill.FillType == FillFormatType.UnDefined && A_0.scz("a:solidFill"))
        {
            A_1.Fill.FillType = FillFormatType.Solid;
            new ValueScanner(A_0.scy("a:solidFill")).hij(A_1.Fill.SolidColor);
        }

        // "a:super" wins over "a:sub", and either one returns before "a:baseline" is looked at. A
        // subscript amount is stored negated, so "a:sub" = 25 gives -25.
        float s = ReadNumber(A_0, "a:super", float.NaN);
        if (!float.IsNaN(s))
        {
            A_1.ScriptDistance = s;
            return;
        }
        s = ReadNumber(A_0, "a:sub", float.NaN);
        if (!float.IsNaN(s))
        {
            A_1.ScriptDistance = -s;
            return;
        }
        int f = ReadIndex(A_0, "a:baseline", BaselineNames, -1);
        // The BaselineNames index picks a fixed distance. -1 (missing or unknown) and 0 give NaN,
        // 1 gives 0, 3 gives 20, 4 gives -25, 5 gives 30, and 2, 6, 7 and 8 give 40.
        switch (f)
        {
            case -1:
            case 0:
                A_1.ScriptDistance = float.NaN;
                break;
            case 1:
                A_1.ScriptDistance = 0f;
                break;
            case 2:
            case 6:
            case 7:
            case 8:
                A_1.ScriptDistance = 40f;
                break;
            case 3:
                A_1.ScriptDistance = 20f;
                break;
            case 4:
                A_1.ScriptDistance = -25f;
                break;
            case 5:
                A_1.ScriptDistance = 30f;
                break;
        }
    }
    /// <summary>
    /// Writes A_0's paragraph properties as key="value" pairs. Any value equal to its default (NaN
    /// or -1) is left out, and null is returned when nothing remains.
    /// </summary>
    public static string BuildParagraphValue(Spire.Presentation.TextParagraphProperties A_0)
    {
        // The case-insensitive SortedList makes FormatAttributes emit the keys in sorted order,
        // whatever order they are stored in.
        IDictionary b = new SortedList(CaseInsensitiveComparer.DefaultInvariant);
        StoreMeasure(b, "a:spcBef", A_0.SpaceBefore, float.NaN);
        // A positive line spacing is written as a percent. Any other value is negated and written
        // as a measure, so -12 becomes "12/100".
        if (A_0.LineSpacing > 0)
        {
            StorePercent(b, "a:lnSpc", A_0.LineSpacing, float.NaN);
        }
        else
        {
            StoreMeasure(b, "a:lnSpc", -A_0.LineSpacing, float.NaN);
        }
        StoreMeasure(b, "a:spcAft", A_0.SpaceAfter, float.NaN);
        StoreMeasure(b, "a:indent", A_0.Indent, float.NaN);
        StoreMeasure(b, "a:marL", A_0.LeftMargin, float.NaN);
        StoreMeasure(b, "a:marR", A_0.RightMargin, float.NaN);
        StoreIndex(b, "a:algn", AlignmentNames, (int)A_0.Alignment, -1);
        StoreIndex(b, "a:rtl", RightToLeftNames, (int)A_0.RightToLeft, -1);
        StoreIndex(b, "a:hangingPunct", HangingPunctuationNames, (int)A_0.HangingPunctuation, -1);
        if (A_0.TabStopsList.Count > 0)
        {
            // An alignment name is emitted at the start and again only when the alignment changes
            // between consecutive stops. Left 36, Left 72 and Center 144 become "<name> 36pt 72pt
            // <name> 144pt".
            TabAlignmentType a = A_0.TabStopsList[0].Alignment;
            StringBuilder c = new StringBuilder(TabAlignmentNames.NameAt((int)A_0.TabStopsList[0].Alignment));
            for (int i = 0; i < A_0.TabStopsList.Count; i++)
            {
                if (a != A_0.TabStopsList[i].Alignment)
                {
                    a = A_0.TabStopsList[i].Alignment;
                    c.Append(' ');
                    c.Append(TabAlignmentNames.NameAt((int)A_0.TabStopsList[i].Alignment));
                }
                c.Append(' ');
                c.Append(XmlConvert.ToString(A_0.TabStopsList[i].Position));
                c.Append("pt");
            }
            b["a:tab"] = c.ToString();
        }
        return FormatAttributes(b);
    }
    /// <summary>
    /// Builds the range attribute string without the "a:" prefix. A_1 adds the extended keys (East
    /// Asian and complex-script fonts, minimum size, line and highlight formats, baseline percent).
    /// A_2 and A_3 are passed on to resolve theme fonts and colors.
    /// </summary>
    public static string BuildRangeValue(DefaultTextRangeProperties A_0, bool A_1, ActiveSlide A_2, ColorTransform A_3)
    {
        IDictionary a = new SortedList(CaseInsensitiveComparer.DefaultInvariant);

        if (A_1)
        {
            if (A_0.LatinFont != null)
            {
                StoreQuoted(a, "latinName", A_0.LatinFont.FontName);
            }

            if (A_0.EastAsianFont != null)
            {
                StoreQuoted(a, "ea", A_0.EastAsianFont.FontName);
            }

            if (A_0.ComplexScriptFont != null)
            {
                StoreQuoted(a, "cs", A_0.ComplexScriptFont.FontName);
            }

            StoreMeasure(a, "minSz", A_0.FontMinSize, float.NaN);
            StoreLineFormat(a, "hlinkClick", A_0.TextLineFormat, A_2, A_3);
            StoreFill(a, "highlight", A_0.Fill, A_2, A_3);

            if (!float.IsNaN(A_0.ScriptDistance))
            {
                // The default of 0 makes StorePercent drop the key for a zero distance, so
                // "baseline" appears only for a real shift.
                StorePercent(a, "baseline", A_0.ScriptDistance, 0);
            }
        }

        if (A_0.LatinFont != null)
        {
            StoreQuoted(a, "latin", A_0.LatinFont.GetFontName(A_2.Theme));
        }

        StoreMeasure(a, "sz", A_0.FontHeight, float.NaN);

        // Italic and bold are written only when True. False and Null both leave the key out.
        if (A_0.IsItalic == TriState.True)
        {
            a["i"] = "1";
        }

        if (A_0.IsBold == TriState.True)
        {
            a["b"] = "1";
        }

        // "lang" is always stored, even when Language is null, so FormatAttributes always emits a
        // lang pair.
        a["lang"] = A_0.Language;

        // The sign of the distance picks the direction: positive gives "super" and negative gives
        // "sub". Zero and NaN write no vertAlign.
        if (!float.IsNaN(A_0.ScriptDistance) && A_0.ScriptDistance != 0)
        {
            a["vertAlign"] = A_0.ScriptDistance > 0 ? "super" : "sub";
        }

        return FormatAttributes(a);
    }
    /// <summary>
    /// Builds bullet settings for paragraph A_0. The values are markup fragments or measures, keyed
    /// by element name and joined by FormatAttributes. A_1 adds the bullet-type element.
    /// </summary>
    public static string BuildParagraphMarkup(TextParagraph A_0, bool A_1, ActiveSlide A_2, ColorTransform A_3)
    {
        // Unlike the other builders, this list uses the default comparer, so key order follows
        // that comparer.
        IDictionary a = new SortedList();

        // A bullet font is written only when it is inherited and set. Otherwise the first text
        // range's Latin font stands in, and a paragraph with no ranges gets neither.
        if (A_0.ParagraphProperties.IsBulletInheritFont == TriState.True && A_0.ParagraphProperties.BulletFont != null)
        {
            StoreQuoted(a, "a:buFont", A_0.ParagraphProperties.BulletFont.GetFontName(A_2.Theme));
        }
        else if (A_0.TextRanges.Count > 0 && A_0.TextRanges[0].Format.LatinFont != null)
        {
            StoreQuoted(a, "a:latin", A_0.TextRanges[0].Format.LatinFont.GetFontName(A_2.Theme));
        }

        if (A_0.TextRanges.Count > 0)
        {
            // The bullet size is a percent of the first range's font height. BulletSize 80 with
            // FontHeight 20 gives 16, stored as "16/100".
            StoreMeasure(a, "a:sz", A_0.ParagraphProperties.BulletSize / 100f * A_0.TextRanges[0].Format.FontHeight, float.NaN);
        }

        if (A_0.ParagraphProperties.IsBulletInheritColor == TriState.True)
        {
            System.Drawing.Color b = A_0.ParagraphProperties.BulletColor.aboi(A_2, A_3);
            // The color is resolved against the slide and the transform, then written as six hex
            // digits of red, green and blue. Alpha is dropped.
            a["a:buClr"] = string.Format("<a:srgbClr val=\"{0:X2}{1:X2}{2:X2}\"/>", b.R, b.G, b.B);
        }

        if (A_1)
        {
            // Numbered bullets get an auto-number element. Every other bullet type gets a
            // picture-bullet element that refers to relationship rId2.
            if (A_0.ParagraphProperties.TextTextBulletType == TextBulletType.Numbered)
            {
                a["a:buAutoNum"] = string.Format("<a:buAutoNum type=\"arabicPeriod\" startAt=\"{0}\"/>", (int)A_0.ParagraphProperties.NumberedBulletStyle, A_0.ParagraphProperties.NumberedBulletStartWith);
            }
            else
            {
                a["a:buBlip"] = "<a:buBlip><a:blip xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" r:embed=\"rId2\"/></a:buBlip>";
            }
        }

        return FormatAttributes(a);
    }
    /// <summary>
    /// Joins each entry as ` key="value"` in the dictionary's own order, with values inserted as
    /// given, then drops the leading space. Two entries give `a:b="1" a:i="1"`, and an empty
    /// dictionary gives null rather than "".
    /// </summary>
    private static string FormatAttributes(IDictionary A_0)
    {
        StringBuilder a = new StringBuilder();
        IDictionaryEnumerator c = A_0.GetEnumerator();
        using (c as IDisposable)
        {
            while (c.MoveNext())
            {
                DictionaryEntry b = (DictionaryEntry)c.Current;
                a.AppendFormat(" {0}=\"{1}\"", b.Key, b.Value);
            }
        }
        if (a.Length == 0)
        {
            return null;
        }
        return a.ToString(1, a.Length - 1);
    }
    /// <summary>
    /// Reads a line format stored under prefix A_1. The fill type comes first because only Solid or
    /// Gradient lead on to reading a color or a gradient. Each style enum falls back to -1 when its
    /// key is missing or its name is unknown.
    /// </summary>
    private static void ApplyLineFormat(PropertySource A_0, string A_1, TextLineFormat A_2)
    {
        A_2.FillFormat.FillType = (FillFormatType)ReadIndex(A_0, A_1 + ":fill", FillTypeNames, -1);
        switch (A_2.FillFormat.FillType)
        {
            case FillFormatType.Solid:
                ApplyColor(A_0, A_1 + ":solidFill", A_2.FillFormat.SolidFillColor);
                break;
            case FillFormatType.Gradient:
                ApplyGradient(A_0, A_1 + ":gradFill", A_2.FillFormat.Gradient);
                break;
        }

        A_2.DashStyle = (LineDashStyleType)ReadIndex(A_0, A_1 + ":prstDash", DashStyleNames, -1);
        A_2.JoinStyle = (LineJoinType)ReadIndex(A_0, A_1 + ":join", JoinStyleNames, -1);
        A_2.CapStyle = (LineCapStyle)ReadIndex(A_0, A_1 + ":cap", CapStyleNames, -1);
        A_2.Style = (TextLineStyle)ReadIndex(A_0, A_1 + ":cmpd", LineStyleNames, -1);
        A_2.Alignment = (PenAlignmentType)ReadIndex(A_0, A_1 + ":algn", PenAlignmentNames, -1);
    }
    /// <summary>
    /// Writes the mirror image of ApplyLineFormat. The fill key and its color or gradient are
    /// written only for Solid and Gradient fills, and each style key is dropped when its value is
    /// -1.
    /// </summary>
    private static void StoreLineFormat(IDictionary A_0, string A_1, TextLineFormat A_2, ActiveSlide A_3, ColorTransform A_4)
    {
        switch (A_2.FillFormat.FillType)
        {
            case FillFormatType.Solid:
                StoreIndex(A_0, A_1 + ":fill", FillTypeNames, (int)A_2.FillFormat.FillType, -1);
                StoreColor(A_0, A_1 + ":solidFill", A_2.FillFormat.SolidFillColor, A_3, A_4);
                break;
            case FillFormatType.Gradient:
                StoreIndex(A_0, A_1 + ":fill", FillTypeNames, (int)A_2.FillFormat.FillType, -1);
                StoreGradient(A_0, A_1 + ":gradFill", A_2.FillFormat.Gradient, A_3, A_4);
                break;
        }

        StoreIndex(A_0, A_1 + ":prstDash", DashStyleNames, (int)A_2.DashStyle, -1);
        StoreIndex(A_0, A_1 + ":join", JoinStyleNames, (int)A_2.JoinStyle, -1);
        StoreIndex(A_0, A_1 + ":cap", CapStyleNames, (int)A_2.CapStyle, -1);
        StoreIndex(A_0, A_1 + ":cmpd", LineStyleNames, (int)A_2.Style, -1);
        StoreIndex(A_0, A_1 + ":algn", PenAlignmentNames, (int)A_2.Alignment, -1);
    }
    /// <summary>
    /// Reads the fill type under prefix A_1, then reads a solid color or a gradient for those two
    /// types. Any other type returns with only FillType set.
    /// </summary>
    private static void ApplyFill(PropertySource A_0, string A_1, Spire.Presentation.Drawing.FillFormat A_2)
    {
        A_2.FillType = (FillFormatType)ReadIndex(A_0, A_1 + ":fill", FillTypeNames, -1);
        FillFormatType fillFormatType = A_2.FillType;
        if (fillFormatType != FillFormatType.Solid)
        {
            if (fillFormatType == FillFormatType.Gradient)
            {
                ApplyGradient(A_0, A_1 + ":gradFill", A_2.Gradient);
            }
            return;
        }
        ApplyColor(A_0, A_1 + ":solidFill", A_2.SolidColor);
    }
    /// <summary>
    /// Writes the fill type and its details for Solid and Gradient fills. For other types nothing
    /// is stored.
    /// </summary>
    private static void StoreFill(IDictionary A_0, string A_1, Spire.Presentation.Drawing.FillFormat A_2, ActiveSlide A_3, ColorTransform A_4)
    {
        switch (A_2.FillType)
        {
            case FillFormatType.Solid:
                StoreIndex(A_0, A_1 + ":fill", FillTypeNames, (int)A_2.FillType, -1);
                StoreColor(A_0, A_1 + ":solidFill", A_2.SolidColor, A_3, A_4);

                System.Drawing.Color a = A_2.SolidColor.aboi(A_3, A_4);
                // Besides the prefixed keys, a solid fill also sets an unprefixed "srgbClr" entry
                // with the resolved color in hex. A later solid fill in the same dictionary
                // overwrites it.
                A_0["srgbClr"] = string.Format("<a:srgbClr val=\"{0:X2}{1:X2}{2:X2}\"/>", a.R, a.G, a.B);
                break;
            case FillFormatType.Gradient:
                StoreIndex(A_0, A_1 + ":fill", FillTypeNames, (int)A_2.FillType, -1);
                StoreGradient(A_0, A_1 + ":gradFill", A_2.Gradient, A_3, A_4);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Adds to A_2 from up to four keys under prefix A_1: an RGB value, a scheme color name, an
    /// alpha percent and a list of color transforms. Each key is optional, and later keys build on
    /// what earlier ones set.
    /// </summary>
    private static void ApplyColor(PropertySource A_0, string A_1, ColorFormat A_2)
    {
        string a = A_0.scy(A_1 + ":srgbClr");
        if (a != null)
        {
            new ValueScanner(a).hij(A_2);
        }

        Spire.Presentation.Drawing.SchemeColor b = (Spire.Presentation.Drawing.SchemeColor)ReadIndex(A_0, A_1 + ":schemeClr", SchemeColorNames, -1);
        if (b != Spire.Presentation.Drawing.SchemeColor.None)
        {
            A_2.SchemeColor = b;
        }

        float c = ReadNumber(A_0, A_1 + ":alpha", float.NaN);
        if (!float.IsNaN(c))
        {
            // Alpha is stored as a percent and added as a fraction, so 50 becomes 0.5.
            A_2.ColorTransforms.Add(ItemKind.Alpha, c / 100f);
        }

        a = A_0.scy(A_1 + ":scrgbClr");
        if (a != null)
        {
            ValueScanner d = new ValueScanner(a);
            ParseColorTransforms(d, A_2);
        }
    }
    private static void StoreColor(IDictionary A_0, string A_1, ColorFormat A_2, ActiveSlide A_3, ColorTransform A_4)
    {
        // The color is always written as resolved RGB hex. The scheme name is added only for
        // scheme colors, so a reader gets the RGB value even without the theme.
        System.Drawing.Color a = A_2.abok(A_3, A_4).abox();
        A_0[A_1 + ":srgbClr"] = string.Format("<a:srgbClr val=\"{0:X2}{1:X2}{2:X2}\"/>", a.R, a.G, a.B);

        if (A_2.ColorTypePptx == ColorType.Scheme)
        {
            StoreIndex(A_0, A_1 + ":schemeClr", SchemeColorNames, (int)A_2.SchemeColor, -1);
        }

        float b = A_2.abog(A_3, A_4).aboq;
        // Alpha is written as a percent and dropped when it equals 100.
        StorePercent(A_0, A_1 + ":alpha", b * 100, 100);
        string c = FormatColorTransforms(A_2);
        if (c != null && c != "")
        {
            A_0[A_1 + ":scrgbClr"] = c;
        }
    }
    /// <summary>
    /// Reads `name=value` pairs from A_0 and adds each known transform to A_1 as value/100000, so
    /// red=50000 adds Red 0.5. Parsing stops at the first character that isn't a letter. An empty
    /// name, a missing '=' or a failed number (int.MinValue) skips to the next round, and names
    /// other than the nine listed are ignored.
    /// </summary>
    private static void ParseColorTransforms(ValueScanner A_0, ColorFormat A_1)
    {
        CaseInsensitiveComparer c = CaseInsensitiveComparer.DefaultInvariant;
        while (A_0.hio() > 0)
        {
            A_0.hiq();
            char a = A_0.hir();
            if (!((a >= 'A' && a <= 'Z') || (a >= 'a' && a <= 'z')))
            {
                return;
            }
            string b = A_0.hik();
            if (b == "")
            {
                continue;
            }
            A_0.hiq();
            if (A_0.hip() != '=')
            {
                continue;
            }
            int g = A_0.hij(int.MinValue);
            if (g == int.MinValue)
            {
                continue;
            }
            if (0 == c.Compare(b, "blue"))
            {
                A_1.ColorTransforms.Add(ItemKind.Blue, g / 100000f);
            }
            else if (0 == c.Compare(b, "green"))
            {
                A_1.ColorTransforms.Add(ItemKind.Green, g / 100000f);
            }
            else if (0 == c.Compare(b, "magenta"))
            {
                A_1.ColorTransforms.Add(ItemKind.Magenta, g / 100000f);
            }
            else if (0 == c.Compare(b, "yellow"))
            {
                A_1.ColorTransforms.Add(ItemKind.Yellow, g / 100000f);
            }
            else if (0 == c.Compare(b, "white"))
            {
                A_1.ColorTransforms.Add(ItemKind.White, g / 100000f);
            }
            else if (0 == c.Compare(b, "black"))
            {
                A_1.ColorTransforms.Add(ItemKind.Black, g / 100000f);
            }
            else if (0 == c.Compare(b, "teal"))
            {
                A_1.ColorTransforms.Add(ItemKind.Teal, g / 100000f);
            }
            else if (0 == c.Compare(b, "red"))
            {
                A_1.ColorTransforms.Add(ItemKind.Red, g / 100000f);
            }
            else if (0 == c.Compare(b, "silver"))
            {
                A_1.ColorTransforms.Add(ItemKind.Silver, g / 100000f);
            }
        }
    }
    /// <summary>
    /// Writes A_0's transforms as space-separated `name="value"` pairs scaled by 100000. Kinds
    /// other than the nine color names, such as Alpha, are skipped, and null is returned when
    /// nothing is written.
    /// </summary>
    private static string FormatColorTransforms(ColorFormat A_0)
    {
        StringBuilder b = new StringBuilder();
        for (int c = 0; c < A_0.ColorTransforms.Count; c++)
        {
            ColorAdjustment d = A_0.ColorTransforms.hlf(c);
            switch (d.Operation)
            {
                case ItemKind.Blue:
                    // Blue is truncated, while every other kind adds 0.5 before truncating. An
                    // amount just under 0.5 can therefore give 49999 for blue and 50000 for the
                    // others.
                    b.AppendFormat(" blue=\"{0}\"", (int)(d.Amount * 100000d));
                    break;
                case ItemKind.Green:
                    b.AppendFormat(" green=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.Magenta:
                    b.AppendFormat(" magenta=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.Yellow:
                    b.AppendFormat(" yellow=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.White:
                    b.AppendFormat(" white=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.Black:
                    b.AppendFormat(" black=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.Teal:
                    b.AppendFormat(" teal=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.Red:
                    b.AppendFormat(" red=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
                case ItemKind.Silver:
                    b.AppendFormat(" silver=\"{0}\"", (int)(d.Amount * 100000f + 0.5f));
                    break;
            }
        }
        if (b.Length > 0)
        {
            return b.ToString(1, b.Length - 1);
        }
        return null;
    }
    /// <summary>
    /// Reads a gradient under prefix A_1: its shape, then the shape's geometry, then the stop list
    /// from ":gsLst". Each stop is appended first and then completed in place.
    /// </summary>
    private static void ApplyGradient(PropertySource A_0, string A_1, Spire.Presentation.Drawing.GradientFillFormat A_2)
    {
        A_2.GradientShape = (GradientShapeType)ReadIndex(A_0, A_1 + ":path", GradientShapeNames, -1);
        Spire.Presentation.Drawing.GradientShapeType x = A_2.GradientShape;
        switch (x)
        {
            case Spire.Presentation.Drawing.GradientShapeType.Linear:
                // The stored angle is divided by 60000, so 5400000 gives 90.
                A_2.LinearGradientFill.Angle = ReadScaled(A_0, A_1 + ":lin:ang", float.NaN) / 60000.0f;
                A_2.LinearGradientFill.IsScaled = (TriState)ReadIndex(A_0, A_1 + ":lin:scaled", ScaledNames, -1);
                break;
            case Spire.Presentation.Drawing.GradientShapeType.Rectangle:
            case Spire.Presentation.Drawing.GradientShapeType.Radial:
            case Spire.Presentation.Drawing.GradientShapeType.Path:
                float a = ReadNumber(A_0, A_1 + ":path:fillToRect:l", float.NaN);
                float b = ReadNumber(A_0, A_1 + ":path:fillToRect:r", float.NaN);
                float ba = ReadNumber(A_0, A_1 + ":path:fillToRect:t", float.NaN);
                float bb = ReadNumber(A_0, A_1 + ":path:fillToRect:b", float.NaN);
                // The rectangle is built from l, t, r-l and b-t. l=10, r=90, t=20 and b=80 give
                // (10, 20, 80, 60).
                A_2.abuq = new RelativeRectangle(a, ba, b - a, bb - ba);
                break;
            default:
                break;
        }

        string g = A_0.scy(A_1 + ":gsLst");
        ValueScanner h = new ValueScanner(g);
        // A single leading quote or double quote is skipped before the stops are read.
        if (h.hir() == '\'' || h.hir() == '"')
        {
            h.hip();
        }

        while (h.hio() > 0)
        {
            // A stop whose position can't be read ends the list. A position of 50000 becomes 0.5.
            float k = h.hii(float.NaN);
            if (float.IsNaN(k))
            {
                return;
            }
            // Black is only a placeholder. The stop is fetched back from the end of the list, and
            // its color is then parsed into it.
            A_2.GradientStops.Append(k / 100000.0f, System.Drawing.Color.Black);
            GradientStop l = A_2.GradientStops[A_2.GradientStops.Count - 1];

            h.hiq();
            h.hip();
            h.hij(l.Color);
            int n = h.hij(-1);
            // A scheme index is applied only when one was read. -1 means none.
            if (n >= 0)
            {
                l.Color.SchemeColor = (Spire.Presentation.Drawing.SchemeColor)n;
            }

            h.hiq();
            // NaN divided by 100000 stays NaN, so an unreadable alpha is skipped. 50000 sets alpha
            // to 0.5.
            float m = h.hii(float.NaN) / 100000f;
            if (!float.IsNaN(m))
            {
                l.Color.ColorTransforms.hlf(0, ItemKind.Alpha, m);
            }

            ParseColorTransforms(h, l.Color);
            h.hiq();
            // An optional backslash and then an optional comma are consumed as the separator
            // before the next stop.
            if (h.hir() == '\\')
            {
                h.hip();
            }
            if (h.hir() == ',')
            {
                h.hip();
            }
        }
    }
    /// <summary>
    /// Mirror of ApplyGradient: the shape name, then the angle times 60000 or the four fillToRect
    /// edges as percents, then one markup fragment per stop.
    /// </summary>
    private static void StoreGradient(IDictionary A_0, string A_1, Spire.Presentation.Drawing.GradientFillFormat A_2, ActiveSlide A_3, ColorTransform A_4)
    {
        StoreIndex(A_0, A_1 + ":path", GradientShapeNames, (int)A_2.GradientShape, -1);
        Spire.Presentation.Drawing.GradientShapeType x = A_2.GradientShape;
        switch (x)
        {
            case Spire.Presentation.Drawing.GradientShapeType.Linear:
                StoreNumber(A_0, A_1 + ":lin:ang", A_2.LinearGradientFill.Angle * 60000.0f, float.NaN);
                StoreIndex(A_0, A_1 + ":lin:scaled", ScaledNames, (int)A_2.LinearGradientFill.IsScaled, -1);
                break;
            case Spire.Presentation.Drawing.GradientShapeType.Rectangle:
            case Spire.Presentation.Drawing.GradientShapeType.Radial:
            case Spire.Presentation.Drawing.GradientShapeType.Path:
                StorePercent(A_0, A_1 + ":path:fillToRect:l", A_2.abuq.Left, float.NaN);
                StorePercent(A_0, A_1 + ":path:fillToRect:r", A_2.abuq.Right, float.NaN);
                StorePercent(A_0, A_1 + ":path:fillToRect:t", A_2.abuq.Top, float.NaN);
                StorePercent(A_0, A_1 + ":path:fillToRect:b", A_2.abuq.Bottom, float.NaN);
                break;
            default:
                break;
        }

        StringBuilder a = new StringBuilder();
        int b = 0;

        while (b < A_2.GradientStops.Count)
        {
            Spire.Presentation.Drawing.GradientStop c = A_2.GradientStops[b];
            System.Drawing.Color d = A_2.GradientStops[b].Color.aboi(A_3, A_4);
            // The stop position is scaled by 100000 and rounded, so 0.5 gives 50000. The color is
            // written as resolved RGB hex and the scheme color as its integer value.
            a.AppendFormat("<a:gs pos=\"{0}\"><a:srgbClr val=\"{1:X2}{2:X2}{3:X2}\"></a:srgbClr><a:schemeClr val=\"{4}\"></a:schemeClr>", (int)(c.Position * 100000.0f + 0.5f), d.R, d.G, d.B, (int)c.Color.SchemeColor);
            // Alpha comes from the resolved color's 0–255 channel. 255 gives 100000 and 128 gives
            // 50196.
            a.AppendFormat("<a:alpha val=\"{0}\"></a:alpha>", (int)(d.A * 100000f / 255f));
            string e = FormatColorTransforms(c.Color);
            if (e != null)
            {
                a.AppendFormat(" {0}", e);
            }
            b++;
        }

        // The stop list is stored under ":gsLst" only when more than two characters were built.
        if (a.Length > 2)
        {
            A_0[A_1 + ":gsLst"] = a.ToString(2, a.Length - 2);
        }
    }
    /// <summary>
    /// Returns null when the key is absent. Otherwise it collects items from hil until hil returns
    /// "", skipping one comma after each item, so a present value can still give an empty array.
    /// </summary>
    internal static string[] ReadStringList(PropertySource A_0, string A_1)
    {
        string a = A_0.scy(A_1);
        if (a == null)
        {
            return null;
        }
        ValueScanner b = new ValueScanner(a);
        ArrayList c = new ArrayList();
        string d;
        while ((d = b.hil()) != "")
        {
            c.Add(d);
            b.hiq();
            if (b.hir() == ',')
            {
                b.hip();
            }
        }
        return (string[])c.ToArray(typeof(string));
    }
    private static void StoreQuoted(IDictionary A_0, string A_1, string A_2)
    {
        A_0[A_1] = Quote(A_2);
    }
    /// <summary>
    /// Text with none of EscapedChars is wrapped in single quotes, so Arial becomes 'Arial'.
    /// Otherwise the text is rebuilt with each escaped character replaced.
    /// </summary>
    private static string Quote(string A_0)
    {
        if (A_0.IndexOfAny(EscapedChars) < 0)
        {
            return string.Format("'{0}'", A_0);
        }
        int a = 0;
        StringBuilder b = new StringBuilder();
        while (a < A_0.Length)
        {
            // Each pass copies the plain text up to the next escaped character, or to the end,
            // then writes that character's escape and moves one past it.
            int c = A_0.IndexOfAny(EscapedChars, a);
            if (c < 0)
            {
                c = A_0.Length;
            }
            if (a < c)
            {
                b.Append(A_0, a, c - a);
            }
            if (c < A_0.Length)
            {
                char d = A_0[c];
                if (d == '\n')
                {
                    // A newline becomes two backslashes and 'n', a quote becomes a backslash and a
                    // quote, and a backslash is doubled.
                    b.Append("\\\\n");
                }
                else if (d == '\'')
                {
                    b.Append("\\'");
                }
                else if (d == '\\')
                {
                    b.Append("\\\\");
                }
                c++;
            }
            a = c;
        }
        return b.ToString();
    }
    /// <summary>
    /// Only an absent key (scy returns null) yields A_2. A present value is always handed to his,
    /// which takes no default.
    /// </summary>
    private static float ReadMeasure(PropertySource A_0, string A_1, float A_2)
    {
        string a = A_0.scy(A_1);
        if (a == null)
        {
            return A_2;
        }
        ValueScanner b = new ValueScanner(a);
        return b.his();
    }
    /// <summary>
    /// A value equal to the default removes the key, so the dictionary never holds a default.
    /// Otherwise the value is written in invariant XML form with "/100" appended, so 12.5 becomes
    /// "12.5/100".
    /// </summary>
    private static void StoreMeasure(IDictionary A_0, string A_1, float A_2, float A_3)
    {
        if (GraphicsUtils.AreFloatsEqual(A_2, A_3))
        {
            A_0.Remove(A_1);
        }
        else
        {
            A_0[A_1] = (XmlConvert.ToString(A_2) + "/100");
        }
    }
    /// <summary>
    /// Reads a value with hii and passes A_2 on as the fallback. ApplyGradient uses it for the
    /// linear angle.
    /// </summary>
    private static float ReadScaled(PropertySource A_0, string A_1, float A_2)
    {
        string a = A_0.scy(A_1);
        if (a == null)
        {
            return A_2;
        }
        ValueScanner b = new ValueScanner(a);
        return b.hii(A_2);
    }
    /// <summary>
    /// Same as StoreMeasure, but the number is written with no suffix.
    /// </summary>
    private static void StoreNumber(IDictionary A_0, string A_1, float A_2, float A_3)
    {
        if (GraphicsUtils.AreFloatsEqual(A_2, A_3))
        {
            A_0.Remove(A_1);
        }
        else
        {
            A_0[A_1] = XmlConvert.ToString(A_2);
        }
    }
    /// <summary>
    /// Reads a value with hij and A_2 as the fallback. An absent key also returns A_2.
    /// </summary>
    private static float ReadNumber(PropertySource A_0, string A_1, float A_2)
    {
        string a = A_0.scy(A_1);
        if (a == null)
        {
            return A_2;
        }
        ValueScanner b = new ValueScanner(a);
        return b.hij(A_2);
    }
    /// <summary>
    /// Same as StoreMeasure, but with a "%" suffix, so 150 becomes "150%".
    /// </summary>
    private static void StorePercent(IDictionary A_0, string A_1, float A_2, float A_3)
    {
        if (GraphicsUtils.AreFloatsEqual(A_2, A_3))
        {
            A_0.Remove(A_1);
        }
        else
        {
            A_0[A_1] = XmlConvert.ToString(A_2) + "%";
        }
    }
    private static float ReadSpacing(PropertySource A_0, string A_1, float A_2)
    {
        string a = A_0.scy(A_1);
        if (a == null)
        {
            return A_2;
        }
        ValueScanner b = new ValueScanner(a);
        // Any "pt" in the value sends it to hit, and every other value goes to his. Because of
        // this, BuildParagraphValue and ApplyParagraphProperties treat point and other spacing
        // values differently.
        if (a.IndexOf("pt") >= 0)
        {
            return b.hit();
        }
        return b.his();
    }
    /// <summary>
    /// Returns A_3 when the key is absent or its value isn't a name in A_2. Otherwise it returns
    /// A_2's index for that name.
    /// </summary>
    private static int ReadIndex(PropertySource A_0, string A_1, NamedIndexList A_2, int A_3)
    {
        string a = A_0.scy(A_1);
        if (a == null)
        {
            return A_3;
        }
        if (A_2.HasName(a))
        {
            return A_2.IndexOf(a);
        }
        return A_3;
    }
    /// <summary>
    /// A value equal to A_4 removes the key, so unset enums never appear. Any other value is
    /// written as A_2's name for it.
    /// </summary>
    private static void StoreIndex(IDictionary A_0, string A_1, NamedIndexList A_2, int A_3, int A_4)
    {
        if (A_3 == A_4)
        {
            A_0.Remove(A_1);
        }
        else
        {
            A_0[A_1] = (A_2.NameAt(A_3));
        }
    }
}
