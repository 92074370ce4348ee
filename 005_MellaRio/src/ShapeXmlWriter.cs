/*
 * Writes spreadsheet text-box shapes, such as comments, as XML. One Serialize overload writes a
 * layout element carrying the drawing order supplied by a subclass; the other writes a full shape
 * element. That shape element gets its id, style, inset, fill and line attributes first, then
 * child content from the WriteAnchor and WriteShapeExtras hooks, and ends with client data tagged
 * by GetObjectType. Style entries come from the overridable AddStyleValues and are written through
 * WriteListAttribute or WriteJoinedAttribute. Every element and attribute name is obtained from
 * CommonStorage.GetString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Represents abstract common for two kind of comments serializer.
/// </summary>
internal abstract class ShapeXmlWriter : ColorHelper3
{
    /// <summary>
    /// Gets the drawing order value written for the shape layout.
    /// </summary>
    protected abstract int GetDrawingOrder();

    /// <summary>
    /// Gets the object type written into the client data.
    /// </summary>
    protected abstract string GetObjectType();

    #region ISerializable Members

    /// <summary>
    /// Serializes.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="graphType">Type to serialize.</param>
    public override void Serialize(XmlWriter writer, Type graphType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        string text;
        writer.WriteStartElement(CommonStorage.GetString(), CommonStorage.GetString());
        // GetDrawingOrder is called twice here, once through the format string and once through
        // ToString, so overrides should return the same value on every call for the two attributes
        // to agree.
        text = string.Format(CommonStorage.GetString(), GetDrawingOrder());
        writer.WriteAttributeString(CommonStorage.GetString(), text);
        writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
        writer.WriteAttributeString(CommonStorage.GetString(),
            CommonStorage.GetString(), GetDrawingOrder().ToString());
        writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
        // Overrides write their content inside the element opened above, which stays open until
        // they return.
        SerializeInternal(writer);
        writer.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Serializes internal.
    /// </summary>
    /// <param name="writer">Writer.</param>
    protected virtual void SerializeInternal(XmlWriter writer)
    {
    }

    #region Methods

    /// <summary>
    /// Serializes shape.
    /// </summary>
    /// <param name="writer">Writer.</param>
    /// <param name="shape">Shape.</param>
    /// <param name="holder">Worksheet data holder.</param>
    /// <param name="relations">Relationship collection.</param>
    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        if (shape == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        // The shape is expected to derive from TextBoxShapeBase, since the inset, fill and line
        // members read below come from that type.
        TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;
        writer.WriteStartElement(CommonStorage.GetString(), CommonStorage.GetString());
        // Builds the shape reference as '#' followed by the formatted id of the inner record; the
        // shape id is formatted separately for its own attribute.
        string text = string.Concat('#', string.Format(CommonStorage.GetString(), shape.InnerSpRecord.GetId()));
        string text3 = string.Format(CommonStorage.GetString(), shape.ShapeId);
        writer.WriteAttributeString(CommonStorage.GetString(), text3);
        writer.WriteAttributeString(CommonStorage.GetString(), text);
        // Style entries from AddStyleValues are written on the shape element ahead of its inset,
        // fill and line attributes.
        WriteListAttribute(writer, shape);

        // A null InsetMode falls back to a fixed value, so the namespaced inset attribute is
        // written in both cases.
        if (textBoxShapeBase.InsetMode == null)
        {
            writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString(), CommonStorage.GetString());
        }
        else
        {
            writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString(), textBoxShapeBase.InsetMode);
        }

        // With fill on, the fore color is written only for a real color and WriteFill adds the
        // fill details; with fill off, a fixed attribute is written and the back color is used
        // instead, again skipping the no-fill sentinel.
        if (textBoxShapeBase.HasFill)
        {
            if (textBoxShapeBase.FillColor != ColorConstants.NoFillColor)
            {
                string text5 = FormatColor(textBoxShapeBase.Fill.ForeColor);
                writer.WriteAttributeString(CommonStorage.GetString(), text5);
            }

            WriteFill(writer, textBoxShapeBase, holder, relations);
        }
        else
        {
            writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
            if (textBoxShapeBase.FillColor != ColorConstants.NoFillColor)
            {
                string text6 = FormatColor(textBoxShapeBase.Fill.BackColor);
                writer.WriteAttributeString(CommonStorage.GetString(), text6);
            }
        }

        // Line attributes are written only when HasLineFormat is false; the color skips the
        // no-fill sentinel and the weight is written only when positive.
        if (!textBoxShapeBase.HasLineFormat)
        {
            writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
            if (textBoxShapeBase.Line.BackColor != ColorConstants.NoFillColor)
            {
                string text2 = FormatColor(textBoxShapeBase.Line.BackColor);
                writer.WriteAttributeString(CommonStorage.GetString(), text2);
            }

            if (textBoxShapeBase.Line.Weight > 0.0)
            {
                double double_0 = textBoxShapeBase.Line.Weight;
                // Invariant culture keeps the decimal point fixed: a weight of 0.75 becomes "0.75"
                // followed by the suffix, even under a culture that uses a comma.
                string text4 = string.Concat(double_0.ToString(CultureInfo.InvariantCulture), CommonStorage.GetString());
                writer.WriteAttributeString(CommonStorage.GetString(), text4);
            }
        }

        // All attributes of the shape element must be written before this point, because once
        // child content starts, the start tag is closed and no more attributes can be added to it.
        WriteAnchor(writer, shape);
        // Opens a child element carrying the joined style string, and inside it a nested element
        // with one fixed attribute plus whatever WriteShapeExtras adds; the two end calls that
        // follow close them in reverse order.
        writer.WriteStartElement(CommonStorage.GetString(), CommonStorage.GetString());
        WriteJoinedAttribute(writer, shape);
        writer.WriteStartElement(CommonStorage.GetString());
        writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
        WriteShapeExtras(writer, shape);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Client data comes last, tagged with the subclass's object type, and the shape element is
        // closed after it.
        WriteClientData(writer, shape, GetObjectType());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes additional shape attributes.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    protected virtual void WriteExtraAttributes(XmlWriter writer, XlsShape shape)
    {
    }

    /// <summary>
    /// Writes shape anchor.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    protected virtual void WriteAnchor(XmlWriter writer, XlsShape shape)
    {
    }

    /// <summary>
    /// Writes shape locks.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    protected void WriteShapeLocks(XmlWriter writer, XlsShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        if (shape == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        // Writes one element with three fixed attributes; the shape is only null-checked and
        // supplies no values.
        writer.WriteStartElement(CommonStorage.GetString(), CommonStorage.GetString());
        writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
        writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
        writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes additional shape elements.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    protected virtual void WriteShapeExtras(XmlWriter writer, XlsShape shape)
    {
    }

    /// <summary>
    /// Writes style values of the shape joined into a single attribute.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    internal void WriteJoinedAttribute(XmlWriter writer, XlsShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        if (shape == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        // Takes the same style entries as WriteListAttribute, but writes the attribute even when
        // the list is empty.
        List<string> list = new List<string>();
        AddStyleValues(list, shape);
        string text = UtilityMethods.ConcatValues(CommonStorage.GetString(), list);
        writer.WriteAttributeString(CommonStorage.GetString(), text);
    }

    /// <summary>
    /// Writes style values of the shape as a list attribute.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    internal void WriteListAttribute(XmlWriter writer, XlsShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        if (shape == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        List<string> list = new List<string>();
        AddStyleValues(list, shape);
        // Unlike WriteJoinedAttribute, nothing is written for an empty list, though the base
        // AddStyleValues always adds at least one entry.
        WriteStringList(writer, list);
    }

    /// <summary>
    /// Writes list of string.
    /// </summary>
    /// <param name="writer">Writer.</param>
    /// <param name="list">List of string.</param>
    public static void WriteStringList(XmlWriter writer, List<string> list)
    {
        // A null or empty list writes nothing, so callers need not check before calling.
        if (list == null || list.Count <= 0)
        {
            return;
        }

        string text = UtilityMethods.ConcatValues(CommonStorage.GetString(), list);
        writer.WriteAttributeString(CommonStorage.GetString(), text);
    }

    /// <summary>
    /// Fills list with style values of the shape.
    /// </summary>
    /// <param name="list">List of string.</param>
    /// <param name="shape">Shape.</param>
    protected virtual void AddStyleValues(List<string> list, XlsShape shape)
    {
        // This first entry is added for every shape, before any type checks.
        list.Add(CommonStorage.GetString());
        TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;

        if (textBoxShapeBase != null)
        {
            TextRotationType textRotationType = textBoxShapeBase.TextRotation;
            // TopToBottom and CounterClockwise each add two key:value entries, Clockwise adds one,
            // and any other rotation adds none.
            switch (textRotationType)
            {
                case TextRotationType.TopToBottom:
                    list.Add(string.Concat(CommonStorage.GetString(), ':', CommonStorage.GetString()));
                    list.Add(string.Concat(CommonStorage.GetString(), ':', CommonStorage.GetString()));
                    break;
                case TextRotationType.CounterClockwise:
                    list.Add(string.Concat(CommonStorage.GetString(), ':', CommonStorage.GetString()));
                    list.Add(string.Concat(CommonStorage.GetString(), ':', CommonStorage.GetString()));
                    break;
                case TextRotationType.Clockwise:
                    list.Add(string.Concat(CommonStorage.GetString(), ':', CommonStorage.GetString()));
                    break;
            }
        }

        XlsComment xlsComment = shape as XlsComment;
        // Only comment shapes with AutoSize set add this extra entry; other shapes skip it.
        if (xlsComment != null && xlsComment.AutoSize)
        {
            list.Add(CommonStorage.GetString());
        }

        // Text variables are appended last as key:value pairs, in the order Keys yields them; a
        // key a with value b gives the entry a:b.
        if (textBoxShapeBase.TextVariables.Count <= 0)
        {
            return;
        }

        foreach (string key in textBoxShapeBase.TextVariables.Keys)
        {
            list.Add(string.Concat(key, ':', textBoxShapeBase.TextVariables[key]));
        }
    }

    /// <summary>
    /// Writes text alignment and lock settings of the text box.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape to be written.</param>
    protected override void WriteClientDataProperties(XmlWriter writer, XlsShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        if (shape == null)
        {
            throw new ArgumentNullException(CommonStorage.GetString());
        }

        TextBoxShapeBase textBoxShapeBase = shape as TextBoxShapeBase;

        // Only values that differ from the defaults are written: Left and Top alignments and
        // locked text produce no element, and an alignment is written as its enum member name.
        if (textBoxShapeBase.HAlignment != CommentHAlignType.Left)
        {
            writer.WriteElementString(CommonStorage.GetString(), CommonStorage.GetString(), textBoxShapeBase.HAlignment.ToString());
        }

        if (textBoxShapeBase.VAlignment != CommentVAlignType.Top)
        {
            writer.WriteElementString(CommonStorage.GetString(), CommonStorage.GetString(), textBoxShapeBase.VAlignment.ToString());
        }

        if (!textBoxShapeBase.IsTextLocked)
        {
            writer.WriteElementString(CommonStorage.GetString(), CommonStorage.GetString(), CommonStorage.GetString());
        }

        // The base properties are written after the text-box ones, so their elements follow them
        // in the client data.
        base.WriteClientDataProperties(writer, shape);
    }

    /// <summary>
    /// Writes shape id and name attributes.
    /// </summary>
    /// <param name="writer">Xml writer.</param>
    /// <param name="shape">Shape.</param>
    protected void WriteShapeNameAttributes(XmlWriter writer, XlsShape shape)
    {
        // Builds the same '#' reference and formatted shape id as the shape Serialize overload.
        string text = string.Concat('#', string.Format(CommonStorage.GetString(), shape.InnerSpRecord.GetId()));
        string text2 = string.Format(CommonStorage.GetString(), shape.ShapeId);

        // Without a name, the formatted id goes into the first attribute; with a name, the name
        // takes that slot and the id moves to a namespaced attribute.
        if (string.IsNullOrEmpty(shape.Name))
        {
            writer.WriteAttributeString(CommonStorage.GetString(), text2);
        }
        else
        {
            writer.WriteAttributeString(CommonStorage.GetString(), shape.Name);
            writer.WriteAttributeString(CommonStorage.GetString(), CommonStorage.GetString(), text2);
        }

        // The '#' reference is written last in both branches.
        writer.WriteAttributeString(CommonStorage.GetString(), text);
    }

    #endregion
}
