using System;
using System.Windows.Forms;
using System.Xml;
using System.Web.UI;
using System.Xml.Serialization;
using Spire.Presentation.Collections;

/// <summary>
/// Reads and writes an xml element that holds a single child element.
/// </summary>
internal class ElementContentReader : XmlElementBase2
{
    /// <summary>
    /// New instance of the ElementContentReader class.
    /// </summary>
    public ElementContentReader(XmlReader xmlReader)
        : base(xmlReader)
    {

    }

    /// <summary>
    /// New instance of the ElementContentReader class.
    /// </summary>
    public ElementContentReader()
        : base()
    {

    }

    #region ReadElement method

    /// <summary>
    /// Reads the xml coded data of the element.
    /// </summary>
    protected override void ReadElement(XmlReader reader)
    {
        bool skipped = false;
        string tagName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement) // <element />
            return;

        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == tagName)
                break;

            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            if (reader.LocalName == TextLineFormatCollection.DecodeString("", 3))
            {
                this.child = new ChildReader(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    /// <summary>
    /// Reads attributes of the element; this element has none.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
    }

    #endregion

    #region ResetState method

    /// <summary>
    /// Resets the element state.
    /// </summary>
    protected override void ResetState()
    {
    }

    #endregion

    #region RegisterHandlers method

    /// <summary>
    /// Inits the child factory and setter delegates.
    /// </summary>
    protected override void RegisterHandlers()
    {
        this.childFactory = new ChildReader.ChildFactory(CreateChild);
        this.childSetter = new ChildReader.ChildSetter(SetChild);
    }

    /// <summary>
    /// Inits the children of the element.
    /// </summary>
    protected override void InitializeChildren()
    {
    }

    #endregion

    #region WriteXml method

    /// <summary>
    /// Writes the element and its child element.
    /// </summary>
    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, (string)null);

        if (this.child != null)
        {
            this.child.WriteXml(TextLineFormatCollection.DecodeString("", 4), writer, TextLineFormatCollection.DecodeString("", 4));
        }

        writer.WriteEndElement();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the delegate that creates the child element.
    /// </summary>
    public ChildReader.ChildFactory ChildFactory()
    {
        return this.childFactory;
    }

    /// <summary>
    /// Returns the delegate that sets the child element.
    /// </summary>
    public ChildReader.ChildSetter ChildSetter()
    {
        return this.childSetter;
    }

    private ChildReader CreateChild()
    {
        if (this.child != null)
            throw new Exception(TextLineFormatCollection.DecodeString("", 4));

        this.child = new ChildReader();
        return this.child;
    }

    private void SetChild(ChildReader value)
    {
        this.child = value;
    }

    /// <summary>
    /// Returns the child element.
    /// </summary>
    public ChildReader ChildReader()
    {
        return this.child;
    }

    #endregion

    #region Fields

    #region delegates and events

    /// <summary>
    /// Represents the method that will handle an event.
    /// </summary>
    public delegate void ReaderHandler(ElementContentReader reader);

    /// <summary>
    /// A property getter delegate, exposes ElementContentReader object on the object tree
    /// </summary>
    public delegate ElementContentReader ReaderFactory();

    /// <summary>
    /// A property setter delegate, exposes ElementContentReader object on the object tree
    /// </summary>
    public delegate void ReaderVisitor(ElementContentReader reader);

    #endregion

    /// <summary>
    /// The child element.
    /// </summary>
    private ChildReader child;

    /// <summary>
    /// A factory delegate for the child element.
    /// </summary>
    private ChildReader.ChildFactory childFactory;

    /// <summary>
    /// A setter delegate for the child element.
    /// </summary>
    private ChildReader.ChildSetter childSetter;

    #endregion
}
