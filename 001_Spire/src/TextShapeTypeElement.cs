using System;
using System.Windows.Forms;
using System.Xml;
using System.Web.UI;
using System.Xml.Serialization;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Reads and writes an xml element that holds a text shape type and a single child element.
/// </summary>
internal class TextShapeTypeElement : XmlElementBase2
{
    #region Fields

    /// <summary>
    /// Text shape type.
    /// </summary>
    private TextShapeType shapeType;

    /// <summary>
    /// The child element.
    /// </summary>
    private ShapeChildReader child;

    /// <summary>
    /// A factory delegate for the child element.
    /// </summary>
    private ShapeChildReader.ChildFactory childFactory;

    /// <summary>
    /// A setter delegate for the child element.
    /// </summary>
    private ShapeChildReader.ChildSetter childSetter;

    #endregion

    /// <summary>
    /// New instance of the TextShapeTypeElement class.
    /// </summary>
    public TextShapeTypeElement(XmlReader xmlReader)
        : base(xmlReader)
    {
    }

    /// <summary>
    /// New instance of the TextShapeTypeElement class.
    /// </summary>
    public TextShapeTypeElement()
        : base()
    {
    }

    #region ReadElement method

    /// <summary>
    /// Reads the xml coded data of the TextShapeType instance.
    /// </summary>
    protected override void ReadElement(XmlReader reader)
    {
        bool skipped = false;
        string tagName = reader.LocalName;
        ReadAttributes(reader);

        if (reader.IsEmptyElement) return;

        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == tagName)
                break;

            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            if (reader.LocalName == TextLineFormatCollection.DecodeString("", 4))
            {
                this.child = new ShapeChildReader(reader);
            }
            else
            {
                reader.Skip(); skipped = true;
            }
        }
    }

    #region ReadAttributes method

    /// <summary>
    /// Reads attributes of the TextShapeType object.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == TextLineFormatCollection.DecodeString("", 19))
                continue;

            string attributeName = GetAttributeName(reader);
            if (attributeName == TextLineFormatCollection.DecodeString("", 19))
                this.shapeType = EnumXmlConverter.Convert(reader.Value);
        }

        reader.MoveToElement();
    }

    #endregion

    #endregion

    #region ResetState method

    /// <summary>
    /// Resets the TextShapeType state.
    /// </summary>
    protected override void ResetState()
    {
        this.shapeType = TextShapeType.None;
    }

    #endregion

    #region RegisterHandlers method

    /// <summary>
    /// Inits the child factory and setter delegates.
    /// </summary>
    protected override void RegisterHandlers()
    {
        this.childFactory = new ShapeChildReader.ChildFactory(CreateChild);
        this.childSetter = new ShapeChildReader.ChildSetter(SetChild);
    }

    /// <summary>
    /// Inits the children of the element.
    /// </summary>
    protected override void InitializeChildren()
    {
    }

    #endregion

    #region WriteXml method

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        writer.WriteAttributeString
            (
                TextLineFormatCollection.DecodeString("", 3),
                EnumXmlConverter.Convert(this.shapeType)
            );

        if (this.child != null)
            this.child.WriteXml(TextLineFormatCollection.DecodeString("", 3), writer, TextLineFormatCollection.DecodeString("", 3));

        writer.WriteEndElement();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the delegate that creates the child element.
    /// </summary>
    public ShapeChildReader.ChildFactory ChildFactory()
    {
        return this.childFactory;
    }

    /// <summary>
    /// Returns the delegate that sets the child element.
    /// </summary>
    public ShapeChildReader.ChildSetter ChildSetter()
    {
        return this.childSetter;
    }

    private ShapeChildReader CreateChild()
    {
        if (this.child != null)
            throw new Exception(TextLineFormatCollection.DecodeString("", 7));

        this.child = new ShapeChildReader();
        return this.child;
    }

    private void SetChild(ShapeChildReader value)
    {
        this.child = value;
    }

    /// <summary>
    /// Returns the TextShapeType enumeration value.
    /// </summary>
    public TextShapeType ShapeType()
    {
        return this.shapeType;
    }

    /// <summary>
    /// Sets the TextShapeType enumeration value.
    /// </summary>
    public void ShapeType(TextShapeType value)
    {
        this.shapeType = value;
    }

    /// <summary>
    /// Returns the child element.
    /// </summary>
    public ShapeChildReader ChildReader()
    {
        return this.child;
    }

    #endregion

    #region Fields

    #region delegates and events

    /// <summary>
    /// Represents the method that will handle an event.
    /// </summary>
    public delegate void ReaderHandler(TextShapeTypeElement element);

    /// <summary>
    /// A property getter delegate, exposes text shape type object on the object tree.
    /// </summary>
    public delegate TextShapeTypeElement ReaderFactory();

    /// <summary>
    /// A property setter delegate, exposes text shape type object on the object tree.
    /// </summary>
    public delegate void ReaderVisitor(TextShapeTypeElement element);

    #endregion
    #endregion
}
