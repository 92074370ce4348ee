/*
 * Wraps an XML element whose kind, value and two plain attributes are read and written through
 * helpers inherited from af. The kind goes through the KindNames table that the static constructor
 * builds. The value is kept as the inner text of a child element in this element's own namespace.
 * The two attributes carry no namespace. Each getter and setter works alone, and the only state
 * they share is the underlying XML node.
 */
using System;
using System.Globalization;
using System.Xml;
using Spire.Presentation.Collections;

internal class CustomPropertyElement : af
{
    internal static readonly string NodeName;

    internal static readonly sprⅴ KindNames;

    public CustomPropertyElement(string prefix, string localName, string namespaceUri, XmlDocument document) : 
            base(prefix, localName, namespaceUri, document)
    {
    }

    /// <summary>
    /// Asks the inherited ᜀ helper to map the stored name through KindNames, then casts the integer
    /// result through sbyte to e.
    /// </summary>
    internal e Kind()
    {
        return (e)(sbyte)ᜀ(KindNames, TextLineFormatCollection.b("", 7), "", 3);
    }

    internal void SetKind(e value)
    {
        // Passing e.ᜃ is a no-op that leaves whatever kind is already stored.
        if (value == e.ᜃ) {
            return;
        }
        ᜁ(KindNames, TextLineFormatCollection.b("", 2), "", (int)value);
    }

    /// <summary>
    /// Returns the child's inner text as a string, so callers get text back even for values stored
    /// as numbers or dates, and null when no such child exists.
    /// </summary>
    internal object Value()
    {
        af child = ᜀ(TextLineFormatCollection.b("", 9), this.NamespaceURI);
        if (child != null) {
            return child.InnerText;
        }
        return null;
    }

    internal void SetValue(object value)
    {
        af child = ᜇ(TextLineFormatCollection.b("", 15), this.NamespaceURI);
        // A DateTime is stored as its OLE Automation date number with invariant culture (midnight
        // 1 January 1900 becomes "2"), so it reads back as a number string, not a date text.
        if (value is DateTime) {
            DateTime date = (DateTime)value;
            child.InnerText = Convert.ToString(date.ToOADate(), CultureInfo.InvariantCulture);
            return;
        }
        // Any other value is formatted with invariant culture, so decimal separators do not depend
        // on the current culture.
        child.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    internal string PrimaryAttribute()
    {
        return GetAttribute(TextLineFormatCollection.b("", 13), "");
    }

    internal void SetPrimaryAttribute(string value)
    {
        SetAttribute(TextLineFormatCollection.b("", 6), "", value);
    }

    internal string SecondaryAttribute()
    {
        return GetAttribute(TextLineFormatCollection.b("", 9), "");
    }

    internal void SetSecondaryAttribute(string value)
    {
        SetAttribute(TextLineFormatCollection.b("", 10), "", value);
    }

    static CustomPropertyElement()
    {
        NodeName = TextLineFormatCollection.b("", 18);
        string[] names = new string[6];
        names[0] = TextLineFormatCollection.b("", 18);
        names[1] = TextLineFormatCollection.b("", 18);
        names[2] = TextLineFormatCollection.b("", 18);
        names[3] = TextLineFormatCollection.b("", 18);
        names[4] = TextLineFormatCollection.b("", 18);
        names[5] = TextLineFormatCollection.b("", 18);
        KindNames = new sprⅴ(names);
    }
}
