/*
 * Maps one XML element to six optional string attributes and one nested child element, and writes
 * them back out. Reading starts in ReadFromXml, which collects the attributes through
 * ReadAttributes and then walks the child nodes. It builds a NestedElement for the recognised
 * child and skips every other child. Attribute names are resolved through a name-to-index table
 * held on AttributeNameMaps and shared by all instances. WriteElement emits only the attributes
 * that are non-null, then the nested child, so the extension must be set before writing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;

internal class AttributeSetElement : XmlElementBase2
{
    public delegate AttributeSetElement AttributeSetElementFactory();

    public delegate void AttributeSetElementHandler(AttributeSetElement element);

    public delegate void AttributeSetElementCallback(AttributeSetElement element);

    /// <summary>
    /// Attribute values as read or set; null means the attribute is absent, and WriteElement then
    /// omits it.
    /// </summary>
    private string attribute1;
    private string attribute2;
    private string attribute3;
    private string attribute4;
    private string attribute5;
    private string attribute6;
    /// <summary>
    /// Child element parsed from the matching child node; WriteElement calls into it without a null
    /// check.
    /// </summary>
    private NestedElement extension;

    protected override void ReadFromXml(XmlReader reader)
    {
        // Kept so the loop can recognise this element's own end tag and stop there.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element has no end tag, so reading further would consume the parent's content.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // reader.Skip() already leaves the reader on the node after the skipped element. After a
        // skip, the loop examines that node without calling Read, so a sibling right after a
        // skipped element is not missed. The EOF check ends the loop when the skip ran to the end
        // of the input.
        bool skipped = false;
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string childName = reader.LocalName;
                if (childName != null && childName == ("").ToString(CultureInfo.InvariantCulture))
                {
                    // NestedElement reads the child from the reader's current position; a later
                    // matching child replaces an earlier one.
                    extension = new NestedElement(reader);
                }
                else
                {
                    reader.Skip();
                    skipped = true;
                }
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        // Each attribute is visited in document order, with the reader positioned on the attribute
        // node.
        while (reader.MoveToNextAttribute())
        {
            // Attributes with this prefix are ignored before any name lookup.
            if (reader.Prefix == ("").ToString(CultureInfo.InvariantCulture))
            {
                continue;
            }
            string attributeName = GetLocalName(reader);
            if (attributeName == null)
            {
                continue;
            }
            // The table is built on first use and then reused by every instance. Its values are
            // the case numbers in the switch below, so keys and cases must stay in step.
            if (AttributeNameMaps.AttributeSetIndices == null)
            {
                Dictionary<string, int> indices = new Dictionary<string, int>(6);
                indices.Add(("").ToString(CultureInfo.InvariantCulture), 0);
                indices.Add(("").ToString(CultureInfo.InvariantCulture), 1);
                indices.Add(("").ToString(CultureInfo.InvariantCulture), 2);
                indices.Add(("").ToString(CultureInfo.InvariantCulture), 3);
                indices.Add(("").ToString(CultureInfo.InvariantCulture), 4);
                indices.Add(("").ToString(CultureInfo.InvariantCulture), 5);
                AttributeNameMaps.AttributeSetIndices = indices;
            }
            int index;
            // Names not in the table are ignored rather than rejected.
            if (!AttributeNameMaps.AttributeSetIndices.TryGetValue(attributeName, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    attribute1 = reader.Value;
                    break;
                case 1:
                    attribute2 = reader.Value;
                    break;
                case 2:
                    attribute3 = reader.Value;
                    break;
                case 3:
                    attribute4 = reader.Value;
                    break;
                case 4:
                    attribute5 = reader.Value;
                    break;
                case 5:
                    attribute6 = reader.Value;
                    break;
            }
        }
        // Moves the reader from the last attribute back to the element node, which ReadFromXml
        // needs before it tests IsEmptyElement and reads the children.
        reader.MoveToElement();
    }

    public AttributeSetElement(XmlReader reader) : base(reader) { }

    public AttributeSetElement() { }

    protected override void ResetState()
    {
    }

    protected override void OnReadStarting()
    {
    }

    protected override void OnReadCompleted()
    {
        extension = new NestedElement();
    }

    public override void WriteElement(string localName, XmlWriter writer, string ns)
    {
        // Attributes must come after WriteStartElement and before the nested child, because
        // XmlWriter cannot add attributes once element content has started.
        writer.WriteStartElement(localName, ns, null);
        if (attribute1 != null)
        {
            writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), attribute1);
        }
        if (attribute2 != null)
        {
            writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), attribute2);
        }
        if (attribute3 != null)
        {
            writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), attribute3);
        }
        if (attribute4 != null)
        {
            writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), attribute4);
        }
        if (attribute5 != null)
        {
            writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), attribute5);
        }
        if (attribute6 != null)
        {
            writer.WriteAttributeString(("").ToString(CultureInfo.InvariantCulture), attribute6);
        }
        // Written after all the attributes; a null extension would throw here.
        extension.WriteElement(("").ToString(CultureInfo.InvariantCulture), writer, ("").ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
    }

    /// <summary>
    /// These getter and setter pairs expose the fields directly, with no validation; setting null
    /// drops the attribute from the next write.
    /// </summary>
    [SpecialName]
    public string Attribute1()
    {
        return attribute1;
    }

    [SpecialName]
    public void Attribute1(string value)
    {
        attribute1 = value;
    }

    [SpecialName]
    public string Attribute2()
    {
        return attribute2;
    }

    [SpecialName]
    public void Attribute2(string value)
    {
        attribute2 = value;
    }

    [SpecialName]
    public string Attribute3()
    {
        return attribute3;
    }

    [SpecialName]
    public void Attribute3(string value)
    {
        attribute3 = value;
    }

    [SpecialName]
    public string Attribute4()
    {
        return attribute4;
    }

    [SpecialName]
    public void Attribute4(string value)
    {
        attribute4 = value;
    }

    [SpecialName]
    public string Attribute5()
    {
        return attribute5;
    }

    [SpecialName]
    public void Attribute5(string value)
    {
        attribute5 = value;
    }

    [SpecialName]
    public string Attribute6()
    {
        return attribute6;
    }

    [SpecialName]
    public void Attribute6(string value)
    {
        attribute6 = value;
    }

    [SpecialName]
    public NestedElement Extension()
    {
        return extension;
    }
}
