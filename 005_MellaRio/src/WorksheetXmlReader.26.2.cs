/*
 * Reads the theme and autofilter parts of worksheet XML with a forward-only XmlReader, copying
 * attribute values onto workbook and filter objects. ReadTheme finds the root element and hands
 * its matching child to ReadColorScheme, which sends its children to ReadColorEntries or
 * ReadFontScheme. These readers keep their results in the shared fields arfe, arff, arfg,
 * majorFonts and arfi, and ReadTheme then copies the two font maps onto workbook. The filter
 * readers set XlsAutoFilter properties and fill its first or second condition from attributes.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Each attribute is optional and is parsed with XmlConvert, so a value that is not valid XML
	/// boolean, integer or double text throws FormatException.
	/// </summary>
	private void ReadTop10Filter(XmlReader reader, XlsAutoFilter autoFilter)
	{
		XlsAutoFilterCondition condition;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		if (autoFilter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

		// These defaults hold unless the attributes below override them, so an element with no
		// attributes still reads as a top-items filter.
		autoFilter.IsTop10Items = true;
		autoFilter.ShowTopItem = true;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			autoFilter.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			autoFilter.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			autoFilter.Top10Items = XmlConvert.ToInt32(reader.Value);
		}

		// When present, this attribute turns the first condition into a greater-or-equal test on a
		// floating-point value; for example, "12.5" gives a condition of value >= 12.5.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			condition = (XlsAutoFilterCondition)autoFilter.FirstCondition;
			condition.ConditionOperator = FilterConditionType.GreaterOrEqual;
			condition.DataType = FilterDataType.FloatingPoint;
			condition.Double = XmlConvert.ToDouble(reader.Value);
		}
	}

	/// <summary>
	/// Reads the combining flag, then handles each child element whose name matches by filling one
	/// condition, skipping all other children.
	/// </summary>
	private void ReadCustomFilters(XmlReader reader, XlsAutoFilter autoFilter)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		if (autoFilter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			autoFilter.IsAnd = XmlConvert.ToBoolean(reader.Value);
		}
		// Moves the reader from the attribute or the element onto the following node so the loop
		// below walks the children.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				ReadFilterCondition(reader, autoFilter);
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Fills the first condition when HasFirstCondition is true, otherwise the second, so calls in
	/// order fill the slots one after another.
	/// </summary>
	private void ReadFilterCondition(XmlReader reader, XlsAutoFilter autoFilter)
	{
		XlsAutoFilterCondition item;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		if (autoFilter == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		if (autoFilter.HasFirstCondition)
		{
			item = (XlsAutoFilterCondition)autoFilter.FirstCondition;
		}
		else
		{
			item = (XlsAutoFilterCondition)autoFilter.SecondCondition;
		}
		// Equal is the default operator, kept when the operator attribute is missing.
		item.ConditionOperator = FilterConditionType.Equal;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			item.ConditionOperator = ParseFilterCondition(reader.Value);
		}
		// A value attribute makes this a string comparison.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			item.String = reader.Value;
			item.DataType = FilterDataType.String;
		}
	}

	/// <summary>
	/// Returns the color list kept in the field arfe, so when no matching child is found the result
	/// is whatever arfe already held.
	/// </summary>
	internal List<System.Drawing.Color> ReadTheme(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		// Skips leading nodes such as the declaration, whitespace or comments to reach the root
		// element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 1))
		{
			throw new XmlException(RecordTableEnumerator.b("", 1));
		}
		// An empty root returns null before the workbook fonts are assigned.
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				arfe = ReadColorScheme(reader);
			}
			reader.Skip();
		}
		// Copies the font maps that ReadFontScheme placed in the fields onto the workbook.
		workbook.MajorFonts = majorFonts;
		workbook.MinorFonts = arfi;
		return arfe;
	}

	/// <summary>
	/// Returns an empty list if no child matches the color branch, and null for an empty element.
	/// </summary>
	internal List<System.Drawing.Color> ReadColorScheme(XmlReader reader)
	{
		List<System.Drawing.Color> colors = null;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		if (reader.IsEmptyElement)
		{
			return null;
		}
		colors = new List<System.Drawing.Color>();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == RecordTableEnumerator.b("", 15))
			{
				// No Skip follows here because ReadColorEntries ends by reading past its own end
				// element.
				colors = ReadColorEntries(reader, out arff);
				continue;
			}
			if (name == RecordTableEnumerator.b("", 15))
			{
				ReadFontScheme(reader);
			}
		}

		return colors;
	}

	/// <summary>
	/// Sends the two matching children to the major or minor font readers, which fill the
	/// majorFonts and arfi fields, and skips every other element.
	/// </summary>
	private void ReadFontScheme(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				ReadMajorFonts(reader, out majorFonts);
			}
			else
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 11))
				{
					ReadMinorFonts(reader, out arfi);
				}
				else
				{
					reader.Skip();
				}
			}
		}
	}

	/// <summary>
	/// Builds a new map for each call, keyed by fixed strings, so the same child name appearing
	/// twice makes Dictionary.Add throw ArgumentException.
	/// </summary>
	private void ReadMinorFonts(XmlReader reader, out Dictionary<string, XlsFont> fonts)
	{
		XlsFont font = null;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		reader.Read();
		font = null;
		fonts = new Dictionary<string, XlsFont>();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == RecordTableEnumerator.b("", 19))
			{
				font = ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", 19), font);
				continue;
			}
			if (name == RecordTableEnumerator.b("", 19))
			{
				font = ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", 19), font);
				continue;
			}
			if (!(name == RecordTableEnumerator.b("", 19)))
			{
				reader.Skip();
				continue;
			}
			font = ReadFont2(reader);
			fonts.Add(RecordTableEnumerator.b("", 19), font);
		}
		// Steps past the end element so the caller's loop can go on to the next sibling.
		reader.Read();
	}

	/// <summary>
	/// Follows the same steps as ReadMinorFonts but fills the major font map.
	/// </summary>
	private void ReadMajorFonts(XmlReader reader, out Dictionary<string, XlsFont> fonts)
	{
		XlsFont font = null;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		reader.Read();
		font = null;
		fonts = new Dictionary<string, XlsFont>();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == RecordTableEnumerator.b("", 13))
			{
				font = ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", 13), font);
				continue;
			}
			if (name == RecordTableEnumerator.b("", 13))
			{
				font = ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", 13), font);
				continue;
			}
			if (!(name == RecordTableEnumerator.b("", 13)))
			{
				reader.Skip();
				continue;
			}
			font = ReadFont2(reader);
			fonts.Add(RecordTableEnumerator.b("", 13), font);
		}
		reader.Read();
	}

	/// <summary>
	/// Creates a font only when the attribute exists and returns null otherwise; when found, the
	/// reader is left on that attribute.
	/// </summary>
	internal XlsFont ReadFont2(XmlReader reader)
	{
		XlsFont xlsFont;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			xlsFont = (XlsFont)workbook.CreateFont(null, false);
			xlsFont.FontName = reader.Value;
		}
		else
		{
			xlsFont = null;
		}
		return xlsFont;
	}

	/// <summary>
	/// Each child element gives one color, added to the list in document order and to the arff map
	/// under the child's name.
	/// </summary>
	internal List<System.Drawing.Color> ReadColorEntries(XmlReader reader, out Dictionary<string, System.Drawing.Color> colorMap)
	{
		List<System.Drawing.Color> colors = null;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		colorMap = null;
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		colors = new List<System.Drawing.Color>();
		colorMap = new Dictionary<string, System.Drawing.Color>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			SkipToElement(reader);
			// ColorConverter.exn is kept when neither branch finds its attribute.
			System.Drawing.Color color = ColorConverter.exn;
			if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
				{
					// The attribute is read as hexadecimal; for example, "FF0000" parses to
					// 16711680 before ColorConverter.eyb converts it.
					color = ColorConverter.eyb(int.Parse(reader.Value, NumberStyles.HexNumber));
				}
				SkipToElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
				{
					color = ColorConverter.eyb(reader.Value);
				}
				SkipToElement(reader);
			}
			colors.Add(color);
			arff.Add(name, color);
			reader.Skip();
		}

		// Swaps entries 0 and 1, then entries 2 and 3; for example, [a,b,c,d,e] becomes
		// [b,a,d,c,e]. At least four colors are needed, or Reverse throws ArgumentException.
		colors.Reverse(0, 2);
		colors.Reverse(2, 2);
		// Stores in arfg the first index equal to SystemColors.WindowText and leaves arfg
		// unchanged if none matches. System.Drawing color equality also compares known-color
		// identity, so a color built only from the same ARGB value does not match.
		for (int index = 0; index < colors.Count; index++)
		{
			if (System.Drawing.SystemColors.WindowText == colors[index])
			{
				arfg = index;
				break;
			}
		}
		// Adds two more keys for the swapped entries at indexes 1 and 3, which came from positions
		// 0 and 2 in the document.
		arff.Add(RecordTableEnumerator.b("", 15), colors[1]);
		arff.Add(RecordTableEnumerator.b("", 15), colors[3]);
		// Moves past the end element so ReadColorScheme can continue without calling Skip.
		reader.Read();
		return colors;
	}
}
