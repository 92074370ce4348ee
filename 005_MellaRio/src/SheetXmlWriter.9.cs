/*
 * Writes worksheet, cell, text-run and shape-layout XML through an XmlTextWriter; every element
 * and attribute name comes from a RecordTableEnumerator.GetString lookup. Cell, drawing and
 * shape-text writers open their wrapper elements and pass the font-like Canvas to
 * WriteDrawingProperties, which emits the run attributes and child elements. WriteShapeProperties
 * either hands off to WriteChartSettings or writes position and size scaled down by 4000. Each
 * method shown ends every element it starts, so callers must already have the right parent element
 * open. Only WriteWorksheet flushes the writer.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// Static, so it reads all its inputs from the builder: alignment values become attributes, and
	/// the font and workbook drive the nested run properties. Flush pushes the buffered XML to the
	/// underlying stream before returning.
	/// </summary>
	internal static void WriteWorksheet(XmlTextWriter writer, ItemBuilder builder)
	{
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11), null);
		WriteEnumAttribute(writer, builder.VerticalAlignment, builder.AlignmentMode);
		WriteDrawingProperties(writer, builder.Font, RecordTableEnumerator.GetString("", 11), builder.Workbook);
		writer.WriteEndElement();
		writer.Flush();
	}

	private void WriteCell(XmlTextWriter writer, CellRecord2 cell)
	{
		// A cell with neither text nor a formula reference writes nothing at all, not even an
		// empty wrapper element.
		if (cell.GetText() == null && cell.GetFormulaReference() == null)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.GetString("", 3), null);
		// A formula reference takes precedence over plain text; the text, if any, is passed along
		// as a one-element array, otherwise as null.
		if (cell.GetFormulaReference() != null)
		{
			string text = cell.GetText();
			WriteStringList(writer, cell.GetFormulaReference(), text == null ? null : new string[] { text });
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString("", 3), null);
			WriteRotationAttribute(writer, cell.GetVerticalAlignment(), false, cell.GetRotation());
			writer.WriteElementString(RecordTableEnumerator.GetString("", 3), null);
			// Run formatting is rebuilt from the cell and the instance fontTable, so this branch
			// needs that field to be set.
			ItemBuilder builder = ItemBuilder.FromCell(cell, fontTable);
			WriteRichTextRuns(writer, builder);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// With a null font nothing is written. A null cell is allowed: vertical alignment then
	/// defaults to Bottom and the alignment attributes are skipped.
	/// </summary>
	private void WriteDrawingElement(XmlTextWriter writer, Canvas font, bool isVertical, int rotation, CellRecord2 cell)
	{
		if (font == null)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.GetString("", 17), null);
		CellAlignment verticalAlignment = CellAlignment.Bottom;
		if (cell != null)
		{
			verticalAlignment = cell.GetVerticalAlignment();
		}
		WriteRotationAttribute(writer, verticalAlignment, isVertical, rotation);
		writer.WriteElementString(RecordTableEnumerator.GetString("", 17), null);
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 17), null);
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 17), null);
		// These attributes land on the element opened just above, so they must be written before
		// WriteDrawingProperties starts a child element; XmlTextWriter rejects attributes once
		// child content has begun.
		if (cell != null)
		{
			// General alignment is the default and produces no attribute.
			if (cell.GetHorizontalAlignment() != CellAlignment.General)
			{
				string alignment = NumberFormatter3.FormatAlignment(cell.GetHorizontalAlignment());
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", 17), alignment);
			}
			if (cell.GetAlignmentMode() == AlignmentMode2.Centered)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17));
			}
		}
		WriteDrawingProperties(writer, font, RecordTableEnumerator.GetString("", 17), fontTable);
		// Three ends close the three elements opened at the start, innermost first.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void WriteShapeGuid(XmlTextWriter writer, Canvas font, string text, Workbook3 workbook, bool isField)
	{
		// In field mode each call embeds a freshly generated Guid, so output differs between runs.
		// ToString with a null format gives the hyphenated 32-digit form, which sits between two
		// lookup strings.
		if (isField)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11), null);
			Guid id = Guid.NewGuid();
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11) + id.ToString(null, CultureInfo.InvariantCulture) + RecordTableEnumerator.GetString("", 11));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11));
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11), null);
		}

		WriteDrawingProperties(writer, font, RecordTableEnumerator.GetString("", 11), workbook);
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11), null);
		// The text goes through NumberFormatter3.EscapeText before WriteString.
		writer.WriteString(NumberFormatter3.EscapeText(text));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null font yields the element with only its first attribute. Size, bold, italic and font
	/// name depend on HasField flags, while spacing and baseline offset are always written for a
	/// non-null font.
	/// </summary>
	private static void WriteDrawingProperties(XmlTextWriter writer, Canvas font, string elementName, Workbook3 workbook)
	{
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 15), elementName, null);
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15));
		if (font != null)
		{
			if (font.HasField(NodeField.FontSize))
			{
				// Height is multiplied by 5 before formatting; for example, a height of 240 is
				// written as 1200.
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), NumberFormatter3.FormatInteger(font.GetHeight() * 5));
			}
			if (font.HasField(NodeField.Bold))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), font.IsBold() ? RecordTableEnumerator.GetString("", 15) : RecordTableEnumerator.GetString("", 15));
			}
			if (font.HasField(NodeField.Italic))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), font.IsItalic() ? RecordTableEnumerator.GetString("", 15) : RecordTableEnumerator.GetString("", 15));
			}
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), NumberFormatter3.FormatDouble(font.GetSpacing()));
			if (font.IsStrikeout())
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15));
			}
			// GetShapeOffset gives 30000 for superscript, -25000 for subscript and 0 otherwise.
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", 15), NumberFormatter3.FormatInteger(GetShapeOffset(font)));
			// The colour child element comes after every attribute, as XmlTextWriter requires.
			if (!font.Color.IsAutomatic())
			{
				writer.WriteStartElement(RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), null);
				ExtensionWriter.WriteColor(writer, font.Color, -1, workbook);
				writer.WriteEndElement();
			}
			if (font.HasField(NodeField.FontName))
			{
				// The same font name is written into three separate elements, each carrying one
				// attribute.
				WriteAttributedElement(writer, RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), font.GetFontName());
				WriteAttributedElement(writer, RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), font.GetFontName());
				WriteAttributedElement(writer, RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), RecordTableEnumerator.GetString("", 15), font.GetFontName());
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each of the nine settings is optional: null ones are skipped and the rest keep this fixed
	/// order.
	/// </summary>
	private void WriteChartSettings(XmlTextWriter writer, ChartSettings settings)
	{
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 15), null);
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 15), null);
		if (settings.LayoutTarget != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.LayoutTarget);
		}
		if (settings.XMode != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.XMode);
		}
		if (settings.YMode != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.YMode);
		}
		if (settings.WidthMode != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.WidthMode);
		}
		if (settings.HeightMode != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.HeightMode);
		}
		if (settings.X != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.X);
		}
		if (settings.Y != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.Y);
		}
		if (settings.Width != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.Width);
		}
		if (settings.Height != null)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 15), settings.Height);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteShapeProperties(XmlTextWriter writer, ViewItem item, string mode, bool omitSize, bool writeEmpty, bool isInner)
	{
		// The as-cast leaves layout null for items that are not PageLayoutSettings, and that
		// switches the inner branches below to the item's own values.
		PageLayoutSettings layout = item as PageLayoutSettings;
		// An item with a context is written by WriteChartSettings alone; none of the page-size
		// logic below runs for it.
		if (item.context != null)
		{
			WriteChartSettings(writer, item.context);
			return;
		}
		// A forced empty result or a non-positive page width or height gives one empty element
		// instead of a layout.
		if (writeEmpty || Records.PageSetup.GetWidth() <= 0d || Records.PageSetup.GetHeight() <= 0d)
		{
			writer.WriteElementString(RecordTableEnumerator.GetString("", 16), null);
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.GetString("", 16), null);
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 16), null);
		if (isInner)
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16));
		}
		WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), mode);
		WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), mode);
		if (isInner && layout != null)
		{
			// Raw values are divided by 4000; for example, a left value of 6000 is written as 1.5.
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(layout.GetLeft() / 4000d));
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(layout.GetTop() / 4000d));
		}
		else
		{
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(item.ReadPosX() / 4000d));
			WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(item.ReadPosY() / 4000d));
		}
		// With omitSize only the mode and position elements are written.
		if (!omitSize)
		{
			double height = item.GetSizeY() / 4000d;
			double width = item.GetSizeX() / 4000d;
			if (isInner && layout != null)
			{
				WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(layout.GetWidth() / 4000d));
				WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(layout.GetHeight() / 4000d));
			}
			else
			{
				WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(height));
				WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), NumberFormatter3.FormatDouble(width));
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private bool WriteFormatRule(XmlTextWriter writer, Binder rule)
	{
		// The outcome of ExtensionWriter.WriteRule, run with the instance validationWriter, is
		// returned to the caller unchanged.
		return ExtensionWriter.WriteRule(writer, validationWriter, rule);
	}

	/// <summary>
	/// The element name is a lookup prefix joined to the given name, and the value goes into a
	/// single attribute.
	/// </summary>
	private static void WriteNamedElement(XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.GetString("", 3) + name, null);
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 3), value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The element name joins the caller's prefix, a lookup separator and the name.
	/// </summary>
	private static void WriteElementWithValue(XmlTextWriter writer, string prefix, string name, string value)
	{
		writer.WriteStartElement(prefix + RecordTableEnumerator.GetString("", 16) + name, null);
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", 16), value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Unlike the two helpers above, the caller chooses the attribute name.
	/// </summary>
	private static void WriteAttributedElement(XmlTextWriter writer, string prefix, string name, string attributeName, string value)
	{
		writer.WriteStartElement(prefix + RecordTableEnumerator.GetString("", 5) + name, null);
		writer.WriteAttributeString(attributeName, value);
		writer.WriteEndElement();
	}

	private string FormatTextRun(CellFormatReader format)
	{
		// Index 0 with no explicit string is treated as the default and returns a fixed lookup
		// string rather than the built-in format for 0.
		if (format.GetFormatIndex() == 0 && format.GetFormatString() == null)
		{
			return RecordTableEnumerator.GetString("", 17);
		}
		// An explicit format string wins over any index; for example, index 5 with string "0.00"
		// returns "0.00".
		if (format.GetFormatString() != null)
		{
			return format.GetFormatString();
		}
		return NumberFormatter3.GetBuiltInFormat(format.GetFormatIndex());
	}

	private string FormatCellValue(CellRecord2 cell)
	{
		// A source-linked cell ignores both its format string and its index.
		if (cell.IsSourceLinked())
		{
			return RecordTableEnumerator.GetString("", 2);
		}
		if (cell.GetFormatString() != null)
		{
			return cell.GetFormatString();
		}
		// Unlike FormatTextRun, index 0 with no string still goes to GetBuiltInFormat.
		return NumberFormatter3.GetBuiltInFormat(cell.GetFormatIndex());
	}

	private static int GetShapeOffset(Canvas font)
	{
		// Superscript is checked first, so a font flagged as both superscript and subscript gets
		// 30000.
		if (font.IsSuperscript())
		{
			return 30000;
		}
		if (font.IsSubscript())
		{
			return -25000;
		}
		return 0;
	}
}
