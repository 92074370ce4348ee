/*
 * Wraps an XML element whose content that matters is one attribute, kept as a raw string.
 * ReadElement reads attributes through ReadAttributes and then skips every child element up to the
 * matching end tag, and WriteElement writes the element back with that single attribute. The reset
 * and state overrides do nothing, so the value survives them unchanged.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class SingleAttributeElement : XmlElementBase2
{
    public delegate SingleAttributeElement SingleAttributeElementFactory();

    public delegate void SingleAttributeElementHandler(SingleAttributeElement element);

    public delegate void SingleAttributeElementAction(SingleAttributeElement element);

    /// <summary>
    /// Stays null until a matching attribute is read or SetValue is called; nothing restores a
    /// default.
    /// </summary>
    private string value;

    protected override void ReadElement(XmlReader reader)
    {
        // Skip already advances to the next node, so this flag stops the loop from reading past
        // it.
        bool skipped = false;
        string localName = reader.LocalName;
        ReadAttributes(reader);
        if(reader.IsEmptyElement)
        {
            return;
        }
        while(true)
        {
            if(!skipped || reader.EOF)
            {
                if(!reader.Read())
                {
                    break;
                }
            }
            if((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == localName))
            {
                break;
            }
            skipped = false;
            if(reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        string name = null;
        while(reader.MoveToNextAttribute())
        {
            if(reader.Prefix == TextLineFormatCollection.b("", 15))
            {
                continue;
            }
            // Attributes for which ᜂ returns null are passed over.
            if((name = ᜂ(reader)) == null)
            {
                continue;
            }
            if(name == TextLineFormatCollection.b("", 15))
            {
                // Stored verbatim, with no parsing or validation.
                value = reader.Value;
            }
        }
        // Returns the reader to the element node so the IsEmptyElement test in ReadElement applies
        // to the element, not an attribute.
        reader.MoveToElement();
    }

    public SingleAttributeElement(XmlReader reader) : base(reader)
    {
    }

    public SingleAttributeElement()
    {
    }

    protected override void ResetToDefaults()
    {
    }

    protected override void ClearState()
    {
    }

    protected override void InitializeState()
    {
    }

    /// <summary>
    /// Saves the object to an Xml element.
    /// </summary>
    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, (string)null);
        // Written on every call, whether or not value was ever set.
        writer.WriteAttributeString(TextLineFormatCollection.b("", 5), value);
        writer.WriteEndElement();
    }

    public string GetValue()
    {
        return value;
    }

    public void SetValue(string newValue)
    {
        value = newValue;
    }
}
