/*
 * Loads an XML element that can hold up to three kinds of child element, keeping at most one of
 * each in its own field, and writes them back out. ReadElementContent walks the children until the
 * element's own end tag, builds a child object for each recognised name and skips all other
 * elements. WriteContent emits the stored children inside a new start and end tag, in a fixed
 * order. InitializeState binds factory and setter delegates to this instance, and the public
 * properties hand those delegates out, so outside code can add or replace children.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal partial class ContainerElement : XmlElementBase2
{
    /// <summary>
    /// Each field is null until a child of that kind is read, created or set, and WriteContent
    /// omits any child that is still null.
    /// </summary>
    private PrimaryChildElement primaryChild;
    private SecondaryChildElement secondaryChild;
    private ExtensionChildElement extensionChild;
    /// <summary>
    /// These delegates are null until InitializeState runs, and then stay bound to this instance's
    /// private create and set methods.
    /// </summary>
    private PrimaryChildElement.ElementFactory primaryChildFactory;
    private PrimaryChildElement.ElementWriteHandler primaryChildSetter;
    private SecondaryChildElement.ElementFactory secondaryChildFactory;
    private SecondaryChildElement.ElementWriteHandler secondaryChildSetter;
    private ExtensionChildBase.ElementFactory extensionChildFactory;
    private ExtensionChildBase.ElementReadHandler extensionChildSetter;

    public delegate ContainerElement ElementFactory();

    public delegate void ElementWriteHandler(ContainerElement element);

    public delegate void ElementReadHandler(ContainerElement element);

    protected override void ReadElementContent(XmlReader reader)
    {
        // The key goes with every name lookup through TextLineFormatCollection.b in this method.
        int key = 13;
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // A self-closing element has no end tag, so reading further would consume the siblings
        // that follow it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // After reader.Skip() the reader already sits on the next node, so the flag stops one
        // extra Read. For example, in a container holding x followed by y, skipping x leaves the
        // reader on y, and a further Read would pass over y unseen.
        bool skipped = false;
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            // Recognised children are consumed by their constructors and others by Skip, so a
            // matching end tag at this level is the container's own closing tag.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            // Text, whitespace and comment nodes between children are ignored.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string childName = reader.LocalName;
            // A repeated child of the same kind replaces the one read earlier, because the field
            // is simply overwritten.
            if (childName == TextLineFormatCollection.b("spTree", key))
            {
                primaryChild = new PrimaryChildElement(reader);
            }
            else if (childName == TextLineFormatCollection.b("spTree", key))
            {
                secondaryChild = new SecondaryChildElement(reader);
            }
            else if (childName == TextLineFormatCollection.b("spTree", key))
            {
                extensionChild = new ExtensionChildElement(reader);
            }
            else
            {
                // Skip discards the whole subtree of an unrecognised element, so its content is
                // not kept and is not written back.
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    public ContainerElement(XmlReader reader) :
            base(reader)
    {
    }

    public ContainerElement()
    {
    }

    protected override void ResetState()
    {
    }

    protected override void InitializeState()
    {
        primaryChildFactory = new PrimaryChildElement.ElementFactory(CreatePrimaryChild);
        primaryChildSetter = new PrimaryChildElement.ElementWriteHandler(SetPrimaryChild);
        secondaryChildFactory = new SecondaryChildElement.ElementFactory(CreateSecondaryChild);
        secondaryChildSetter = new SecondaryChildElement.ElementWriteHandler(SetSecondaryChild);
        extensionChildFactory = new ExtensionChildBase.ElementFactory(CreateExtensionChild);
        extensionChildSetter = new ExtensionChildBase.ElementReadHandler(SetExtensionChild);
    }

    protected override void ClearState()
    {
    }

    /// <summary>
    /// Children are written in the order primary, secondary, extension, and null ones are left out,
    /// so a container with no children comes out as an empty element.
    /// </summary>
    public override void WriteContent(string prefix, XmlWriter writer, string localName)
    {
        int key = 4;
        writer.WriteStartElement(prefix, localName, null);
        if (primaryChild != null)
        {
            primaryChild.WriteContent(TextLineFormatCollection.b("spTree", key), writer, TextLineFormatCollection.b("spTree", key));
        }
        if (secondaryChild != null)
        {
            secondaryChild.WriteContent(TextLineFormatCollection.b("spTree", key), writer, TextLineFormatCollection.b("spTree", key));
        }
        if (extensionChild != null)
        {
            extensionChild.WriteContent(TextLineFormatCollection.b("spTree", key), writer, TextLineFormatCollection.b("spTree", key));
        }
        writer.WriteEndElement();
    }

    public PrimaryChildElement.ElementFactory PrimaryChildFactory
    {
        get
        {
            return primaryChildFactory;
        }
    }

    public PrimaryChildElement.ElementWriteHandler PrimaryChildSetter
    {
        get
        {
            return primaryChildSetter;
        }
    }

    private PrimaryChildElement CreatePrimaryChild()
    {
        int key = 7;
        // The factory refuses to create a second child while one exists and throws instead of
        // replacing it.
        if (primaryChild != null)
        {
            throw new System.Exception(TextLineFormatCollection.b("spTree", key));
        }
        primaryChild = new PrimaryChildElement();
        return primaryChild;
    }

    /// <summary>
    /// Unlike the factory, the setter overwrites any existing child without a check, and passing
    /// null removes it.
    /// </summary>
    private void SetPrimaryChild(PrimaryChildElement value)
    {
        primaryChild = value;
    }

    public SecondaryChildElement.ElementFactory SecondaryChildFactory
    {
        get
        {
            return secondaryChildFactory;
        }
    }

    public SecondaryChildElement.ElementWriteHandler SecondaryChildSetter
    {
        get
        {
            return secondaryChildSetter;
        }
    }

    private SecondaryChildElement CreateSecondaryChild()
    {
        int key = 5;
        if (secondaryChild != null)
        {
            throw new System.Exception(TextLineFormatCollection.b("spTree", key));
        }
        secondaryChild = new SecondaryChildElement();
        return secondaryChild;
    }

    private void SetSecondaryChild(SecondaryChildElement value)
    {
        secondaryChild = value;
    }

    public ExtensionChildBase.ElementFactory ExtensionChildFactory
    {
        get
        {
            return extensionChildFactory;
        }
    }

    public ExtensionChildBase.ElementReadHandler ExtensionChildSetter
    {
        get
        {
            return extensionChildSetter;
        }
    }

    private ExtensionChildBase CreateExtensionChild()
    {
        int key = 10;
        if (extensionChild != null)
        {
            throw new System.Exception(TextLineFormatCollection.b("spTree", key));
        }
        extensionChild = new ExtensionChildElement();
        return extensionChild;
    }

    private void SetExtensionChild(ExtensionChildBase value)
    {
        // The cast throws InvalidCastException for an ExtensionChildBase that is not an
        // ExtensionChildElement.
        extensionChild = (ExtensionChildElement)value;
    }

    public PrimaryChildElement PrimaryChild
    {
        get
        {
            return primaryChild;
        }
    }

    public SecondaryChildElement SecondaryChild
    {
        get
        {
            return secondaryChild;
        }
    }

    /// <summary>
    /// The child is exposed through its base type, although the field itself holds an
    /// ExtensionChildElement.
    /// </summary>
    public ExtensionChildBase ExtensionChild
    {
        get
        {
            return extensionChild;
        }
    }
}
