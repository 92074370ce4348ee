/*
 * Three ShapeSettings subclasses hold preset values, each filled in entirely by its parameterless
 * constructor with no other members. Every string field except one is produced by calling
 * TextLineFormatCollection.b with a literal and the constructor's local integer a. That integer
 * matches the class suffix: 12, 6 or 13. Fields a constructor does not assign keep the runtime
 * defaults: null for strings, 0 for numbers.
 */
using System;
using System.Xml.XPath;

class TextLineFormatDefaults12 : ShapeSettings
{
    internal string FirstText;
    internal string SecondText;
    internal string ThirdText;
    internal string FourthText;
    internal string FifthText;
    internal string SixthText;

    public TextLineFormatDefaults12()
    {
        int a = 12;
        // Each call to b pairs a literal with the same local value 12, so changing a affects all
        // five results together.
        FirstText = Spire.Presentation.Collections.TextLineFormatCollection.b("Ôö¢Ôö¿Ôö£Ôö¿ÿúöÔöòÔöÿÔöÿÔö┼Ôö£Ôö¿Ôö╝Ôö╝Ôö╝Ôö£Ôö¿Ôö£", a);
        SecondText = Spire.Presentation.Collections.TextLineFormatCollection.b("Ôö£Ôö¿Ôö╝Ôö╝Ôö¿ÿúöÔöÿÔö╝Ôö¿Ôöÿ", a);
        ThirdText = Spire.Presentation.Collections.TextLineFormatCollection.b("Ôö£Ôö¿Ôö╝Ôö╝Ôö¿ÿúöÔöÿÔö╝ÔöÿÔö¼ÔöÿÔö£", a);
        // FourthText is assigned directly, without passing through b, so it stores the literal
        // exactly as written.
        FourthText = "ÔöÿôÉ";
        FifthText = Spire.Presentation.Collections.TextLineFormatCollection.b("Ôö£Ôö¿Ôö╝Ôö╝Ôö¿ÿúöÔöÿÔö╝ÔöÿÔöñÔö£Ôöÿ", a);
        SixthText = Spire.Presentation.Collections.TextLineFormatCollection.b("Ôö£Ôö¿Ôö╝Ôö╝Ôö¿ÿúöÔöÿÔö╝Ôö¼Ôö¼Ôö£ÔöÿÔö£", a);
    }
}

class TextLineFormatDefaults6 : ShapeSettings
{
    internal string FirstLine;
    internal int LineCount;
    internal string SecondLine;
    internal string ThirdLine;
    internal string FourthLine;
    internal string FifthLine;
    internal string SixthLine;
    internal string SeventhLine;
    internal float Width;
    internal float Height;
    internal float LeftOffset;
    internal float RightOffset;
    internal float TopOffset;
    internal float BottomOffset;

    public TextLineFormatDefaults6()
    {
        int a = 6;
        FirstLine = Spire.Presentation.Collections.TextLineFormatCollection.b("¥\u0019¤¡£¬£", a);
        // LineCount is a plain value of 2, independent of the string fields.
        LineCount = 2;
        SecondLine = Spire.Presentation.Collections.TextLineFormatCollection.b("«ò©¨êª", a);
        ThirdLine = Spire.Presentation.Collections.TextLineFormatCollection.b("±ž²¢", a);
        FourthLine = Spire.Presentation.Collections.TextLineFormatCollection.b("´¬¶·ÊÌ¾þ»þê", a);
        FifthLine = Spire.Presentation.Collections.TextLineFormatCollection.b("´¬¶·ÊÌ¾þ¸àÍ", a);
        SixthLine = Spire.Presentation.Collections.TextLineFormatCollection.b("´¬¶·ÊÌ¾þªÄ¶»", a);
        SeventhLine = Spire.Presentation.Collections.TextLineFormatCollection.b("î", a);
        // Only Width and Height get values here; the four offsets stay at 0f.
        Width = 100.0f;
        Height = 100.0f;
    }
}

class TextLineFormatDefaults13 : ShapeSettings
{
    internal float Scale;
    internal string FirstLine;
    internal string SecondLine;
    internal float Width;
    internal float Height;
    internal float TopOffset;
    internal float LeftOffset;
    internal float RightMargin;
    internal float BottomOffset;
    internal float LeftMargin;
    internal float TopMargin;
    internal float Rotation;
    internal float Opacity;
    internal float Brightness;
    internal float Contrast;
    internal float Weight;
    internal float Spacing;
    internal float Indent;
    internal float Limit;

    public TextLineFormatDefaults13()
    {
        int a = 13;
        FirstLine = Spire.Presentation.Collections.TextLineFormatCollection.b("£¦µ¦¸¼Õ", a);
        SecondLine = Spire.Presentation.Collections.TextLineFormatCollection.b("ò㫻·­ò¾ÙÒ", a);
        // Width and Height default to 100, matching TextLineFormatDefaults6, while Scale,
        // Rotation, Opacity and the other unassigned floats stay at 0f.
        Width = 100.0f;
        Height = 100.0f;
        // These four fields become float.NaN, so readers must test them with float.IsNaN, because
        // NaN compares unequal to every value, itself included.
        LeftOffset = Convert.ToSingle(Double.NaN);
        RightMargin = Convert.ToSingle(Double.NaN);
        LeftMargin = Convert.ToSingle(Double.NaN);
        TopMargin = Convert.ToSingle(Double.NaN);
    }
}
