/*
 * Reads and writes an XML element with four numeric attributes and a solid-fill child. ReadXml
 * first parses the attributes through ReadAttributes. It then scans the child elements, replacing
 * the fill child when one appears and skipping all others. Unset attributes stay NaN from Reset,
 * and WriteXml leaves out every NaN value, so only parsed or assigned values are written. Values
 * are kept scaled down and multiplied back on write.
 */
using System;
using System.Xml;

internal class ShapeTransform : ElementReaderBase
{
    private float angle;
    private float skew;
    private float rotation;
    private float scale;
    private ChildElement4 child;

    #region Constructor
    public ShapeTransform(XmlReader reader)
        : base(reader)
    {
    }

    /// <summary>
    /// Construct <see cref="ShapeTransform"/> reset all attributes.
    /// </summary>
    public ShapeTransform()
    {
    }
    #endregion
    #region Base Class Member Overrides

    protected override void Reset()
    {
        // NaN marks an attribute as absent, and WriteXml checks for it with float.IsNaN.
        angle = Single.NaN;
        skew = Single.NaN;
        rotation = Single.NaN;
        scale = Single.NaN;
    }

    protected override void InitializeDefaults()
    {
    }

    protected override void CreateChild()
    {
        child = new ChildElement4();
    }

    protected override void ReadXml(XmlReader reader)
    {
        string tagName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
            return;

        bool skipped = false;
        // Skip already moves the reader to the node after the skipped element, so the flag
        // bypasses Read for one pass to keep that node from being lost; the EOF check ends the
        // loop if Skip reached the end of input.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            skipped = false;
            // Stops at this element's own end tag and leaves the reader positioned on it.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == tagName)
                break;
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            // fill
            if (reader.LocalName == Constants.SolidFill)
            {
                child = new ChildElement4(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            // Namespace declarations are not data attributes, so they are passed over.
            if (reader.Prefix == Constants.XmlnsPrefix)
                continue;
            string localName = GetLocalName(reader);
            if (localName == null)
                continue;
            // These three integer attributes are divided by 60000, so 5400000 is read as 90;
            // XmlConvert.ToInt32 throws on text that is not an integer.
            if (localName == Constants.Angle)
                angle = XmlConvert.ToInt32(reader.Value) / 60000f;
            else if (localName == Constants.Miter)
                skew = XmlConvert.ToInt32(reader.Value) / 60000f;
            else if (localName == Constants.Width)
                rotation = XmlConvert.ToInt32(reader.Value) / 60000f;
            else if (localName == Constants.OutlateCap)
            {
                // The percent form is taken as it stands, so "50%" gives 50, while the plain form
                // is divided by 1000, so "50000" also gives 50.
                if (reader.Value.EndsWith("%"))
                    scale = (float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1));
                else
                    scale = XmlConvert.ToInt32(reader.Value) / 1000f;
            }
        }
        // Moves back from the attributes to the element itself, so the IsEmptyElement check and
        // the following Read start from the element.
        reader.MoveToElement();
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        if (!float.IsNaN(angle))
        {
            // Reverses the read scaling and rounds to an integer, so 90 is written as 5400000.
            writer.WriteAttributeString(Constants.Angle, XmlConvert.ToString((int)Math.Round(angle * 60000f)));
        }
        if (!float.IsNaN(skew))
        {
            writer.WriteAttributeString(Constants.Miter, XmlConvert.ToString((int)Math.Round(skew * 60000f)));
        }
        if (!float.IsNaN(rotation))
        {
            writer.WriteAttributeString(Constants.Width, XmlConvert.ToString((int)Math.Round(rotation * 60000f)));
        }
        if (!float.IsNaN(scale))
        {
            // Scale is always written in the plain integer form, so a value read as "50%" is
            // written back as "50000".
            writer.WriteAttributeString(Constants.OutlateCap, XmlConvert.ToString((int)Math.Round(scale * 1000f)));
        }
        // fill
        child.WriteXml(ShapeContext.DrawingPrefix, writer, Constants.SolidFill);

        writer.WriteEndElement();
    }
    #endregion
    #region Properties
    /// <summary>
    /// Get or set Angle property.
    /// </summary>
    public float Angle
    {
        get
        {
            return angle;
        }
        set
        {
            angle = value;
        }
    }

    /// <summary>
    /// Get or set Skew property.
    /// </summary>
    public float Skew
    {
        get
        {
            return skew;
        }
        set
        {
            skew = value;
        }
    }
    /// <summary>
    /// Get or set Rotation property.
    /// </summary>
    public float Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }
    /// <summary>
    /// Get or set Scale property.
    /// </summary>
    public float Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    /// <summary>
    /// Read-only; the fill is replaced only by CreateChild or by reading a solid-fill element.
    /// </summary>
    public ChildElement4 Child
    {
        get { return child; }
    }

    #endregion
}
