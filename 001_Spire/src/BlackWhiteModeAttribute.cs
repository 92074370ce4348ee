/*
 * Exposes a black-and-white mode on an XML element node as an enum property. A static set of
 * eleven names is built once, when the type initializes, and passed to the inherited dck call on
 * every read and write. The getter casts the int that call returns to BlackWhiteMode, and the
 * setter passes the enum's int value.
 */
using Spire.Presentation.Drawing;

internal class BlackWhiteModeAttribute : XmlElementNode
{
    /// <summary>
    /// Every instance shares this set, and both accessors of Mode read it, so editing the list
    /// affects reading and writing alike.
    /// </summary>
    internal static readonly AttributeNameSet AttributeNames = new AttributeNameSet(new string[]
    {
        Spire.Presentation.Collections.TextLineFormatCollection.b("if", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("enuwrks", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("baLwDarkGray", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("oter", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("ShaderaPe", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("]stresyw", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("hloteyw", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("spimhw", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("BlackandWhite", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("wStPrus", 6),
        Spire.Presentation.Collections.TextLineFormatCollection.b("]waa", 6)
    });

    internal static readonly string DefaultName = Spire.Presentation.Collections.TextLineFormatCollection.b("eieses", 6);

    /// <summary>
    /// Passes all four arguments unchanged to the base constructor and sets no state of its own.
    /// </summary>
    public BlackWhiteModeAttribute(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    public BlackWhiteMode Mode
    {
        get
        {
            // The cast does no range check, so any int the call returns becomes a BlackWhiteMode
            // value even when no named member matches it.
            return (BlackWhiteMode)dck(AttributeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), "", -1);
        }
        set
        {
            // Converts the enum to its underlying int before passing it on, using the same name
            // set as the getter.
            dck(AttributeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), "", (int)value, -1);
        }
    }
}
