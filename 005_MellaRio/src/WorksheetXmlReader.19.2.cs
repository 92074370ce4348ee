/*
 * Helpers that turn worksheet and style XML into workbook objects: sheet visibility, key/value
 * attribute pairs, merged ranges, fonts, number formats and colors. Most readers take an XmlReader
 * placed on a parent element, step into its children with Read, handle each child element and then
 * Skip past its whole subtree until the parent's end tag is reached. Fonts and number formats are
 * registered in the shared workbook field, and font parsing also uses the arfg theme value and the
 * static LookupTables.bbns map.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Comments;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// A null value leaves the sheet's current visibility unchanged; matching is case-sensitive, so
	/// "Hidden" falls to the default branch and throws.
	/// </summary>
	private void ApplyVisibility(XlsWorksheetBase sheet, string visibility)
	{
		if (visibility == null)
		{
			return;
		}
		switch (visibility)
		{
		case "hidden":
			sheet.Visibility = WorksheetVisibility.Hidden;
			break;
		// The "veryhidden" state maps to StrongHidden, not to Hidden.
		case "veryhidden":
			sheet.Visibility = WorksheetVisibility.StrongHidden;
			break;
		case "visible":
			sheet.Visibility = WorksheetVisibility.Visible;
			break;
		default:
			throw new ArgumentException("visibility");
		}
	}

	/// <summary>
	/// Both attributes must be present, or ReaderStateException is thrown before the dictionary is
	/// touched; an empty value still counts as present.
	/// </summary>
	private void ReadKeyValueAttributes(XmlReader reader, IDictionary<string, string> values, string keyAttribute, string valueAttribute)
	{
		string text = null;
		string text2 = null;
		if (reader.MoveToAttribute(keyAttribute))
		{
			text = reader.Value;
		}
		if (reader.MoveToAttribute(valueAttribute))
		{
			text2 = reader.Value;
		}
		if (text == null || text2 == null)
		{
			throw new ReaderStateException("name");
		}
		if (text.Equals("")
			|| text.Equals("")
			|| text.Equals("")
			|| text.Equals("")
			|| text.Equals("")
			|| text.Equals("")
			|| text.Equals(""))
		{
			text = text.ToLower();
		}
		// Dictionary.Add throws when the key is already present, so a repeated key aborts the
		// read.
		values.Add(text, text2);
	}

	private void ReadMergedCells(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("ws");
		}
		if (reader.LocalName != "")
		{
			return;
		}
		if (!reader.MoveToAttribute("ref"))
		{
			throw new InvalidDataException();
		}
		string value = reader.Value;
		// The ref attribute text is used directly as a range address on AllocatedRange, and that
		// range is merged.
		sheet.AllocatedRange[value].Merge();
		// Skip moves past the element so the caller's loop resumes at the next sibling.
		reader.Skip();
	}

	/// <summary>
	/// Returns an empty list unless the reader is on the expected element; otherwise each child
	/// element is passed to ReadFontIndex, which adds its index to the list.
	/// </summary>
	private List<int> ReadIndexList(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		List<int> list = new List<int>();
		if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "numFmt")
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					ReadFontIndex(reader, list);
				}
				reader.Skip();
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the index of the font registered in the workbook; when a list is given, the same
	/// index is also appended to it.
	/// </summary>
	private int ReadFontIndex(XmlReader reader, List<int> fontIndexes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		XlsFont xlsFont = (XlsFont)workbook.CreateFont(null, false);
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			// The theme color from arfg is applied before the child elements are read, so the
			// properties read afterwards are set on top of it.
			if (arfg.HasValue)
			{
				xlsFont.OColor.SetTheme(arfg.Value, workbook);
			}
			ReadFontProperties(reader, xlsFont);
		}
		// The index comes from the object Add returns, which replaces the locally built font.
		xlsFont = (XlsFont)workbook.InnerFonts.Add(xlsFont);
		fontIndexes?.Add(xlsFont.Index);
		return xlsFont.Index;
	}

	private XlsFont ReadFont(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		// A standalone font is built but not added to the workbook's font collection.
		XlsFont xlsFont = new XlsFont(workbook.AppImplementation, workbook);
		reader.Read();
		ReadFontProperties(reader, xlsFont);
		return xlsFont;
	}

	private void ReadFontProperties(XmlReader reader, XlsFont font)
	{
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				// The shared name-to-case table is built lazily on first use and then reused by
				// every later call.
				if (LookupTables.bbns == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
					dictionary.Add("", 0);
					dictionary.Add("", 1);
					dictionary.Add("", 2);
					dictionary.Add("", 3);
					dictionary.Add("", 4);
					dictionary.Add("", 5);
					dictionary.Add("", 6);
					dictionary.Add("", 7);
					dictionary.Add("", 8);
					dictionary.Add("", 9);
					dictionary.Add("", 10);
					dictionary.Add("", 11);
					dictionary.Add("", 12);
					LookupTables.bbns = dictionary;
				}
				if (LookupTables.bbns.TryGetValue(localName, out var value))
				{
					switch (value)
					{
					case 0:
						font.IsBold = ReadBoolAttribute(reader, "bold", true);
						break;
					case 1:
						font.IsItalic = ReadBoolAttribute(reader, "bold", true);
						break;
					case 2:
					case 3:
						font.FontName = ReadStringAttribute(reader, "name");
						break;
					case 4:
					{
						string s = ReadStringAttribute(reader, "val");
						// The invariant culture makes "10.5" parse as ten and a half whatever the
						// thread's locale.
						font.Size = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
						break;
					}
					case 5:
						font.IsStrikethrough = ReadBoolAttribute(reader, "val", true);
						if (font.IsStrikethrough)
						{
							// The same val attribute is read twice, first as a flag and then as
							// the stored strikethrough type text.
							font.StrikethroughType = ReadStringAttribute(reader, "val");
						}
						break;
					case 6:
					{
						string a = ReadStringAttribute(reader, "val");
						if (a == null)
						{
							// An underline element without val means single underline.
							font.Underline = FontUnderlineType.Single;
						}
						else
						{
							// Parsing ignores case, and an unknown name makes Enum.Parse throw.
							FontUnderlineType underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), a, true);
							font.Underline = underline;
						}
						break;
					}
					case 7:
					{
						string value2 = ReadStringAttribute(reader, "val");
						font.VerticalAlignment = (FontVertialAlignmentType)Enum.Parse(typeof(FontVertialAlignmentType), value2, true);
						break;
					}
					case 8:
						font.MacOSShadow = ReadBoolAttribute(reader, "val", true);
						break;
					case 9:
						font.OColor.apg(ReadColor(reader), true);
						break;
					case 10:
						font.CharSet = ReadCharSet(reader);
						break;
					case 11:
						font.Family = ReadFamily(reader);
						break;
					case 12:
						font.Scheme = ReadStringAttribute(reader, "val");
						break;
					}
				}
			}
			// Every child, recognised or not, is skipped as a whole subtree, so nested content
			// never reaches the loop.
			reader.Skip();
		}
	}

	private byte ReadFamily(XmlReader reader)
	{
		// Without a val attribute the family is 0; byte.Parse throws on text that is not a number
		// from 0 to 255.
		byte result = 0;
		if (reader.MoveToAttribute("val"))
		{
			result = byte.Parse(reader.Value);
		}
		return result;
	}

	private byte ReadCharSet(XmlReader reader)
	{
		// The default charset is 1 when the attribute is absent.
		byte result = 1;
		if (reader.MoveToAttribute("charset"))
		{
			result = byte.Parse(reader.Value);
		}
		return result;
	}

	private void ReadNumberFormats(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "numFmt")
		{
			throw new XmlException("" + reader.LocalName);
		}
		// An empty element has no children and no end tag, so Read and the loop must not run.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				int formatIndex = -1;
				string formatString = null;
				ReadNumberFormat(reader, out formatIndex, out formatString);
				// Each id and format code pair is handed to the workbook's format collection as
				// soon as it is read.
				workbook.InnerFormats.aujx(formatIndex, formatString, true);
			}
			reader.Skip();
		}
	}

	private void ReadNumberFormat(XmlReader reader, out int formatIndex, out string formatString)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "numFmt")
		{
			throw new XmlException("name" + reader.LocalName);
		}
		if (!reader.MoveToAttribute("numFmtId"))
		{
			throw new XmlException("numFmtId");
		}
		// Convert.ToInt32 throws FormatException on non-numeric ids.
		formatIndex = Convert.ToInt32(reader.Value);
		if (!reader.MoveToAttribute("formatCode"))
		{
			throw new XmlException("formatCode");
		}
		formatString = reader.Value;
	}

	private OColor ReadColor(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		// The color starts as BlackCustom and the overload then fills it from the current element.
		OColor oColor = new OColor(ExcelColors.BlackCustom);
		ReadColor(reader, oColor);
		return oColor;
	}
}
