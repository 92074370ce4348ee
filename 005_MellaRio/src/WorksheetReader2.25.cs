/*
 * Reads spreadsheet XML for two areas: autofilter settings (top-N options and custom criteria) and
 * the workbook theme (color scheme and font scheme). Each method reads from a shared forward-only
 * XmlReader and leaves it at a point where the caller's loop can continue, often by calling Read
 * or Skip. The theme path runs ReadTheme, then ReadColorScheme, which hands off to ReadColorList
 * for colors and to ReadFontScheme for major and minor fonts. Results are kept in fields asnc,
 * asnd, asne, asnf and ThemeColors, and ReadTheme copies the font maps onto asmy only after the
 * whole theme element has been read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Styles;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Core.Spreadsheet.DataValidation;

internal partial class WorksheetReader2
{
	private void ReadAutoFilterTop10(XmlReader reader, XlsAutoFilter autoFilter)
	{
		XlsAutoFilterCondition condition;
		int key;

		key = 9;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// Both flags are set before any attribute is read, so an element with no attributes still
		// counts as a top-N filter that shows top items.
		autoFilter.IsTop10Items = true;
		autoFilter.ShowTopItem = true;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			autoFilter.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			autoFilter.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			autoFilter.Top10Items = XmlConvert.ToInt32(reader.Value);
		}
		// This attribute turns the top-N setting into a numeric condition. It stores it on
		// FirstCondition as "greater or equal" with a double value, and replaces whatever that
		// condition held before.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			condition = (XlsAutoFilterCondition)autoFilter.FirstCondition;
			condition.ConditionOperator = FilterConditionType.GreaterOrEqual;
			condition.DataType = FilterDataType.FloatingPoint;
			condition.Double = XmlConvert.ToDouble(reader.Value);
		}
	}

	private void ReadAutoFilterCriteria(XmlReader reader, XlsAutoFilter autoFilter)
	{
		int key;

		key = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			autoFilter.IsAnd = XmlConvert.ToBoolean(reader.Value);
		}
		// Read steps into the children. Skip after each one moves past that child even when
		// ReadFilterCondition left the reader on one of its attributes, so the loop ends at the
		// parent's end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.ReadFilterCondition(reader, autoFilter);
			}
			reader.Skip();
		}
	}

	private void ReadFilterCondition(XmlReader reader, XlsAutoFilter autoFilter)
	{
		XlsAutoFilterCondition condition;
		int key;

		key = 16;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// The condition slot depends only on HasFirstCondition: when it is true, FirstCondition is
		// overwritten; otherwise the values go to SecondCondition.
		if (autoFilter.HasFirstCondition)
		{
			condition = (XlsAutoFilterCondition)autoFilter.FirstCondition;
		}
		else
		{
			condition = (XlsAutoFilterCondition)autoFilter.SecondCondition;
		}
		// Equal is the default operator when the operator attribute is absent. The value attribute
		// alone sets the data type to String.
		condition.ConditionOperator = FilterConditionType.Equal;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			condition.ConditionOperator = this.ParseFilterCondition(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			condition.String = reader.Value;
			condition.DataType = FilterDataType.String;
		}
	}

	internal List<Color> ReadTheme(XmlReader reader)
	{
		int key;

		key = 5;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// Skips the XML declaration, whitespace and other non-element nodes so the name check
		// below sees the root element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.ThemeColors = this.ReadColorScheme(reader);
			}
			reader.Skip();
		}
		// These assignments run after the loop, because ReadFontScheme fills asne and asnf while
		// ReadColorScheme is running. If no font scheme was read, these fields keep their earlier
		// values.
		this.asmy.MajorFonts = this.asne;
		this.asmy.MinorFonts = this.asnf;
		return this.ThemeColors;
	}

	internal List<Color> ReadColorScheme(XmlReader reader)
	{
		List<Color> list;
		string localName;
		int key;

		key = 5;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			return null;
		}
		list = new List<Color>();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			localName = reader.LocalName;
			// Passing the field asnc as the out argument makes ReadColorList's colorMap the same
			// storage, so the dictionary it creates becomes asnc.
			if (localName == RecordTableEnumerator.b("", key))
			{
				list = this.ReadColorList(reader, out this.asnc);
			}
			else if (localName == RecordTableEnumerator.b("", key))
			{
				this.ReadFontScheme(reader);
			}
		}
		return list;
	}

	private void ReadFontScheme(XmlReader reader)
	{
		string localName;
		int key;

		key = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", key))
			{
				this.ReadMajorFontScheme(reader, out this.asne);
			}
			else if (localName == RecordTableEnumerator.b("", key))
			{
				this.ReadMinorFontScheme(reader, out this.asnf);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadMinorFontScheme(XmlReader reader, out Dictionary<string, XlsFont> fonts)
	{
		// The key value is passed through to ReadFontFaces and only chooses how its element and
		// dictionary-key strings are looked up. The minor and major schemes differ only in this
		// value.
		this.ReadFontFaces(reader, 3, out fonts);
	}

	private void ReadMajorFontScheme(XmlReader reader, out Dictionary<string, XlsFont> fonts)
	{
		this.ReadFontFaces(reader, 11, out fonts);
	}

	private void ReadFontFaces(XmlReader reader, int key, out Dictionary<string, XlsFont> fonts)
	{
		string localName;
		XlsFont value;

		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		fonts = new Dictionary<string, XlsFont>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			localName = reader.LocalName;
			// Each branch adds under a fixed key, so if a matching element appears twice,
			// Dictionary.Add throws an ArgumentException.
			if (localName == RecordTableEnumerator.b("", key))
			{
				value = this.ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", key), value);
			}
			else if (localName == RecordTableEnumerator.b("", key))
			{
				value = this.ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", key), value);
			}
			else if (localName == RecordTableEnumerator.b("", key))
			{
				value = this.ReadFont2(reader);
				fonts.Add(RecordTableEnumerator.b("", key), value);
			}
			else
			{
				reader.Skip();
			}
		}
		// Moves past the end tag of the scheme element so the caller's loop sees the next sibling.
		reader.Read();
	}

	internal XlsFont ReadFont2(XmlReader reader)
	{
		XlsFont xlsFont;

		xlsFont = null;
		// Returns null when the attribute is missing, and that null is still stored by
		// ReadFontFaces. A font is only created through asmy when a name exists.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			xlsFont = (XlsFont)this.asmy.CreateFont((IFont)null, false);
			xlsFont.FontName = reader.Value;
		}
		return xlsFont;
	}

	internal List<Color> ReadColorList(XmlReader reader, out Dictionary<string, Color> colorMap)
	{
		List<Color> list;
		string name;
		Color color;
		int index;
		int key;

		key = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		colorMap = null;
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		list = new List<Color>();
		colorMap = new Dictionary<string, Color>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// The outer element's local name becomes the key in asnc. The color itself comes from
			// the child element reached by AdvanceToContent.
			name = reader.LocalName;
			this.AdvanceToContent(reader);
			// This default is kept when the child is of neither form or lacks its value attribute,
			// so every scheme entry adds exactly one list item.
			color = ColorConstants.fai;
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
				{
					// The value is read as hexadecimal RGB; for example "FF0000" parses to
					// 16711680 before it is converted.
					color = ColorConstants.fav(int.Parse(reader.Value, NumberStyles.HexNumber));
				}
				this.AdvanceToContent(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
				{
					color = ColorConstants.fav(reader.Value);
				}
				this.AdvanceToContent(reader);
			}
			list.Add(color);
			// A repeated element name throws here, because Dictionary.Add rejects duplicate keys.
			this.asnc.Add(name, color);
			reader.Skip();
		}
		// These calls swap entries 0 and 1, then 2 and 3; for example, [a,b,c,d,e] becomes
		// [b,a,d,c,e]. Fewer than four colors makes Reverse throw an ArgumentException.
		list.Reverse(0, 2);
		list.Reverse(2, 2);
		for (index = 0; index < list.Count; index++)
		{
			// System.Drawing Color equality also compares known-color identity, so only an entry
			// that is the WindowText system color itself matches. If none matches, asnd keeps its
			// previous value.
			if (SystemColors.WindowText == list[index])
			{
				this.asnd = index;
				break;
			}
		}
		// After the swaps, list[1] and list[3] hold the colors that were read first and third.
		// Each is stored again under an extra key.
		this.asnc.Add(RecordTableEnumerator.b("", key), list[1]);
		this.asnc.Add(RecordTableEnumerator.b("", key), list[3]);
		reader.Read();
		return list;
	}
}
