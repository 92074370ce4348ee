/*
 * Serializes a radio button shape to VML XML by overriding the hooks of a base shape writer.
 * Serialize opens the shape element and writes its attributes, then the fill and line children, a
 * text box holding the caption from WriteShapeExtras, and finally the client data through the base
 * WriteClientData, passing ObjectType. WriteClientDataContent turns the radio button's flags into
 * optional elements, and WriteShapeTypeContent writes three fixed child elements. Serialize can
 * change the shape it is given: a transparent solid fill sets HasFill to false on the shape
 * itself.
 */
using System;
using System.Text;
using System.ComponentModel;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing;
#pragma warning disable 0135, 0618
using System.Xml;

/// <summary>
/// Writes a radio button as a VML shape.
/// </summary>
internal class ShapeWriter : ShapeXmlWriter
{
	/// <summary>
	/// The value is constant and does not depend on the shape.
	/// </summary>
	protected override int GetDrawingOrder
	{
		get { return 201; }
	}

	/// <summary>
	/// Serialize passes this value to WriteClientData at the end.
	/// </summary>
	protected override string ObjectType
	{
		get { return RecordTableEnumerator.GetString("", 2); }
	}

	/// <summary>
	/// Writes the client data elements of the radio button.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="shape">The shape item is working on.</param>
	protected override void WriteClientDataContent(XmlWriter writer, XlsShape shape)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 9));

		if (shape == null)
			throw new ArgumentNullException("shape");

		// Every element below is chosen from this radio button's flags and values.
		RadioButton radioButton = shape as RadioButton;
		writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9));
		writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9));

		// This element is written only while the caption is not locked.
		if (!radioButton.IsTextLocked)
			writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9));

		// CheckState is written as its integer value, so a value of 1 becomes "1". Zero writes no
		// element at all.
		Int32 value = (Int32)radioButton.CheckState;
		if (value != 0)
			writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), value.ToString());

		// The linked cell address is written only for the shape flagged as the first button, and
		// only when it has a linked cell.
		if (radioButton.LinkedCell != null && radioButton.IsFirstButton)
		{
			string linkedCell = radioButton.LinkedCell.RangeAddressLocal;
			writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), linkedCell);
		}

		// An empty element marks that 3D shading is turned off.
		if (!radioButton.Display3DShading)
			writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), string.Empty);

		// An empty element marks the first button.
		if (radioButton.IsFirstButton)
			writer.WriteElementString(RecordTableEnumerator.GetString("", 9), RecordTableEnumerator.GetString("", 9), string.Empty);
	}

	/// <summary>
	/// Writes the caption of the radio button with a font two points smaller than the default.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="shape">The shape item is working on.</param>
	protected override void WriteShapeExtras(XmlWriter writer, XlsShape shape)
	{
		// A direct cast is used here, so a shape of another type throws InvalidCastException.
		RadioButton radioButton = (RadioButton)shape;
		string text = radioButton.Text;
		// The font is created from the workbook and then reduced by two points, so a 10 point font
		// becomes 8.
		IFont font = radioButton.Workbook.CreateFont();
		font.Size -= 2d;

		// Null or empty text writes no font element, although the font has already been created.
		if (text != null && text.Length > 0)
		{
			writer.WriteStartElement("font");
			writer.WriteAttributeString("face", font.FontName);
			// The size in points is multiplied by 20, so 8 points is written as "160".
			double size = font.Size * 20d;
			writer.WriteAttributeString("size", size.ToString());
			writer.WriteAttributeString("color", "#000000");
			writer.WriteString(text);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes three child elements. The second carries five attributes and the other two carry two
	/// each.
	/// </summary>
	protected override void WriteShapeTypeContent(XmlWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteEndElement();

		writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteEndElement();

		writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the radio button shape with its fill, line, text box and client data.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="shape">The shape item is working on.</param>
	/// <param name="holder">The worksheet data holder.</param>
	/// <param name="relations">The relations of the drawing part.</param>
	public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));

		if (shape == null)
			throw new ArgumentNullException("shape");

		// The fill, line and alternative text are all read through this text box base type.
		TextBoxShapeBase textBox = shape as TextBoxShapeBase;
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1));
		WriteShapeNameAttributes(writer, shape);
		WriteListAttribute(writer, shape);

		// For a solid fill, a transparent fore colour sets HasFill to false on the shape itself.
		// That change also makes the code below write filled="f" and skip WriteFill. Any other
		// colour is written as fillcolor.
		if (textBox.Fill.FillType == ExcelFillType.SolidColor)
		{
			if (ColorHelper3.IsTransparent(textBox.Fill.ForeColor))
			{
				textBox.HasFill = false;
			}
			else
			{
				string color = FormatColor(textBox.Fill.ForeColor);
				writer.WriteAttributeString("fillcolor", color);
			}
		}

		if (!textBox.HasFill)
		{
			writer.WriteAttributeString("filled", "f");
		}

		if (!textBox.HasLineFormat)
		{
			writer.WriteAttributeString("stroked", "f");
		}

		// The colour is written only when the line's back colour differs from all-zero ARGB.
		if (textBox.Line.BackColor != Color.FromArgb(0, 0, 0, 0))
		{
			string color = FormatColor(textBox.Line.BackColor);
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", 1), color);
		}

		// A weight of 0.75 is written as "0.75pt". A zero or negative weight writes nothing.
		if (textBox.Line.Weight > 0.0)
		{
			string strLineWeight = textBox.Line.Weight + "pt";
			writer.WriteAttributeString("strokeweight", strLineWeight);
		}

		// Only null is skipped, so an empty alternative text is still written.
		if (textBox.AlternativeText != null)
		{
			writer.WriteAttributeString("Description", textBox.AlternativeText);
		}

		WriteCommonAttributes(writer, shape);
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1));

		// Fill and line are child elements, so they must come after every attribute of the shape
		// element has been written.
		if (textBox.HasFill)
			WriteFill(writer, shape, holder, relations);

		// WriteLine receives the parent holder rather than the worksheet holder.
		if (textBox.HasLineFormat)
			WriteLine(writer, textBox, holder.GetParentHolder(), relations);

		// The text box wraps an inner element that holds the caption. The two end calls close the
		// inner element first, then the text box.
		writer.WriteStartElement("v:textbox", "urn:schemas-microsoft-com:vml");
		WriteJoinedAttribute(writer, shape);
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 1));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1));
		WriteShapeExtras(writer, shape);
		writer.WriteEndElement();
		writer.WriteEndElement();

		// Client data is the last child element, and the final end call closes the shape element.
		WriteClientData(writer, shape, ObjectType);
		writer.WriteEndElement();
	}
}
