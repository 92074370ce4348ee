/*
 * Reads and writes an XML element that holds at most one child, either a bullet element or a
 * numbered element, stored in a ChildElement wrapper under its name. ReadXml walks the element's
 * content up to its own end tag, builds the wrapper from each recognised child and skips
 * everything else, so a later recognised child replaces an earlier one. WriteXml writes the start
 * tag, hands the stored child to its own WriteXml under the stored name, then closes the tag.
 * Initialize points WriteCallback at CreateChildElement, which builds an empty child by name and
 * accepts only one.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class BulletSetting : XmlElementBase2
{
    private ChildElement _childElements;
    private ChildElement.ElementHandler _writeCallback;

    public BulletSetting(XmlReader reader) : base(reader)
    {
    }

    public BulletSetting()
    {
    }

    public ChildElement.ElementHandler WriteCallback
    {
        get { return _writeCallback; }
    }

    public ChildElement ChildElements
    {
        get { return _childElements; }
        set { _childElements = value; }
    }

    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }

        bool skipped = false;
        // After Skip the reader already sits on the next node, so Read is not called again in that
        // case; calling it would jump over a sibling.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            // Only the local name is compared, so the loop ends at the first end tag that shares
            // this element's name.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                break;
            }

            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            string childName = reader.LocalName;
            // The child element is constructed from the reader, which consumes that child's
            // subtree before the loop continues.
            if (childName == TextLineFormatCollection.b("", 13))
            {
                _childElements = ChildElement.Create<XmlBulletElement>(TextLineFormatCollection.b("", 13), new XmlBulletElement(reader));
            }
            else if (childName == TextLineFormatCollection.b("", 13))
            {
                _childElements = ChildElement.Create<XmlNumberedElement>(TextLineFormatCollection.b("", 13), new XmlNumberedElement(reader));
            }
            else
            {
                // Unrecognised children are skipped whole, including their descendants.
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    protected override void Reset()
    {
    }

    protected override void Initialize()
    {
        _writeCallback = new ChildElement.ElementHandler(CreateChildElement);
    }

    protected override void Finish()
    {
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        // With no child set, only an empty element is written.
        if (_childElements != null)
        {
            string childName = _childElements.GetName();
            if (childName == TextLineFormatCollection.b("", 2))
            {
                _childElements.GetElement<XmlBulletElement>().WriteXml(TextLineFormatCollection.b("", 2), writer, _childElements.GetName());
            }
            else if (childName == TextLineFormatCollection.b("", 2))
            {
                _childElements.GetElement<XmlNumberedElement>().WriteXml(TextLineFormatCollection.b("", 2), writer, _childElements.GetName());
            }
        }
        writer.WriteEndElement();
    }

    private ChildElement CreateChildElement(string name)
    {
        // A second call after a child exists throws, as does an unrecognised name, whose text is
        // appended to the message.
        if (_childElements != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 18));
        }

        if (name == TextLineFormatCollection.b("", 18))
        {
            _childElements = ChildElement.Create<XmlBulletElement>(TextLineFormatCollection.b("", 18), new XmlBulletElement());
        }
        else if (name == TextLineFormatCollection.b("", 18))
        {
            _childElements = ChildElement.Create<XmlNumberedElement>(TextLineFormatCollection.b("", 18), new XmlNumberedElement());
        }
        else
        {
            throw new Exception(TextLineFormatCollection.b("", 18) + name);
        }

        return _childElements;
    }

    public delegate void BulletVisitor(BulletSetting setting);

    public delegate BulletSetting BulletFactory();

    public delegate void BulletHandler(BulletSetting setting);
}
