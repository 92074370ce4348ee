/*
 * Wraps an XML element and exposes its settings as typed properties. Fill converts between a
 * TextDirection and an entry of the FillNames list through the base helpers dcg and dch. Value
 * keeps its data as the inner text of a child element in this element's own namespace. Caption and
 * Tag read and write plain attributes with no namespace.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;
using System.Globalization;

internal class XmlPropertyElement : ElementNode
{
    internal static readonly string DefaultName = TextLineFormatCollection.b("", 4);
    internal static readonly NamedIndexList FillNames = new NamedIndexList(new string[]
    {
        TextLineFormatCollection.b("", 4),
        TextLineFormatCollection.b("", 4),
        TextLineFormatCollection.b("", 4),
        TextLineFormatCollection.b("", 4),
        TextLineFormatCollection.b("", 4),
        TextLineFormatCollection.b("", 4)
    });

    public XmlPropertyElement(string prefix, string localName, string namespaceURI, XmlDocument document)
        : base(prefix, localName, namespaceURI, document)
    {
    }

    internal TextDirection Fill
    {
        get
        {
            // The stored value is narrowed to sbyte before the enum cast, so only values in the
            // range -128 to 127 survive unchanged.
            return (TextDirection)((sbyte)this.dcg(FillNames, TextLineFormatCollection.b("", 3), "", 3));
        }
        set
        {
            // NotDefined is ignored rather than written, so the element keeps whatever fill it
            // already had.
            if (value == TextDirection.NotDefined)
            {
                return;
            }
            this.dch(FillNames, TextLineFormatCollection.b("", 14), "", (int)((sbyte)value));
        }
    }

    internal object Value
    {
        get
        {
            ElementNode node = this.dcg(TextLineFormatCollection.b("", 5), this.NamespaceURI);
            // Returns null when the child element is absent and otherwise its text as a string,
            // never the original type that was set.
            if (node != null)
            {
                return node.InnerText;
            }
            return null;
        }
        set
        {
            ElementNode node = dch(TextLineFormatCollection.b("", 18), this.NamespaceURI);
            // DateTime values are stored as their OLE Automation day number, not as formatted
            // text.
            if (value is DateTime)
            {
                node.InnerText = Convert.ToString(((DateTime)value).ToOADate(), System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // The invariant culture keeps the decimal separator a period, so 1.5 is written as
                // "1.5" under any current culture.
                node.InnerText = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    internal string Caption
    {
        get
        {
            return GetAttribute(TextLineFormatCollection.b("", 14), "");
        }
        set
        {
            SetAttribute(TextLineFormatCollection.b("", 9), "", value);
        }
    }

    internal string Tag
    {
        get
        {
            return GetAttribute(TextLineFormatCollection.b("", 2), "");
        }
        set
        {
            SetAttribute(TextLineFormatCollection.b("", 7), "", value);
        }
    }
}
