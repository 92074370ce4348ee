/*
 * Writes a radio-button shape as XML. The four-argument SerializeActiveX opens an outer element
 * and writes style, fill, border and caption attributes on it. It then nests fill and line
 * formatting, a Link element holding the text from WriteFontXml, and client data. SerializeObject
 * writes the button's state elements, adding the checked, linked-cell and first-button entries
 * only when the button's properties call for them. Both methods throw ArgumentNullException on a
 * null writer or shape.
 */
using System;
using MellaRio;
using MellaRio.Core;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;

internal class RadioButtonShapeXmlWriter : ShapeWriterBase
{
    protected override int ShapeType
    {
        get { return 201; }
    }

    protected override string RecordName
    {
        get { return ""; }
    }

    protected override void SerializeObject(System.Xml.XmlWriter writer, XlsShape shape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        RadioButton button = shape as RadioButton;
        
        writer.WriteElementString("val", "-4104", string.Empty);  
        writer.WriteElementString("", "", "");

        if (!button.IsTextLocked)
            writer.WriteElementString("", "", "");

        // The check state is written as its integer value, and a state of zero writes nothing.
        int state = (int)button.CheckState;
        if (state != 0)
            writer.WriteElementString("checked", "-4104", state.ToString());

        // A linked cell is written only for a first button, so any other button writes no cell
        // reference even when LinkedCell is set.
        if (button.LinkedCell != null && button.IsFirstButton)
            writer.WriteElementString("", "", button.LinkedCell.RangeAddressLocal);

        if (!button.Display3DShading)
            writer.WriteElementString("noThreeD", "", string.Empty);

        if (button.IsFirstButton)
            writer.WriteElementString("firstButton", "-4104", string.Empty); 
    }

    protected override void WriteFontXml(XmlWriter writer, XlsShape shape)
    {
        // This is a direct cast, so a shape of another type throws InvalidCastException here.
        RadioButton button = (RadioButton)shape;
        
        string text = button.Text;
        // The font is a new workbook font rather than one read from the button. Its size is
        // lowered by 2 and then scaled by 20, so a font created at 10 points writes fontSize 160.
        IFont drawingFont = button.Workbook.CreateFont();
        drawingFont.Size -= 2;

        // The font is created even when the text is null or empty and nothing is written.
        if (text != null && text.Length > 0)
        {
            writer.WriteStartElement("drawing");
            writer.WriteAttributeString("fontName", drawingFont.FontName);
            writer.WriteAttributeString("fontSize", (drawingFont.Size * 20).ToString());
            writer.WriteAttributeString("b", "0");
            writer.WriteString(text);
            writer.WriteEndElement();
        }
    }

    protected override void SerializeActiveX(XmlWriter writer)
    {
        writer.WriteStartElement("ax", "ocxPr");
        writer.WriteAttributeString("name", "");
        writer.WriteEndElement();

        writer.WriteStartElement("ax", "ocxPr");
        writer.WriteAttributeString("name", "");
        writer.WriteAttributeString("ax", "value", "");
        writer.WriteAttributeString("name", "");
        writer.WriteAttributeString("name", "");
        writer.WriteAttributeString("r", "name", "");
        writer.WriteEndElement();

        writer.WriteStartElement("ax", "ocxPr");
        writer.WriteAttributeString("ax", "name", "");
        writer.WriteAttributeString("name", "");
        writer.WriteEndElement();
    }

    public override void SerializeActiveX(System.Xml.XmlWriter writer, XlsShape shape, ShapeWriteContext context, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        TextBoxShapeBase button = shape as TextBoxShapeBase;

        writer.WriteStartElement("Font", "");
        SerializeShapeId(writer, shape);
        SerializeStyle(writer, shape);

        if (button.Fill.FillType == ShapeFillType.SolidColor)
        {
            // A transparent solid fill clears HasFill on the shape itself. That change remains
            // after this call, and it also sends the shape through the no-fill branch below.
            if (ColorUtil.IsTransparent(button.Fill.ForeColor))
            {
                button.HasFill = false;
            }
            else
            {
                string foreColor  = ColorToHtml(button.Fill.ForeColor);
                writer.WriteAttributeString("fmlaMacro", foreColor);
            }
        }

        if (!button.HasFill)
        {
            writer.WriteAttributeString("Picture", string.Empty);
        }

        if (!button.HasLineFormat)
        {
            writer.WriteAttributeString("", "");
        }

        string back;

        // The border color is written unless it equals Color.FromArgb(0, 0, 0, 0).
        if (button.Line.BackColor != Color.FromArgb(0, 0, 0, 0))
        {
            back = ColorToHtml(button.Line.BackColor);
            writer.WriteAttributeString("BorderColor", back);
        }

        if (button.Line.Weight > 0)
        {
            double weight = button.Line.Weight;
            // double.ToString uses the current culture, so a weight of 0.75 writes 0.75pt or
            // 0,75pt depending on the thread's culture.
            string borderStyle = weight.ToString() + "pt";
            writer.WriteAttributeString("BorderStyle", borderStyle);
        }

        if (button.AlternativeText != null)
        {
            writer.WriteAttributeString("Caption", button.AlternativeText);
        }

        // Attributes on the outer element have to be written before the nested calls below,
        // because XmlWriter rejects attributes once element content has started.
        SerializeFormat(writer, shape);
        writer.WriteAttributeString("LayoutFlags", "", "");

        if (button.HasFill)
        {
            SerializeFill(writer, shape, context, relations);
        }

        if (button.HasLineFormat)
        {
            SerializeLineFormat(writer, button, context.GetDataHolder(), relations);
        }

        writer.WriteStartElement("", "");
        SerializeFillState(writer, shape);
        writer.WriteStartElement("Link");
        writer.WriteAttributeString("SplitLeft", "");
        WriteFontXml(writer, shape);
        // Closes Link and then the element opened before SerializeFillState. The client data lands
        // inside the outer element, which the last WriteEndElement closes.
        writer.WriteEndElement();
        writer.WriteEndElement();
        SerializeClientData(writer, shape, RecordName);
        writer.WriteEndElement();
    }

    public RadioButtonShapeXmlWriter()
    {
    }
}
