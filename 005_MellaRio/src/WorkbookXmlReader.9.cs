/*
 * Reads worksheet child elements from an XML part into an XlsWorksheet: ignored-error ranges,
 * custom properties, header/footer VML shapes, drawings, inner VML shapes and single protection
 * flags. Each reader method checks its arguments and the current element name, pulls attributes,
 * hands the values to the sheet's WorksheetDataHolder or collections, and then advances the reader
 * past the element. Callers can therefore chain these methods in a loop over sibling elements.
 * Related-part references are resolved through the holder's relations collection and archive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Returns the mask with one flag set or cleared; a missing attribute falls back to
	/// defaultValue. For example, protection A|B with flag B and a "false" value returns A.
	/// </summary>
	private SheetProtectionType ReadProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag,
		bool defaultValue, SheetProtectionType protection)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (attributeName == null || attributeName.Length == 0)
			throw new ArgumentOutOfRangeException("");

		bool value = defaultValue;

		if (reader.MoveToAttribute(attributeName))
		{
			// XmlConvert.ToBoolean accepts only "true", "false", "1" and "0"; any other text
			// throws FormatException.
			value = XmlConvert.ToBoolean(reader.Value);
		}

		if (value)
		{
			protection |= flag;
		}
		else
		{
			protection &= ~flag;
		}

		return protection;
	}

	private void ReadWorksheetContent(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		// Rejects a reader that is not on the expected element, so the loop below only runs over
		// that element's children.
		if (reader.LocalName != "")
			throw new XmlException();

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
				{
					ReadIgnoredErrors(reader, sheet);
				}
				else
				{
					reader.Read();
				}
			}
		}

		// Moves past the end tag, or past the element itself when it is empty.
		reader.Read();
	}

	private void ReadIgnoredErrors(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException();

		IgnoreErrorType errorType = IgnoreErrorType.None;
		string ignoredRange = null;
		int attributeCount = reader.AttributeCount;

		// Boolean attributes set to true add the error flag matched by name; false values and
		// unrecognised names add nothing.
		for (int attributeIndex = 0; attributeIndex < attributeCount; attributeIndex++)
		{
			reader.MoveToAttribute(attributeIndex);

			if (reader.LocalName == "")
			{
				ignoredRange = reader.Value;
			}
			else if (XmlConvert.ToBoolean(reader.Value))
			{
				int index = Array.IndexOf<string>(CellTypes.ErrorAttributeNames, reader.LocalName);

				if (index >= 0)
				{
					errorType |= CellTypes.ErrorTypes[index];
				}
			}
		}

		// The range attribute is required, even if no error flag was set.
		if (ignoredRange == null)
			throw new XmlException();

		ApplyIgnoredErrorRanges(ignoredRange, errorType, sheet);

		// Leaves the attribute list and steps past the element; this assumes the element has no
		// children to consume.
		reader.MoveToElement();
		reader.Read();
	}

	private void ApplyIgnoredErrorRanges(string ignoredRange, IgnoreErrorType errorType, XlsWorksheet sheet)
	{
		IgnoredErrorRecord ignoredErrorRecord = new IgnoredErrorRecord(errorType);
		// Several space-separated references share one record. Empty pieces from doubled spaces
		// are also passed to the parser.
		string[] ranges = ignoredRange.Split(new char[] { ' ' });
		IWorkbook workbook = sheet.Workbook;

		for (int i = 0; i < ranges.Length; i++)
		{
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;

			CellRangeParser.GetRowColumnFromCellRange(ranges[i], workbook, out firstRow, out firstColumn, out lastRow, out lastColumn);
			// The parser returns 1-based rows and columns, which are shifted to 0-based. Rows 1–3
			// and columns 2–4 become left 1, top 0, right 3, bottom 2, so Width and Height are one
			// less than the cell counts.
			Rectangle range = Rectangle.FromLTRB(firstColumn - 1, firstRow - 1, lastColumn - 1, lastRow - 1);
			ignoredErrorRecord.AddCellRange(range);
		}

		sheet.ErrorIndicators.AddErrorIndicatorRecord(ignoredErrorRecord);
	}

	private void ReadCustomProperties(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException();

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
				{
					ReadCustomProperty(reader, sheet);
				}
				else
				{
					// Unlike the ignored-errors loop, unknown children are skipped whole rather
					// than descended into.
					reader.Skip();
				}
			}
		}

		reader.Read();
	}

	private void ReadCustomProperty(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException();

		if (!reader.MoveToAttribute(""))
			throw new XmlException();

		string name = reader.Value;

		if (!reader.MoveToAttribute("", ""))
			throw new XmlException();

		string relationId = reader.Value;
		IWorksheetCustomProperties properties = sheet.CustomProperties;
		ICustomProperty property = properties.Add(name);
		// The property value comes from a separate archive part found by relation id, not from
		// inline XML.
		property.Value = ReadRelatedText(relationId, sheet.DataHolder);

		reader.MoveToElement();
		reader.Skip();
	}

	private static int ParseIntValue(string value)
	{
		if (value.StartsWith(""))
		{
			return XmlConvert.ToInt32(value);
		}

		// Values matched above parse as signed. Others parse as unsigned and wrap, so "4294967295"
		// becomes -1.
		return unchecked((int)XmlConvert.ToUInt32(value));
	}

	private string ReadRelatedText(string relationId, WorksheetDataHolder holder)
	{
		RelationsCollection relations = holder.GetRelations();
		Relation relation = relations[relationId];
		// Once read, the relation no longer stays in the holder's collection.
		relations.Remove(relationId);

		string itemPath = holder.GetArchiveItem().GetItemName();
		itemPath = Path.GetDirectoryName(itemPath);
		// Path.GetDirectoryName may return backslashes, while the archive lookup takes
		// '/'-separated item paths.
		itemPath = itemPath.Replace('\\', '/');

		byte[] data = holder.GetArchive().GetRelatedItemData(relation, itemPath, true);
		// Decodes the part bytes as UTF-16 little-endian.
		return Encoding.Unicode.GetString(data, 0, data.Length);
	}

	internal static void ReadHeaderFooter(XmlReader reader, XlsWorksheetBase sheet, RelationsCollection relations)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException("");

		if (!reader.MoveToAttribute("", ""))
			throw new XmlException("");

		string id = reader.Value;
		WorksheetDataHolder holder = sheet.DataHolder;

		holder.SetHeaderFooterDrawingId(id);
		// Uses the caller's relations, unlike ReadInnerShapes, which passes null.
		holder.ParseVmlShapes(sheet.HeaderFooterShapes, id, relations);

		// MoveToElement leaves the attribute so that Skip passes over the whole element, children
		// included.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadSheetPartReference(XmlReader reader, XlsWorksheet sheet, Dictionary<string, object> items)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException("");

		if (!reader.MoveToAttribute("", ""))
			throw new XmlException("");

		string id = reader.Value;
		WorksheetDataHolder holder = sheet.DataHolder;

		// Drawings are parsed before the id is stored on the holder.
		holder.ParseDrawings(sheet, id, items);
		holder.SetDrawingId(id);

		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadInnerShapes(XmlReader reader, XlsWorksheetBase sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("");

		if (sheet == null)
			throw new ArgumentNullException("");

		if (reader.LocalName != "")
			throw new XmlException("");

		if (!reader.MoveToAttribute("", ""))
			throw new XmlException("");

		string id = reader.Value;
		WorksheetDataHolder holder = sheet.DataHolder;

		holder.ParseVmlShapes(sheet.InnerShapes, id, null);
		holder.SetVmlDrawingId(id);

		reader.MoveToElement();
		reader.Skip();
	}
}
