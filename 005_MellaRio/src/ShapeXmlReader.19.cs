/*
 * Reads pieces of a spreadsheet workbook's XML into the shared workbook object: sheet entries,
 * key/value attribute pairs, merged-cell ranges and font definitions. ReadWorksheet turns a sheet
 * element into a worksheet or chart sheet by resolving its relationship id against the relations
 * collection, then removes that entry. ReadIndexList walks a fonts element and sends each child
 * through ReadFontIndex. ReadFontIndex builds a font, fills it through ReadFontProperties,
 * registers it in the workbook and records its index. ReadFont uses the same property parser for a
 * font that is not registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	private void ReadWorksheet(System.Xml.XmlReader reader, RelationsCollection relations, 
		ChartDataRecords dataRecords, string path)
	{
		string sheetName = null;
		string state = null;
		string relationId = null;
		string sheetId = null;

		RelationEntry relation = null;
		XlsWorksheetBase sheet = null;
		string relationType = null;
		if (reader == null)
		{
			throw new ArgumentNullException("source");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		sheetName = null;
		state = null;
		relationId = null;
		sheetId = null;
		if (reader.MoveToAttribute("name"))
		{
			sheetName = reader.Value;
		}
		if (reader.MoveToAttribute("state"))
		{
			state = reader.Value;
		}
		if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			relationId = reader.Value;
		}
		if (reader.MoveToAttribute("sheetId"))
		{
			sheetId = reader.Value;
		}

		// A very hidden sheet with no relationship id is dropped without creating any sheet
		// object.
		if ("veryHidden".Equals(state) && string.IsNullOrEmpty(relationId))
		{
			return;
		}

		relation = relations[relationId];
		// A relationship id with no entry in the collection is treated as malformed input.
		if (relation == null)
		{
			throw new XmlException("Relation not found");
		}
		// Dialog sheets are skipped, so their relation entry is left in the collection.
		if (relation.afcy() == "dialogsheet")
		{
			return;
		}

		sheet = null;
		relationType = relation.afcy();
		if (relationType == "worksheet")
		{
			sheet = (XlsWorksheetBase)workbook.InnerWorksheets.Add(sheetName);
		}
		else
		{
			if (relationType == "chart")
			{
				sheet = (XlsWorksheetBase)workbook.InnerCharts.Add(sheetName);
			}
			else
			{
				// Any relationship type other than worksheet or chart aborts the read.
				throw new XmlException("Unsupported sheet type: " + relation.afcy());
			}
		}
		// The sheet is handed the data records, its relation and the part path, so its content can
		// come from that part rather than from this element.
		sheet.DataHolder = new SpreadsheetPartWriter(dataRecords, relation, path);
		
		sheet.bog.PartName(relationId);
		sheet.bog.ContentPath(sheetId);
		sheet.IsSaved = true;

		// Visibility is applied only after the sheet exists; a missing state attribute leaves the
		// sheet's default visibility.
		this.ApplySheetVisibility(sheet, state);

		// Removing the consumed entry means the collection ends up holding only relations that no
		// sheet claimed, such as those of dialog sheets.
		relations.Remove(relationId);

		reader.Skip();
	}
	/// <summary>
	/// Maps the sheet state attribute onto WorksheetVisibility. Null changes nothing, and any value
	/// other than hidden, veryHidden or visible throws.
	/// </summary>
	private void ApplySheetVisibility(XlsWorksheetBase sheet,  string visibility)
	{
		string a = visibility;
		if (a == null)
		{
			return;
		}
		if (a == "hidden")
		{
			sheet.Visibility = WorksheetVisibility.Hidden;
		}
		else
		{
			if (a == "veryHidden")
			{
				sheet.Visibility = WorksheetVisibility.StrongHidden;
			}
			else
			{
				if (a == "visible")
				{
					sheet.Visibility = WorksheetVisibility.Visible;
				}
				else
				{
					throw new ArgumentException("name");
				}
			}
		}
	}
	/// <summary>
	/// Adds one key/value pair taken from two named attributes. If either attribute is missing it
	/// throws, and an Add on a duplicate key fails under the IDictionary contract.
	/// </summary>
	private void ReadAttributeMap(System.Xml.XmlReader reader,  System.Collections.Generic.IDictionary<string, string> map, 
		string keyAttribute, string valueAttribute)
	{
		string key = null;
		string value = null;
		if (reader.MoveToAttribute(keyAttribute))
		{
			key = reader.Value;
		}
		if (reader.MoveToAttribute(valueAttribute))
		{
			value = reader.Value;
		}
		
		if (key == null || value == null)
		{
			throw new XmlReadException("id");
		}

		// Only these exact uppercase image extensions are lowered: "PNG" becomes "png", but "Png"
		// is stored unchanged.
		if (key.Equals("PNG") || key.Equals("JPG") || key.Equals("JPEG") || key.Equals("GIF")
			|| key.Equals("BMP") || key.Equals("EMF") || key.Equals("WMF"))
		{
			key = key.ToLower();
		}

		map.Add(key, value);
	}
	/// <summary>
	/// Merges the range in a mergeCell element's ref, for example "A1:C3". Any other element leaves
	/// the reader where it is.
	/// </summary>
	private void ReadMergedRanges(System.Xml.XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("source");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (reader.LocalName == "mergeCell")
		{
			if (!reader.MoveToAttribute("ref"))
			{
				throw new InvalidDataException();
			}
			string textRef = reader.Value;
			sheet.AllocatedRange[textRef].Merge();
			reader.Skip();
		}
	}
	/// <summary>
	/// Returns the indexes of the fonts in a fonts element, in document order. If the reader is not
	/// on that element, it returns an empty list.
	/// </summary>
	private System.Collections.Generic.List<int> ReadIndexList(System.Xml.XmlReader reader)
	{
		System.Collections.Generic.List<int> result = null;
		if (reader == null)
		{
			throw new ArgumentNullException("source");
		}
		result = new System.Collections.Generic.List<int>();
		if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "fonts")
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					this.ReadFontIndex(reader, result);
				}
				// Skip after each child moves to the next sibling, so the loop stops at the fonts
				// end tag.
				reader.Skip();
			}
		}
		return result;
	}
	/// <summary>
	/// The index comes from the object Add returns, not from the font built here.
	/// </summary>
	private int ReadFontIndex(System.Xml.XmlReader reader, System.Collections.Generic.List<int> indexes)
	{
		XlsFont fnt = null;
		if (reader == null)
		{
			throw new ArgumentNullException("source");
		}
		fnt = (XlsFont)workbook.CreateFont(null, false);
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			// The theme color is set before the child elements are read, so an explicit color
			// child overrides it.
			if (this.asls.HasValue)
			{
				fnt.OColor.SetTheme(this.asls.Value, workbook);
			}
			this.ReadFontProperties(reader, fnt);
		}
		fnt = (XlsFont)workbook.InnerFonts.Add(fnt);
		if (indexes != null)
		{
			indexes.Add(fnt.Index);
		}
		return fnt.Index;
	}
	/// <summary>
	/// The font is built against the workbook but never added to its font collection.
	/// </summary>
	private XlsFont ReadFont(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("source");
		}
		XlsFont result = new XlsFont(workbook.AppImplementation, workbook);
		reader.Read();
		this.ReadFontProperties(reader, result);
		return result;
	}
	/// <summary>
	/// Reads child elements until the enclosing end tag. Non-element nodes and unknown names are
	/// skipped, and every handled element is skipped after its attributes are read.
	/// </summary>
	private void ReadFontProperties(System.Xml.XmlReader reader, XlsFont font)
	{
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}

			// The name-to-case table is built once, on first use, into a static field.
			if (LookupTables.bcxb == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add("b", 0);
				dictionary.Add("i", 1);
				dictionary.Add("name", 2);
				dictionary.Add("rFont", 3);
				dictionary.Add("sz", 4);
				dictionary.Add("strike", 5);
				dictionary.Add("u", 6);
				dictionary.Add("vertAlign", 7);
				dictionary.Add("shadow", 8);
				dictionary.Add("color", 9);
				dictionary.Add("charset", 10);
				dictionary.Add("family", 11);
				dictionary.Add("scheme", 12);
				LookupTables.bcxb = dictionary;
			}

			int num;
			if (LookupTables.bcxb.TryGetValue(name, out num))
			{
				switch (num)
				{
					case 0:
						font.IsBold = this.ReadBoolAttribute(reader, "b", true);
						break;
					case 1:
						font.IsItalic = this.ReadBoolAttribute(reader, "i", true);
						break;
					case 2:
					// name and rFont both set the font name, so the later one in the document
					// wins.
					case 3:
						font.FontName = this.ReadStringAttribute(reader, "val");
						break;
					case 4:
					{
						string size = this.ReadStringAttribute(reader, "val");
						// Parsed with the invariant culture, so "11.5" gives 11.5 on any locale.
						font.Size = double.Parse(size, CultureInfo.InvariantCulture);
						break;
					}
					case 5:
						font.IsStrikethrough = this.ReadBoolAttribute(reader, "strike", true);
						// The strike type is read only when strikethrough is on.
						if (font.IsStrikethrough)
						{
							font.StrikethroughType = this.ReadStringAttribute(reader, "type");
						}
						break;
					case 6:
					{
						string value = this.ReadStringAttribute(reader, "val");
						// A u element without val means single underline; other values match
						// case-insensitively.
						font.Underline = value != null
							? (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), value, true)
							: FontUnderlineType.Single;
						break;
					}
					case 7:
					{
						string value = this.ReadStringAttribute(reader, "val");
						// Unlike underline, vertAlign needs a val, because Enum.Parse throws on
						// null.
						font.VerticalAlignment = (FontVertialAlignmentType)Enum.Parse(typeof(FontVertialAlignmentType), value, true);
						break;
					}
					case 8:
						font.MacOSShadow = this.ReadBoolAttribute(reader, "shadow", true);
						break;
					case 9:
						font.OColor.akd(ReadColor(reader), true);
						break;
					case 10:
						font.CharSet = ReadByteAttribute(reader);
						break;
					case 11:
						font.Family = ReadFontFamily(reader);
						break;
					case 12:
						font.Scheme = this.ReadStringAttribute(reader, "val");
						break;
				}
			}
			reader.Skip();
		}
	}
	/// <summary>
	/// A missing val gives 0; a value above 255 makes byte.Parse throw OverflowException.
	/// </summary>
	private byte ReadFontFamily(System.Xml.XmlReader reader)
	{
		byte result = 0;
		if (reader.MoveToAttribute("val"))
		{
			result = byte.Parse(reader.Value);
		}
		return result;
	}

}
