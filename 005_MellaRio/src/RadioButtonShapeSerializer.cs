/*
 * Writes a radio button shape as XML. Serialize opens the shape element and adds name, style,
 * fill, line and alternative-text attributes. It then writes fill and line child elements when
 * they are enabled, a text box element whose content comes from WriteShapeAnchor, and finally the
 * client data. WriteClientData writes per-button settings such as check state, linked cell and
 * grouping, while WriteShapeDefaults writes a fixed set of default elements. Every element and
 * attribute name is built at run time by _Get from integer pairs.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

 /// <invisible/>
internal class RadioButtonShapeSerializer : ShapeXmlWriter
{
    #region Constructors
    public RadioButtonShapeSerializer() { }
    #endregion

    #region Methods
    /// <summary>
    /// Returns a fixed object id for every radio button written by this serializer.
    /// </summary>
    protected override int GetObjectId()
    {
        return 201;
    }

    protected override string GetObjectType()
    {
        return _Get(-1732453470, 71);
    }


    protected override void WriteClientData(System.Xml.XmlWriter writer, XlsShape shape)
    {
        string row;
        RadioButton button = null;

        if (writer == null) throw new ArgumentNullException(_Get(-85072710, 90));
        if (shape == null) throw new ArgumentNullException(_Get(-85072710, 90));

        button = shape as RadioButton;
        writer.WriteElementString(_Get(179118898, 111), _Get(179118898, 111), _Get(179118898, 111));
        writer.WriteElementString(_Get(179119258, 111), _Get(179118898, 111), _Get(179118898, 111));
        // An element is written only when the button's text is not locked.
        if (!button.IsTextLocked) writer.WriteElementString(_Get(179118898, 111), _Get(179118898, 111), _Get(179118898, 111));
        int cv;

        // The check state is converted to its integer value, and a value of zero writes no
        // element.
        cv = (int)button.CheckState;
        if (cv != 0) writer.WriteElementString(_Get(179118513, 111), _Get(179118898, 111), cv.ToString());
        // The linked cell address is written only once per group, on the first button, and only
        // when a cell is linked.
        if (button.LinkedCell != null && button.IsFirstButton)
        {
            row = button.LinkedCell.RangeAddressLocal;
            writer.WriteElementString(_Get(179118898, 111), _Get(179118898, 111), row);
        }
        // Writes an empty marker element when 3D shading is turned off.
        if (!button.Display3DShading) writer.WriteElementString(_Get(179119098, 111), _Get(179118898, 111), string.Empty);
        if (button.IsFirstButton) writer.WriteElementString(_Get(179118898, 111), _Get(179118898, 111), string.Empty);
    }
    #region OptionButton
    protected override void WriteShapeAnchor(XmlWriter writer, XlsShape shape)
    {
        RadioButton button = (RadioButton)shape;
        string text = button.Text;
        // The label font is a fresh workbook font, two points smaller than its default size.
        IFont font = button.Workbook.CreateFont();
        font.Size = font.Size - 2F;

        // A null or empty label writes no text element at all.
        if (text != null && text.Length > 0)
        {
            writer.WriteStartElement(_Get(179117958, 111));
            writer.WriteAttributeString(_Get(179119738, 111), font.FontName);
            // The size is written in twentieths of a point, so a size of 11 becomes 9 and is
            // written as 180.
            writer.WriteAttributeString(_Get(179117963, 111), (font.Size * 20F).ToString());
            writer.WriteAttributeString(_Get(179118898, 111), _Get(179118898, 111));
            writer.WriteString(text);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes three elements whose names and attribute values are all fixed, so the output never
    /// depends on any shape.
    /// </summary>
    protected override void WriteShapeDefaults(XmlWriter writer)
    {
        writer.WriteStartElement(_Get(179113292, 111), _Get(179114007, 111));
        writer.WriteAttributeString(_Get(179111424, 111), _Get(179117932, 111));
        writer.WriteEndElement();
        writer.WriteStartElement(_Get(179113113, 111), _Get(179114009, 111));
        writer.WriteAttributeString(_Get(179117986, 111), _Get(179120623, 111));
        writer.WriteAttributeString(_Get(179117541, 111), _Get(179120687, 111), "17");
        writer.WriteAttributeString(_Get(179117812, 111), _Get(179112977, 111));
        writer.WriteAttributeString(_Get(179118033, 111), _Get(179113352, 111));
        writer.WriteAttributeString(_Get(179113334, 111), _Get(179118026, 111), _Get(179113457, 111));
        writer.WriteEndElement();
        writer.WriteStartElement(_Get(179113540, 111), _Get(179119458, 111));
        writer.WriteAttributeString(_Get(179113546, 111), _Get(179113543, 111), _Get(179112044, 111));
        writer.WriteAttributeString(_Get(179112097, 111), _Get(179113156, 111));
        writer.WriteEndElement();
    }
    #endregion
    #region Serialize method
    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetDataHolder dataHolder, RelationsCollection relations)
    {
        TextBoxShapeBase textBox;

        if (writer == null) throw new ArgumentNullException(_Get(-85072710, 90));
        if (shape == null) throw new ArgumentNullException(_Get(-85072710, 90));

        textBox = shape as TextBoxShapeBase;
        writer.WriteStartElement(_Get(179110781, 111), _Get(179118898, 111));
        WriteNameAttributes(writer, shape);
        WriteStyleList(writer, shape);
        // When a solid fill uses the automatic colour, HasFill is cleared on the shape itself.
        // That cleared flag then adds the no-fill attribute below and skips WriteFill.
        if (textBox.Fill.FillType == ShapeFillType.SolidColor)
        {
            if (TextBoxShapeWriter.IsAutomaticColor(textBox.Fill.ForeColor))
            {
                textBox.HasFill = false;
            }
            else
            {
                string fillColor = FormatColor(textBox.Fill.ForeColor);
                writer.WriteAttributeString(_Get(179118898, 111), fillColor);
            }
        }
        if (!textBox.HasFill) writer.WriteAttributeString(_Get(179118898, 111), _Get(179118898, 111));
        if (!textBox.HasLineFormat) writer.WriteAttributeString(_Get(179118898, 111), _Get(179118898, 111));
        // The line colour is written only when it differs from fully transparent black.
        if (textBox.Line.BackColor != Color.FromArgb(0, 0, 0, 0))
        {
            string lineColor = FormatColor(textBox.Line.BackColor);
            writer.WriteAttributeString(_Get(179118898, 111), lineColor);
        }
        // A line weight is written only when it is positive.
        if (textBox.Line.Weight > 0d)
        {
            double weight = textBox.Line.Weight;
            // Invariant culture keeps a dot as the decimal separator, so a weight of 0.75 is
            // written as 0.75 under any locale.
            string weightText = weight.ToString(CultureInfo.InvariantCulture) + _Get(179118898, 111);
            writer.WriteAttributeString(_Get(179118898, 111), weightText);
        }
        if (textBox.AlternativeText != null) writer.WriteAttributeString(_Get(179118898, 111), textBox.AlternativeText);
        WriteShapeAttributes(writer, shape);
        writer.WriteAttributeString(_Get(179118898, 111), _Get(179118898, 111), _Get(179118898, 111));
        // HasFill is read here after the automatic-colour check above may already have changed it.
        if (textBox.HasFill) WriteFill(writer, shape, dataHolder, relations);
        if (textBox.HasLineFormat) WriteLineStyle(writer, textBox, dataHolder.GetStyleData(), relations);
        // The text box element wraps the inner element that holds the anchor text, and the two end
        // calls close them in reverse order.
        writer.WriteStartElement(_Get(179118898, 111), _Get(179118898, 111));
        WriteStyleAttribute(writer, shape);
        writer.WriteStartElement(_Get(179118898, 111));
        writer.WriteAttributeString(_Get(179118898, 111), _Get(179118898, 111));
        WriteShapeAnchor(writer, shape);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Client data follows the text box, so it is the last child before the shape element
        // closes.
        WriteClientData(writer, shape, GetObjectType());
        writer.WriteEndElement();
    }
    #endregion
    #endregion
    #region Operators
    private string _Get(Int32 a, Int32 b)
    {
        // Builds the string one character at a time. Each step turns b minus the constant into a
        // character and recurses with b lowered by one, and at zero it appends the character for a
        // minus the constant.
        return b.CompareTo(0) == 0 ? new string((char)(a - 179112803), 1) : new string((char)(b - 179112803), 1) + this._Get(a, b - 1);
    }
    #endregion
}
