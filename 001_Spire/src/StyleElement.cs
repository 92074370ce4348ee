/*
 * An element that exposes two StyleKind properties, two doubles and a bool. Each one is converted
 * on every get and set rather than cached in a field. The static constructor fills FlagNames, a
 * three-entry list, and ValueName before any property can use them.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class StyleElement : XmlElementBase
{
    internal static readonly NameList FlagNames;
    internal static readonly string ReservedName;
    internal static readonly string ValueName;
    internal static readonly string DefaultName;

    public StyleElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    public StyleKind Alignment
    {
        // The getter passes FlagNames and ValueName with 0 as the last argument and casts the
        // result to StyleKind. The setter sends the enum's int through dro with the same list.
        get { return (StyleKind)drn(FlagNames, TextLineFormatCollection.b("", 12), ValueName, 0); }
        set { dro(FlagNames, TextLineFormatCollection.b("", 12), ValueName, (int)value); }
    }

    public StyleKind Direction
    {
        get { return (StyleKind)drn(FlagNames, TextLineFormatCollection.b("", 5), ValueName, 0); }
        set { dro(FlagNames, TextLineFormatCollection.b("", 7), ValueName, (int)value); }
    }

    public double Opacity
    {
        // Passes 0d as the last argument, so this getter has a plain number to return.
        get { return drp(TextLineFormatCollection.b("", 4), NamespaceURI, 0d); }
        set { dro(TextLineFormatCollection.b("", 17), NamespaceURI, value); }
    }

    public double Size
    {
        get { return drp(TextLineFormatCollection.b("", 4), NamespaceURI, 0d); }
        set { dro(TextLineFormatCollection.b("", 18), NamespaceURI, value); }
    }

    public bool Visible
    {
        // Passes false as the last argument, where the double getters pass 0d.
        get { return drn(TextLineFormatCollection.b("", 2), NamespaceURI, false); }
        set { dro(TextLineFormatCollection.b("", 6), NamespaceURI, value); }
    }

    static StyleElement()
    {
        int key = 13;

        string[] names = new string[]
        {
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key)
        };
        FlagNames = new NameList(names);
        ReservedName = TextLineFormatCollection.b("", key);
        ValueName = TextLineFormatCollection.b("", key);
        DefaultName = TextLineFormatCollection.b("", key);
    }
}
