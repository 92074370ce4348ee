/*
 * Gathers small support types: a style list searchable by type or name, a color style entry, an
 * XML element type with one keyword, a serializer for one boolean flag, a node that loads from and
 * saves to XML attributes, and a formatter that writes integers as Hebrew letter numerals.
 * SmartArtNode2 fills its fields either from an XML element or from defaults. Its Update methods
 * set Order and Rank by counting matching siblings in a passed collection. The Hebrew formatter
 * splits a number into groups of thousands and spells each group with one shared digit routine.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using Spire.Presentation.Diagrams;

internal partial class SmartArtStyleCollection : IEnumerable
{
    /// <summary>
    /// Backing list for the collection; enumeration, indexing and Add all go straight to it, so
    /// items keep the order in which they were added.
    /// </summary>
    private ArrayList items;

    [SpecialName]
    public int Count()
    {
        return items.Count;
    }

    [SpecialName]
    public SmartArtStyle GetItem(int index)
    {
        return (SmartArtStyle)items[index];
    }

    /// <summary>
    /// Linear scan that returns the first style whose sbh equals the given type, or null when none
    /// matches; later duplicates are never reached.
    /// </summary>
    [SpecialName]
    public SmartArtStyle FindByType(SmartArtStyleType styleType)
    {
        foreach (SmartArtStyle style in this)
        {
            if (style.sbh == styleType)
            {
                return style;
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-match scan as FindByType, comparing sbf to the name with ordinal string equality;
    /// a null name matches only a style whose sbf is null.
    /// </summary>
    public SmartArtStyle FindByName(string name)
    {
        foreach (SmartArtStyle style in this)
        {
            if (style.sbf == name)
            {
                return style;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the zero-based index the ArrayList gave the new item, so duplicates are accepted and
    /// get their own index.
    /// </summary>
    internal int Add(SmartArtStyle style)
    {
        return items.Add(style);
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}

internal class ColorStyleEntry
{
    internal string Key;

    internal string Title;

    internal string Description;

    internal SmartArtColorType Color;

    [SpecialName]
    public SmartArtColorType ColorType()
    {
        return Color;
    }

    /// <summary>
    /// Key is not set here and stays null until assigned directly.
    /// </summary>
    internal ColorStyleEntry(SmartArtColorType color, string title, string description)
    {
        Color = color;
        Description = description;
        Title = title;
    }
}

internal class DefinitionElement : XmlElementNode
{
    internal static readonly string[] Keywords;

    static DefinitionElement()
    {
        // A single-entry keyword table, filled once when the type is first used.
        Keywords = new string[]
        {
            Strings.GetString(14)
        };
    }

    public DefinitionElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }
}

internal class FlagElementSerializer4 : ArchivableObject
{
    internal bool IsVisible;

    public FlagElementSerializer4()
    {
    }

    /// <summary>
    /// Reads the flag before the base class reads its own attributes; when the attribute is absent,
    /// IsVisible falls back to false.
    /// </summary>
    internal override void ReadAttributes(XmlElementNode element)
    {
        IsVisible = element.dck(Strings.GetString(19), "", false);
        base.ReadAttributes(element);
    }

    /// <summary>
    /// Writes the flag first, then lets the base class add its attributes, mirroring the read
    /// order.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode element)
    {
        element.dcl(Strings.GetString(1), "", IsVisible, false);
        base.__n5feceb66ffc86f38d952786c(element);
    }
}

internal partial class SmartArtNode2
{
    internal string Label;

    internal int Order;

    internal string Id;

    internal string Caption;

    internal string Description;

    internal string Subtitle;

    internal string Text;

    internal int Rank;

    internal FillKind2 FillMode;

    [SpecialName]
    internal string GetText()
    {
        return Text;
    }

    [SpecialName]
    internal FillKind2 GetFillMode()
    {
        return FillMode;
    }

    [SpecialName]
    internal string GetLabel()
    {
        return Label;
    }

    /// <summary>
    /// Defaults are assigned before loading, so any attribute the element lacks keeps these values;
    /// a null element leaves the node at these defaults.
    /// </summary>
    internal SmartArtNode2(XmlElementNode element)
    {
        Label = "";
        Id = "";
        Caption = Strings.GetString(9);
        Description = "";
        Subtitle = Strings.GetString(9);
        Text = "";
        if (element != null)
        {
            LoadFromElement(element);
        }
    }

    internal SmartArtNode2(FillKind2 fillMode) : this(fillMode, string.Empty)
    {
        // The generated Id is a new uppercase GUID wrapped on both sides by the same table string,
        // so each node made this way gets a distinct Id.
        Id = Strings.GetString(17) + Guid.NewGuid().ToString().ToUpper() + Strings.GetString(17);
    }

    internal SmartArtNode2(FillKind2 fillMode, string id)
    {
        Label = "";
        Id = "";
        Caption = Strings.GetString(12);
        Description = "";
        Subtitle = Strings.GetString(12);
        Text = "";
        Id = id;
        FillMode = fillMode;
        Description = string.Empty;
        Label = string.Empty;
        Text = string.Empty;
        Caption = Strings.GetString(12);
        Subtitle = Strings.GetString(12);
    }

    /// <summary>
    /// Order becomes the count of other nodes that share both this label and this fill mode,
    /// compared by reference to exclude itself. For example, if two other nodes have label "A" with
    /// the same mode, Order becomes 2.
    /// </summary>
    internal void UpdateLabelAndLevel(ITextSource source, ChildElement3 nodes)
    {
        if (source == null)
        {
            throw new ArgumentNullException(Strings.GetString(13));
        }
        Label = source.agzg();
        int num = 0;
        foreach (SmartArtNode2 node in nodes)
        {
            if (node != this && node.GetLabel() == Label && node.GetFillMode() == FillMode)
            {
                num++;
            }
        }
        Order = num;
    }

    /// <summary>
    /// Same counting as UpdateLabelAndLevel but keyed on Text, and the result goes to Rank.
    /// </summary>
    internal void UpdateTextAndRank(ITextSource source, ChildElement3 nodes)
    {
        if (source == null)
        {
            throw new ArgumentNullException(Strings.GetString(14));
        }
        Text = source.agzg();
        int num = 0;
        foreach (SmartArtNode2 node in nodes)
        {
            if (node != this && node.GetText() == Text && node.GetFillMode() == FillMode)
            {
                num++;
            }
        }
        Rank = num;
    }

    internal void SetCaption(ITextSource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(Strings.GetString(0));
        }
        Caption = source.agzg();
    }

    internal void SetSubtitle(ITextSource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(Strings.GetString(4));
        }
        Subtitle = source.agzg();
    }

    /// <summary>
    /// Null is rejected, but an empty string is accepted and stored.
    /// </summary>
    internal void SetDescription(string description)
    {
        if (description == null)
        {
            throw new ArgumentNullException(Strings.GetString(14));
        }
        Description = description;
    }

    internal void LoadFromElement(XmlElementNode element)
    {
        Label = element.GetAttribute(Strings.GetString(5));
        Order = element.dck(Strings.GetString(5), "", 0);
        Id = element.GetAttribute(Strings.GetString(5));
        Caption = element.dck(Strings.GetString(5), "", Strings.GetString(5));
        Description = element.dck(Strings.GetString(5), "", "");
        Subtitle = element.dck(Strings.GetString(5), "", Strings.GetString(5));
        Text = element.GetAttribute(Strings.GetString(5));
        Rank = element.dck(Strings.GetString(5), "", 0);
        string text = element.dck(Strings.GetString(5), "", Strings.GetString(5));
        // A null mode value returns early and leaves FillMode at its current value; text that
        // matches no branch below also leaves it unchanged.
        if (text == null)
        {
            return;
        }
        if (text == Strings.GetString(5))
        {
            FillMode = FillKind2.Document;
        }
        else if (text == Strings.GetString(5))
        {
            FillMode = FillKind2.Connection;
        }
        else if (text == Strings.GetString(5))
        {
            FillMode = FillKind2.Node;
        }
        else if (text == Strings.GetString(5))
        {
            FillMode = FillKind2.Data;
        }
    }

    /// <summary>
    /// Id is written first, then one attribute for the fill mode; a FillMode outside the four cases
    /// writes nothing for it. The remaining fields follow, with their defaults passed alongside.
    /// </summary>
    internal void SaveToElement(XmlElementNode element)
    {
        element.SetAttribute(Strings.GetString(11), Id);
        switch (FillMode)
        {
            case FillKind2.Document:
                element.dck(Strings.GetString(11), "", Strings.GetString(11), Strings.GetString(11));
                break;
            case FillKind2.Connection:
                element.dck(Strings.GetString(11), "", Strings.GetString(11), Strings.GetString(11));
                break;
            case FillKind2.Node:
                element.dck(Strings.GetString(11), "", Strings.GetString(11), Strings.GetString(11));
                break;
            case FillKind2.Data:
                element.dck(Strings.GetString(11), "", Strings.GetString(11), Strings.GetString(11));
                break;
        }
        element.SetAttribute(Strings.GetString(11), Text);
        element.SetAttribute(Strings.GetString(11), Label);
        element.dcl(Strings.GetString(11), "", Rank);
        element.dcl(Strings.GetString(11), "", Order);
        element.dck(Strings.GetString(11), "", Caption, Strings.GetString(11));
        element.dck(Strings.GetString(11), "", Subtitle, Strings.GetString(11));
        element.dck(Strings.GetString(11), "", Description, "");
    }
}

internal class HebrewNumeralFormatter : NumberFormatBase
{
    public static readonly HebrewNumeralFormatter Instance = new HebrewNumeralFormatter();

    /// <summary>
    /// Hundreds letters for 100 to 400; larger hundreds are built by repeating the last letter.
    /// </summary>
    private static char[] HundredLetters = new char[] { 'ק', 'ר', 'ש', 'ת' };

    private static char[] TenLetters = new char[] { 'י', 'כ', 'ל', 'מ', 'נ', 'ס', 'ע', 'פ', 'צ' };

    private static char[] UnitLetters = new char[] { 'א', 'ב', 'ג', 'ד', 'ה', 'ו', 'ז', 'ח', 'ט' };

    private void AppendHebrewDigits(StringBuilder builder, int number)
    {
        // Each 400 is written as the last hundreds letter, then the remainder as one letter. For
        // example, 700 gives 7, so it writes ת, leaves 3, and then writes ש.
        int digit = number / 100;
        while (digit > 4)
        {
            builder.Append(HundredLetters[3]);
            digit -= 4;
        }
        if (digit > 0)
        {
            builder.Append(HundredLetters[digit - 1]);
        }
        number %= 100;
        // The values 15 and 16 are written with fixed strings instead of the usual tens and units
        // letters, and the method returns early.
        if (number == 15)
        {
            builder.Append(Strings.GetString(12));
            return;
        }
        if (number == 16)
        {
            builder.Append(Strings.GetString(12));
            return;
        }
        // Tens and units each map to one letter with zero skipped. For example, 123 gives ק, then
        // כ for 2 tens, then ג for 3 units.
        digit = number / 10;
        if (digit > 0)
        {
            builder.Append(TenLetters[digit - 1]);
        }
        digit = number % 10;
        if (digit > 0)
        {
            builder.Append(UnitLetters[digit - 1]);
        }
    }

    public string FormatHebrewNumber(string format, int number)
    {
        StringBuilder builder = new StringBuilder();
        // Each group above one thousand is spelled with the same digit routine and followed by the
        // Hebrew geresh mark U+05F3; the comparisons are strict, so a group is written only when
        // number exceeds the bound.
        if (number > 1000000000)
        {
            AppendHebrewDigits(builder, number / 1000000000);
            builder.Append('\u05F3');
        }
        number %= 1000000000;
        if (number > 1000000)
        {
            AppendHebrewDigits(builder, number / 1000000);
            builder.Append('\u05F3');
        }
        number %= 1000000;
        if (number > 1000)
        {
            AppendHebrewDigits(builder, number / 1000);
            builder.Append('\u05F3');
        }
        number %= 1000;
        if (number > 0)
        {
            AppendHebrewDigits(builder, number);
        }
        // With two or more characters, a double quote goes before the last letter, so 123 becomes
        // קכ"ג; a single character instead gets a trailing apostrophe, so 5 becomes ה'.
        if (builder.Length >= 2)
        {
            builder.Insert(builder.Length - 1, '"');
        }
        else
        {
            builder.Append('\'');
        }
        return builder.ToString();
    }
}
