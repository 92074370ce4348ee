/*
 * Serializes formula operands and operators as XML elements, one method per operand family, each
 * taking the shared XmlTextWriter and one CellData. Every method follows the same sequence: it
 * opens an element, writes a visibility state attribute, and scans the workbook context's whole
 * cell collection, passing each cell owned by this operand to WriteNode. It then writes kind,
 * color and optional child data and closes the element. Callers must keep the writer positioned
 * where a new element may start, because each method leaves the writer at the same depth it found
 * it.
 */
using System.Xml;

internal partial class SheetXmlWriter2
{
	/// <summary>
	/// write an integer operand element
	/// </summary>
	/// <param name="writer"></param>
	/// <param name="operand"></param>
	private void WriteIntegerOperand(XmlTextWriter writer, CellData operand)
	{
		writer.WriteStartElement("", null);

		string state;
		// The element always carries a state attribute; only its value depends on IsVisible.
		if (operand.IsVisible())
		{
			state = "";
		}
		else
		{
			state = "";
		}
		WriteNamedAttribute(writer, "", state);

		CellCollection cells = workbookContext.GetCells();
		// The scan is linear over every cell for each operand, so writing many operands costs
		// operands times cells.
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 cell = cells.GetItem(index);
			// Ownership is matched by object identity, so a separate CellData with equal contents
			// does not collect these cells.
			if (ReferenceEquals(cell.GetOwner(), operand))
			{
				// The index passed is the cell's position in the full collection, not its rank
				// among this operand's cells.
				WriteNode(writer, cell, index);
			}
		}

		// A secondary kind of zero means no attribute is written.
		if (operand.GetSecondaryKind() != 0)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.GetAltLabel(operand.GetSecondaryKind()));
		}

		// The primary kind is written unconditionally as the last attribute before the element
		// closes.
		WriteNamedAttribute(writer, "", CodeTranslator.GetAltLabel(operand.GetPrimaryKind()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// write a reference operand element
	/// </summary>
	/// <param name="writer"></param>
	/// <param name="operand"></param>
	private void WriteReferenceOperand(XmlTextWriter writer, CellData operand)
	{
		writer.WriteStartElement("", null);

		string value;
		// The Reference kind selects one attribute value, and every other kind falls to the
		// second.
		if (operand.GetKind() == TokenKind5.Reference)
		{
			value = "";
		}
		else
		{
			value = "";
		}
		WriteNamedAttribute(writer, "", value);

		if (operand.IsVisible())
		{
			value = "";
		}
		else
		{
			value = "";
		}
		WriteNamedAttribute(writer, "", value);

		CellCollection cells = workbookContext.GetCells();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 cell = cells.GetItem(index);
			if (ReferenceEquals(cell.GetOwner(), operand))
			{
				WriteNode(writer, cell, index);
			}
		}

		// The color index attribute is omitted whenever the index equals 150.
		if (operand.GetColorIndex() != 150)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.FormatIndex(operand.GetColorIndex()));
		}

		// Explicit foreground and background colors are written, in that order, only when the
		// operand is not auto-colored.
		if (!operand.IsAutoColor())
		{
			value = CodeTranslator.ColorToHexWithoutAlpha(operand.GetForeColor());
			WriteNamedAttribute(writer, "", value);
			WriteNamedAttribute(writer, "", CodeTranslator.ColorToHexWithoutAlpha(operand.GetBackColor()));
		}

		WriteNamedAttribute(writer, "", CodeTranslator.GetAltLabel(operand.GetLineKind()));

		AttributeRecord attributes = operand.GetAttributes();
		// The check is on GetAttributes, but the child's contents come from GetAttributeData.
		if (attributes != null)
		{
			writer.WriteStartElement("", null);
			WriteAttributeData(writer, operand.GetAttributeData());
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// write a unary operator element
	/// </summary>
	/// <param name="writer"></param>
	/// <param name="operand"></param>
	private void WriteUnaryOperator(XmlTextWriter writer, CellData operand)
	{
		// UnaryPlus and UnaryMinus share one element name, and every other kind gets the other
		// one.
		if (operand.GetKind() == TokenKind5.UnaryPlus || operand.GetKind() == TokenKind5.UnaryMinus)
		{
			writer.WriteStartElement("", null);
		}
		else
		{
			writer.WriteStartElement("", null);
		}

		string state;
		if (operand.IsVisible())
		{
			state = "";
		}
		else
		{
			state = "";
		}
		WriteNamedAttribute(writer, "", state);

		CellCollection cells = workbookContext.GetCells();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 cell = cells.GetItem(index);
			if (ReferenceEquals(cell.GetOwner(), operand))
			{
				WriteNode(writer, cell, index);
			}
		}

		if (operand.GetSecondaryKind() != 0)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.GetAltLabel(operand.GetSecondaryKind()));
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// write an array operand element
	/// </summary>
	/// <param name="writer"></param>
	/// <param name="operand"></param>
	private void WriteArrayOperand(XmlTextWriter writer, CellData operand)
	{
		// Array and non-Array kinds open different elements but share all following attributes.
		if (operand.GetKind() != TokenKind5.Array)
		{
			writer.WriteStartElement("", null);
		}
		else
		{
			writer.WriteStartElement("", null);
		}

		string kindText = CodeTranslator.GetAltLabel(operand.GetKind());
		WriteNamedAttribute(writer, "", kindText);

		string state;
		if (operand.IsVisible())
		{
			state = "";
		}
		else
		{
			state = "";
		}
		WriteNamedAttribute(writer, "", state);

		CellCollection cells = workbookContext.GetCells();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 cell = cells.GetItem(index);
			if (ReferenceEquals(cell.GetOwner(), operand))
			{
				WriteNode(writer, cell, index);
			}
		}

		// The optional children are written in a fixed order of line, text, then fill, each only
		// when its Has flag is set.
		if (operand.HasLine())
		{
			writer.WriteStartElement("", null);
			WriteLineData(writer, operand.GetLineData());
			writer.WriteEndElement();
		}

		if (operand.HasText())
		{
			writer.WriteStartElement("", null);
			WriteTextData(writer, operand.GetTextData());
			writer.WriteEndElement();
		}

		if (operand.HasFill())
		{
			writer.WriteStartElement("", null);

			// Within the fill child, the color index attribute precedes two nested shadow
			// elements, one from the fill style and one from the line style.
			if (operand.GetColorIndex() != 150)
			{
				WriteNamedAttribute(writer, "", CodeTranslator.FormatIndex(operand.GetColorIndex()));
			}

			writer.WriteStartElement("", null);
			StyleBundle style = operand.GetFillStyle();
			WriteShadow(writer, style.Shadow());
			writer.WriteEndElement();

			writer.WriteStartElement("", null);
			style = operand.GetLineStyle();
			WriteShadow(writer, style.Shadow());
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		// This attribute is always written with a constant value.
		WriteNamedAttribute(writer, "", "");

		// The workbook-wide color index is added only for the Array kind, and only when it differs
		// from 150.
		if (operand.GetKind() == TokenKind5.Array && workbookContext.GetColorIndex() != 150)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.FormatIndex(workbookContext.GetColorIndex()));
		}

		// Protection flags come last, just before the element closes.
		WriteProtectionFlags(writer, operand);
		writer.WriteEndElement();
	}

	/// <summary>
	/// write a defined name operand element
	/// </summary>
	/// <param name="writer"></param>
	/// <param name="operand"></param>
	private void WriteDefinedNameOperand(XmlTextWriter writer, CellData operand)
	{
		// The auto-shape test picks the element name and also gates the workbook color index and
		// the formatted kind label below.
		bool isAutoShape = ShapeCollection2.IsAutoShapeKind(operand.GetKind());
		if (!isAutoShape)
		{
			writer.WriteStartElement("", null);
		}
		else
		{
			writer.WriteStartElement("", null);
		}

		string kindText;
		string kindValue;
		// One kind yields two texts, written as two separate attributes.
		CodeTranslator.TextPairKindToText(operand.GetKind(), out kindText, out kindValue);
		WriteNamedAttribute(writer, "", kindText);
		WriteNamedAttribute(writer, "", kindValue);

		string state;
		if (operand.IsVisible())
		{
			state = "";
		}
		else
		{
			state = "";
		}
		WriteNamedAttribute(writer, "", state);

		CellCollection cells = workbookContext.GetCells();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 cell = cells.GetItem(index);
			if (ReferenceEquals(cell.GetOwner(), operand))
			{
				WriteNode(writer, cell, index);
			}
		}

		// A text kind of zero means no attribute is written.
		if (operand.GetTextKind() != 0)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.GetAltLabel(operand.GetTextKind()));
		}

		if (operand.GetColorIndex() != 150)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.FormatIndex(operand.GetColorIndex()));
		}

		if (isAutoShape && workbookContext.GetColorIndex() != 150)
		{
			WriteNamedAttribute(writer, "", CodeTranslator.FormatIndex(workbookContext.GetColorIndex()));
		}

		if (isAutoShape)
		{
			string label = CodeTranslator.Format(operand.GetKind());
			// A null label from Format means the attribute is skipped.
			if (label != null)
			{
				WriteNamedAttribute(writer, "", label);
			}
		}

		AttributeRecord attributes = operand.GetAttributes();
		// Unlike in WriteReferenceOperand, the attribute child here also requires HasAttributes to
		// be true.
		if (operand.HasAttributes() && attributes != null)
		{
			writer.WriteStartElement("", null);
			WriteAttributeData(writer, operand.GetAttributeData());
			writer.WriteEndElement();
		}

		WriteProtectionFlags(writer, operand);
		writer.WriteEndElement();
	}
}
