/*
 * Reads and writes six space-separated lists and two plain strings kept under the "TextLine"
 * section of an ElementNode, and declares several settings holders with default values.
 * PageSettings2.Load splits each stored string on spaces into its ArrayList fields, and
 * __n5feceb66ffc86f38d952786c joins the same lists back into space-separated strings under the
 * same keys. Two static NamedIndexList tables convert stored tokens to CellMargin and
 * AlignmentKind values and back. Each direction handles its own keys first and then calls the
 * matching SerializerBase member. The other classes derive from PaddedSettings and only set field
 * defaults in their constructors.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

#region PageSettings2

class PageSettings2 : SerializerBase
{
    #region 变量

    /// <summary>
    /// Filled from the "StartIndexes" key, one CellMargin per non-empty token, and written back to
    /// that key through marginTable.
    /// </summary>
    internal ArrayList margins = new ArrayList();

    /// <summary>
    /// Filled from "LanguageIDs" as integers, not from "Lengths".
    /// </summary>
    internal ArrayList lengths = new ArrayList();

    /// <summary>
    /// One flag per token of "Styles"; Load turns a token into false only when it matches one of
    /// four strings.
    /// </summary>
    internal ArrayList BoolValues = new ArrayList();

    /// <summary>
    /// Filled from "Lengths" through alignmentTable; entries whose int value is -1 are dropped on
    /// write, so they do not survive a save and reload.
    /// </summary>
    internal ArrayList alignments = new ArrayList();

    /// <summary>
    /// Integers from the "NormalizeHeights" key.
    /// </summary>
    internal ArrayList fonts = new ArrayList();

    /// <summary>
    /// Integers from the "Fonts" key.
    /// </summary>
    internal ArrayList LongValues = new ArrayList();

    /// <summary>
    /// Copied as-is from "MinimizeFontSize"; not split or parsed.
    /// </summary>
    internal string minimize = "";

    /// <summary>
    /// Copied as-is from "Shape".
    /// </summary>
    internal string Title = "";

    /// <summary>
    /// Ten-entry table; Load resolves "Lengths" tokens with aery and the writer maps each
    /// AlignmentKind's int value back with aerz.
    /// </summary>
    private static readonly NamedIndexList alignmentTable;

    /// <summary>
    /// Thirteen-entry table used the same way for the CellMargin tokens of "StartIndexes".
    /// </summary>
    private static readonly NamedIndexList marginTable;
    #endregion

    #region 构造函数

    /// <summary>
    /// Runs once before the type is first used, so both tables exist before any Load or write call.
    /// </summary>
    static PageSettings2()
    {
        int i = 1;
        alignmentTable = new NamedIndexList(new string[]{
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i)
        });
        marginTable = new NamedIndexList(new string[]{
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i), TextLineFormatCollection.b("", i),
            TextLineFormatCollection.b("", i)
        });
    }

    internal PageSettings2()
    {

    }
    /// <summary>
    /// Sets every field to a fresh empty list or string and then fills them from chart, so the
    /// object is fully loaded on return.
    /// </summary>
    internal PageSettings2(ElementNode chart)
    {
        margins = new ArrayList();
        lengths = new ArrayList();
        BoolValues = new ArrayList();
        alignments = new ArrayList();
        fonts = new ArrayList();
        LongValues = new ArrayList();
        minimize = "";
        Title = "";
        Load(chart);
    }
    #endregion
    #region 读文本格式(txt转数组)

    /// <summary>
    /// Each list is cleared just before it is refilled, so calling Load again replaces the data
    /// instead of appending to it.
    /// </summary>
    internal override void Load(ElementNode chart)
    {
        int i = 10;
        Title = chart.dcg("TextLine", "Shape", "");
        minimize = chart.dcg("TextLine", "MinimizeFontSize", "");
        margins.Clear();
        string startIndexsStr = chart.dcg("TextLine", "StartIndexes", "");
        // Splitting on single spaces yields empty tokens for doubled, leading or trailing spaces;
        // for example "3  12" gives "3", "", "12" and only 3 and 12 are kept. An empty stored
        // string gives one empty token, so the list stays empty.
        foreach (string item in startIndexsStr.Split(' '))
        {
            if (item.Length == 0)
            {
                continue;
            }
            // The token is looked up in marginTable and the result is cast to CellMargin.
            margins.Add((CellMargin)marginTable.aery(item));
        }

        alignments.Clear();
        string lengthsStr = chart.dcg("TextLine", "Lengths", "");
        foreach (string item in lengthsStr.Split(' '))
        {
            if (item.Length == 0)
            {
                continue;
            }
            alignments.Add((AlignmentKind)alignmentTable.aery(item));
        }

        lengths.Clear();
        string lanStr = chart.dcg("TextLine", "LanguageIDs", "");
        foreach (string item in lanStr.Split(' '))
        {
            if (item.Length == 0)
            {
                continue;
            }
            // int.Parse throws FormatException on a non-numeric token; lists already read keep
            // their new values, while lists after this point are not yet cleared and keep their
            // old ones.
            lengths.Add(int.Parse(item));
        }

        fonts.Clear();
        string normStr = chart.dcg("TextLine", "NormalizeHeights", "");
        foreach (string item in normStr.Split(' '))
        {
            if (item.Length == 0)
            {
                continue;
            }
            fonts.Add(int.Parse(item));
        }

        LongValues.Clear();
        string fontsStr = chart.dcg("TextLine", "Fonts", "");
        foreach (string item in fontsStr.Split(' '))
        {
            if (item.Length == 0)
            {
                continue;
            }
            LongValues.Add(int.Parse(item));
        }

        BoolValues.Clear();
        string stylesStr = chart.dcg("TextLine", "Styles", "");
        foreach (string item in stylesStr.Split(' '))
        {
            if (item.Length == 0)
            {
                continue;
            }
            // Any token that matches none of the four strings below, including an unknown one,
            // becomes true.
            bool value = true;
            if (item == TextLineFormatCollection.b("", i)
                || item == TextLineFormatCollection.b("", i)
                || item == TextLineFormatCollection.b("", i)
                || item == TextLineFormatCollection.b("", i))
            {
                value = false;
            }
            BoolValues.Add(value);
        }
        // The base class reads its own data from the same node only after every TextLine key here
        // has been read.
        base.pwb(chart);
    }
    #endregion
    #region 写文本格式(数组转txt)

    /// <summary>
    /// Mirrors Load key for key, writing each list through dcg with four arguments after joining
    /// its items with spaces.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementNode str)
    {
        int i = 4;
        str.dcg("TextLine", "Shape", Title, "");
        str.dcg("TextLine", "MinimizeFontSize", minimize, "");
        string startIndexsStr = "";
        foreach (CellMargin item in margins)
        {
            // Each margin's int value is turned back into its token, and a space is appended after
            // every item; for two margins that gives "A B " before the Trim below.
            startIndexsStr = startIndexsStr + marginTable.aerz((int)item) + " ";
        }
        // Trim drops the trailing space, and an empty list leaves an empty string, which Load
        // reads back as an empty list.
        startIndexsStr = startIndexsStr.Trim();
        str.dcg("TextLine", "StartIndexes", startIndexsStr, "");

        string lengthsStr = "";
        foreach (AlignmentKind item in alignments)
        {
            // Skipping -1 values means the count written to "Lengths" can be smaller than
            // alignments.Count.
            if ((int)item == -1)
            {
                continue;
            }
            lengthsStr = lengthsStr + alignmentTable.aerz((int)item) + " ";
        }
        lengthsStr = lengthsStr.Trim();
        str.dcg("TextLine", "Lengths", lengthsStr, "");

        string lanStr = "";
        foreach (int item in lengths)
        {
            // Integers are written with default ToString, so the output is exactly what int.Parse
            // in Load accepts back.
            lanStr = lanStr + item + " ";
        }
        lanStr = lanStr.Trim();
        str.dcg("TextLine", "LanguageIDs", lanStr, "");

        string normStr = "";
        foreach (int item in fonts)
        {
            normStr = normStr + item + " ";
        }
        normStr = normStr.Trim();
        str.dcg("TextLine", "NormalizeHeights", normStr, "");

        string fontsStr = "";
        foreach (int item in LongValues)
        {
            fontsStr = fontsStr + item + " ";
        }
        fontsStr = fontsStr.Trim();
        str.dcg("TextLine", "Fonts", fontsStr, "");

        string stylesStr = "";
        foreach (bool item in BoolValues)
        {
            // Each flag is written as one of two strings chosen by its value; Load only needs the
            // false string to be among its four matches for a flag to round-trip.
            stylesStr = stylesStr + (item ? TextLineFormatCollection.b("", i) : TextLineFormatCollection.b("", i)) + " ";
        }
        stylesStr = stylesStr.Trim();
        str.dcg("TextLine", "Styles", stylesStr, "");

        // Called last, after this class's keys, in the same order Load reads them.
        base.__n5feceb66ffc86f38d952786c(str);
    }
    #endregion
}
#endregion

#region PaddedSettings

/// <summary>
/// Shared base for the settings classes below: an on/off flag and four margins, all starting at
/// false and zero unless a subclass sets them.
/// </summary>
internal class PaddedSettings
{
    internal bool Enabled;
    internal float MarginLeft;
    internal float MarginTop;
    internal float MarginRight;
    internal float MarginBottom;
}
#endregion

#region HeaderSettings

internal class HeaderSettings : PaddedSettings
{
    internal string Left;
    internal string Center;
    internal string Right;
    internal string Format;
    /// <summary>
    /// Every string field is set from b with the same i; no numeric field is changed, so the
    /// margins stay zero.
    /// </summary>
    public HeaderSettings()
    {
        int i = 19;
        Left = TextLineFormatCollection.b("", i);
        Center = TextLineFormatCollection.b("", i);
        Right = TextLineFormatCollection.b("", i);
        Format = TextLineFormatCollection.b("", i);
    }
}
#endregion

#region FooterSettings

internal class FooterSettings : PaddedSettings
{
    internal string Left;
    internal string Center;
    internal string Right;
    internal string Custom;
    internal string Prefix;
    internal string Suffix;
    public FooterSettings()
    {
        int i = 2;
        Left = TextLineFormatCollection.b("", i);
        Center = TextLineFormatCollection.b("", i);
        Right = TextLineFormatCollection.b("", i);
        // Custom starts as an empty string, unlike the other five strings, which come from b.
        Custom = "";
        Prefix = TextLineFormatCollection.b("", i);
        Suffix = TextLineFormatCollection.b("", i);
    }
}
#endregion

#region TableSettings

internal class TableSettings : PaddedSettings
{
    internal string Style;
    internal int BorderWidth;
    internal string BorderColor;
    internal string FillColor;
    internal string HeaderColor;
    internal string FooterColor;
    internal string BackgroundImage;
    internal string ImageMode;
    internal float ScaleX;
    internal float ScaleY;
    internal float OffsetX;
    internal float OffsetY;
    internal float Width;
    internal float Height;
    public TableSettings()
    {
        int i = 12;
        Style = TextLineFormatCollection.b("", i);
        // Numeric defaults are set directly; OffsetX, OffsetY, Width and Height are not assigned
        // and stay zero.
        BorderWidth = 2;
        BorderColor = TextLineFormatCollection.b("", i);
        FillColor = TextLineFormatCollection.b("", i);
        HeaderColor = TextLineFormatCollection.b("", i);
        FooterColor = TextLineFormatCollection.b("", i);
        BackgroundImage = TextLineFormatCollection.b("", i);
        ImageMode = TextLineFormatCollection.b("", i);
        // Both scales start at 100, while the inherited margins remain zero.
        ScaleX = 100;
        ScaleY = 100;
    }
}
#endregion

#region ChartSettings

internal class ChartSettings : PaddedSettings
{
    internal float Weight;
    internal string Name;
    internal string Label;
    internal float WidthPercent;
    internal float HeightPercent;
    internal float PivotX;
    internal float MinWidth;
    internal float MaxWidth;
    internal float PivotY;
    internal float MinHeight;
    internal float MaxHeight;
    internal float StartAngle;
    internal float EndAngle;
    internal float Radius;
    internal float Depth;
    internal float Spacing;
    internal float Gap;
    internal float Scale;
    internal float Offset;

    public ChartSettings()
    {
        int i = 4;
        Name = TextLineFormatCollection.b("", i);
        Label = TextLineFormatCollection.b("", i);
        // Both percentages start at 100; the other floats, such as the angles and Weight, stay
        // zero.
        WidthPercent = 100;
        HeightPercent = 100;
        // NaN is used for the four limits, so any comparison against them is false until they are
        // given real values.
        MinWidth = float.NaN;
        MaxWidth = float.NaN;
        MinHeight = float.NaN;
        MaxHeight = float.NaN;
    }
}
#endregion

#region RotationSettings

internal class RotationSettings : PaddedSettings
{
    internal string Mode;
    internal int Steps;
    internal int Degrees;
    internal string Style;
    internal string Font;
    internal string Color;
    internal string Background;
    internal float Width;
    internal float Height;
    internal float OffsetX;
    internal float OffsetY;
    internal float Opacity;
    public RotationSettings()
    {
        int i = 18;
        Mode = TextLineFormatCollection.b("", i);
        // Degrees starts at 360 while Steps stays zero.
        Degrees = 360;
        Style = TextLineFormatCollection.b("", i);
        Font = TextLineFormatCollection.b("", i);
        Color = TextLineFormatCollection.b("", i);
        Background = TextLineFormatCollection.b("", i);
        // Width and Height start at 100; the offsets and Opacity stay zero.
        Width = 100;
        Height = 100;
    }

}
#endregion

#region ShapeSettings

internal class ShapeSettings : PaddedSettings
{
    internal string Head;
    internal string Tail;
    internal string[] HeadNames;
    internal string[] TailNames;
    internal string Title;
    internal string Subtitle;
    internal string Caption;
    internal string Notes;
    internal string Source;
    internal bool Visible;
    internal string Fill;
    internal string Outline;
    internal float Scale;
    internal float Thickness;
    internal float OffsetX;
    internal float OffsetY;
    internal float ScaleX;
    internal float ScaleY;
    internal float Rotation;
    internal float Skew;
    internal float Spacing;
    internal float Tilt;
    internal float LineWidth;
    internal float BorderWidth;

    public ShapeSettings()
    {
        int i = 11;
        // Head and Tail start empty, while HeadNames and TailNames each hold four entries from b.
        Head = "";
        Tail = "";
        HeadNames = new string[4]{TextLineFormatCollection.b("", i),TextLineFormatCollection.b("", i),TextLineFormatCollection.b("", i),
        TextLineFormatCollection.b("", i)};
        TailNames = new string[4]{TextLineFormatCollection.b("", i),TextLineFormatCollection.b("", i),TextLineFormatCollection.b("", i), 
        TextLineFormatCollection.b("", i)};
        Title = TextLineFormatCollection.b("", i);
        Subtitle = TextLineFormatCollection.b("", i);
        Caption = TextLineFormatCollection.b("", i);
        Notes = TextLineFormatCollection.b("", i);
        Source = TextLineFormatCollection.b("", i);
        // Visible is true here, unlike the inherited Enabled flag, which stays false.
        Visible = true;
        Fill = TextLineFormatCollection.b("", i);
        Outline = TextLineFormatCollection.b("", i);
        // Scale, Thickness and Rotation start at 100, Skew at 50 and Tilt at 60; OffsetX, OffsetY,
        // ScaleX, ScaleY and Spacing stay zero.
        Scale = 100;
        Thickness = 100;
        Rotation = 100;
        Skew = 50;
        Tilt = 60;
        // LineWidth and BorderWidth share the same starting value of 3.175.
        LineWidth = 3.175f;
        BorderWidth = 3.175f;

    }
}
#endregion
