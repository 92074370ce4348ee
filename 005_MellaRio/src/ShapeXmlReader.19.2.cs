/*
 * Parses spreadsheet style and sheet XML with a forward-only XmlReader and applies what it finds
 * to the workbook or to a worksheet: merged ranges, font lists, number formats and colors. Fonts
 * are built by looping over child elements and dispatching each name through a lazily built static
 * lookup table. Colors are read from attributes in a fixed priority order. Font properties can
 * pick up a theme color from the shared activeIndex value, and fonts read through ReadFontIndex
 * are added to workbook.InnerFonts. ApplyTint converts a color to HSL, shifts its luminance by a
 * tint and converts it back.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	private void ReadMergeCell(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		// Any other element is ignored without moving the reader, so the caller decides how to
		// advance.
		if (reader.LocalName != RecordTableEnumerator.b("", 16))
		{
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			string value = reader.Value;
			// The attribute value is used directly as a range address into the worksheet's
			// allocated range.
			worksheet.AllocatedRange[value].Merge();
			reader.Skip();
			return;
		}
		// The element has the expected name but lacks its address attribute.
		throw new InvalidDataException();
	}

	private List<int> ReadIndexList(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		List<int> list = new List<int>();
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			return list;
		}
		reader.Read();
		// Each child is read fully, and then Skip moves past its end tag, so the loop stops on the
		// list's own end element.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				ReadFontIndex(reader, list);
			}
			reader.Skip();
		}
		return list;
	}

	private int ReadFontIndex(XmlReader reader, List<int> indexes)
	{
		XlsFont xlsFont = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// A default font is created first, so an empty element still yields a font with an index.
		xlsFont = (XlsFont)workbook.CreateFont(null, false);
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			if (activeIndex.HasValue)
			{
				// When activeIndex has a value, the theme color is set before the child properties
				// are read, so an explicit color element read afterwards can replace it.
				xlsFont.OColor.SetTheme(activeIndex.Value, workbook);
			}
			ReadFontProperties(reader, xlsFont);
		}
		// The font returned by Add is the one kept, so its Index, not the temporary font's, is
		// what is recorded and returned.
		xlsFont = (XlsFont)workbook.InnerFonts.Add(xlsFont);
		if (indexes != null)
		{
			indexes.Add(xlsFont.Index);
		}
		return xlsFont.Index;
	}

	private XlsFont ReadFont(XmlReader reader)
	{
		XlsFont xlsFont = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		// This font is built directly and not added to workbook.InnerFonts here, and the reader is
		// advanced one node without an empty-element check.
		xlsFont = new XlsFont(workbook.AppImplementation, workbook);
		reader.Read();
		ReadFontProperties(reader, xlsFont);
		return xlsFont;
	}

	private void ReadFontProperties(XmlReader reader, XlsFont font)
	{
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string localName;
			// Text, whitespace and other non-element nodes are skipped, so only element names
			// reach the lookup.
			if (reader.NodeType != XmlNodeType.Element || (localName = reader.LocalName) == null)
			{
				reader.Skip();
				continue;
			}
			// The static table is built once, on first use, and then shared by every later call.
			if (ElementIndexTable.FontElements == null)
			{
				ElementIndexTable.FontElements = new Dictionary<string, int>(13)
				{
					{
						RecordTableEnumerator.b("", 7),
						0
					},
					{
						RecordTableEnumerator.b("", 7),
						1
					},
					{
						RecordTableEnumerator.b("", 7),
						2
					},
					{
						RecordTableEnumerator.b("", 7),
						3
					},
					{
						RecordTableEnumerator.b("", 7),
						4
					},
					{
						RecordTableEnumerator.b("", 7),
						5
					},
					{
						RecordTableEnumerator.b("", 7),
						6
					},
					{
						RecordTableEnumerator.b("", 7),
						7
					},
					{
						RecordTableEnumerator.b("", 7),
						8
					},
					{
						RecordTableEnumerator.b("", 7),
						9
					},
					{
						RecordTableEnumerator.b("", 7),
						10
					},
					{
						RecordTableEnumerator.b("", 7),
						11
					},
					{
						RecordTableEnumerator.b("", 7),
						12
					}
				};
			}
			// Names not in the table give -1, match no case, and are only skipped.
			switch (ElementIndexTable.FontElements.TryGetValue(localName, out var value) ? value : (-1))
			{
			case 0:
				font.IsBold = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 7), true);
				break;
			case 1:
				font.IsItalic = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 7), true);
				break;
			case 9:
				font.OColor.SetColor(ReadColor(reader), true);
				break;
			case 4:
			{
				string text2 = ReadStringAttribute(reader, RecordTableEnumerator.b("", 7));
				font.Size = double.Parse(text2, CultureInfo.InvariantCulture);
				break;
			}
			case 12:
				font.Scheme = ReadStringAttribute(reader, RecordTableEnumerator.b("", 7));
				break;
			case 6:
			{
				string text = ReadStringAttribute(reader, RecordTableEnumerator.b("", 7));
				// A missing attribute means single underline. Otherwise the text is matched to an
				// enum name ignoring case, so a value such as "double" resolves without exact
				// casing.
				font.Underline = (text == null) ? FontUnderlineType.Single : ((FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), text, ignoreCase: true));
				break;
			}
			case 5:
				font.IsStrikethrough = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 7), true);
				// The strikethrough type is read only when strikethrough is on.
				if (font.IsStrikethrough)
				{
					font.StrikethroughType = ReadStringAttribute(reader, RecordTableEnumerator.b("", 7));
				}
				break;
			case 11:
				font.Family = ReadFontFamily(reader);
				break;
			case 10:
				font.CharSet = ReadFontCharSet(reader);
				break;
			case 8:
				font.MacOSShadow = ReadBoolAttribute(reader, RecordTableEnumerator.b("", 7), true);
				break;
			case 3:
			case 2:
				font.FontName = ReadStringAttribute(reader, RecordTableEnumerator.b("", 7));
				break;
			case 7:
			{
				string text3 = ReadStringAttribute(reader, RecordTableEnumerator.b("", 7));
				font.VerticalAlignment = (FontVertialAlignmentType)Enum.Parse(typeof(FontVertialAlignmentType), text3, ignoreCase: true);
				break;
			}
			}
			reader.Skip();
		}
	}

	private byte ReadFontFamily(XmlReader reader)
	{
		// A missing attribute gives family 0.
		byte result = reader.MoveToAttribute(RecordTableEnumerator.b("", 11)) ? byte.Parse(reader.Value) : ((byte)0);
		return result;
	}

	private byte ReadFontCharSet(XmlReader reader)
	{
		// A missing attribute gives character set 1.
		byte result = (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)) ? byte.Parse(reader.Value) : ((byte)1));
		return result;
	}

	private void ReadNumberFormat(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			// The actual element name is appended to the message.
			throw new XmlException(RecordTableEnumerator.b("", 8) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				int index = -1;
				string format = null;
				ReadFormatEntry(reader, out index, out format);
				// The final argument is passed as true for every entry read here.
				workbook.InnerFormats.AddFormat(index, format, true);
			}
			reader.Skip();
		}
	}

	private void ReadFormatEntry(XmlReader reader, out int index, out string format)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8) + reader.LocalName);
		}
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8));
		}
		// Convert.ToInt32 throws on text that is not a whole number.
		index = Convert.ToInt32(reader.Value);
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8));
		}
		format = reader.Value;
	}

	private OColor ReadColor(XmlReader reader)
	{
		OColor oColor = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		// The color starts as custom black, so if no known attribute is present, that is what is
		// returned.
		oColor = new OColor(ExcelColors.BlackCustom);
		ReadColorProperties(reader, oColor);
		return oColor;
	}

	private void ReadColorProperties(XmlReader reader, OColor color)
	{
		double tint = 0.0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		// The indexed color is checked first and returns at once, before any tint is read, so it
		// never takes a tint.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			ExcelColors excelColors = (ExcelColors)Convert.ToInt32(reader.Value);
			color.SetColor(excelColors, true, workbook);
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			// The tint stays 0.0 when absent and is applied only by the RGB and theme branches
			// below.
			tint = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			string hexval = reader.Value;
			// The text is parsed as a hexadecimal integer, so "FF0000" becomes 16711680 before
			// conversion to a Color.
			Color rgb = ColorConverter.FromArgb(int.Parse(hexval, NumberStyles.HexNumber));
			color.SetRGB(rgb, workbook, tint);
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			int themeColorType = Convert.ToInt32(reader.Value);
			color.SetTheme(themeColorType, workbook, tint);
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			int num = Convert.ToInt32(reader.Value);
			// Only the value 1 sets automatic. Any other number clears it.
			if (num == 1)
			{
				color.IsAuto = true;
			}
			else
			{
				color.IsAuto = false;
			}
		}
	}

	internal static Color ApplyTint(Color color, double tint)
	{
		ColorToHsl(color, out var hue, out var luminance, out var saturation);
		// A positive tint moves luminance toward 255. With luminance 100 and tint 0.5, the result
		// is 100 × 0.5 + 255 × 0.5 = 177.5.
		if (tint > 0.0)
		{
			luminance = luminance * tint + 255.0 * (1.0 - tint);
		}
		else if (tint < 0.0)
		{
			// A negative tint scales luminance toward 0. With luminance 100 and tint -0.25, the
			// result is 75. A tint of exactly 0 leaves luminance unchanged.
			luminance *= 1.0 + tint;
		}
		return HslToColor(hue, luminance, saturation);
	}
}
