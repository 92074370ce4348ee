/*
 * Turns XmlReader streams into palette colours, font tables and conditional-format rules for the
 * parser. ReadIndexedColors walks child elements and hands one kind to the Color overload of
 * ReadColorPalette, which fills the adul map and the adum index, and another kind to
 * ReadFontTables. ReadFontTables in turn fills MinorFonts through ReadDxfFonts and adun through a
 * ReadColorPalette overload. ReadStyleEntries and ReadConditionalFormats build
 * ConditionalFormatRule and XlsConditionalFormats objects. Every reader starts on its own element,
 * reads into its children and skips what it does not handle, so each call leaves the stream
 * positioned for its caller's loop.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Spire.License;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Backart;
using MellaRio.Core.CalendarParse;
using MellaRio.Core.Constants;
using MellaRio.Core.Formuas;
using MellaRio.Core.Security;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Style;
using MellaRio.Core.Spreadsheet.Table;
using MellaRio.Core.Spreadsheet.VmlDrawing;
using MellaRio.Core.Spreadsheet.Worksheet;
using System;
using System.Drawing;

internal partial class WorksheetXmlParser
{
	internal List<Color> ReadIndexedColors(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("s\u001e", 15));
		}
		// An empty element yields null rather than an empty list, so callers must be ready for
		// null.
		if (!reader.IsEmptyElement)
		{
			List<Color> result = new List<Color>();
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName;
				if ((localName = reader.LocalName) != null)
				{
					if (!(localName == spr3487.b("j\u0011e\a\\%", 45)))
					{
						if (localName == spr3487.b("r\u0017m\u000fCl", 43))
						{
							ReadFontTables(reader);
						}
					}
					else
					{
						// Passing the field adul as the out argument makes the palette reader's
						// colors parameter and adul the same storage, so its adul.Add calls land
						// in the dictionary it has just created.
						result = this.ReadColorPalette(reader, out adul);
					}
				}
			}
			return result;
		}
		return null;
	}

	private void ReadFontTables(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("s\u0013n\u0005\\\"", 22));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string localName;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if ((localName = reader.LocalName) != null)
			{
				if (!(localName == spr3487.b("i\u0018\u007f\u0011Y&", 46)))
				{
					if (!(localName == spr3487.b("j\u0011e\a\\%", 45)))
					{
						reader.Skip();
					}
					else
					{
						// MinorFonts is replaced by a new dictionary on each call, so an earlier
						// table is lost.
						ReadDxfFonts(reader, out MinorFonts);
					}
				}
				else
				{
					ReadColorPalette(reader, out adun);
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Each of the three recognised child names is stored under its own fixed key. A repeated child
	/// makes Dictionary.Add throw ArgumentException.
	/// </summary>
	private void ReadDxfFonts(XmlReader reader, out Dictionary<string, XlsFont> fonts)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("s\u0006x\u0006R'", 7));
		}
		reader.Read();
		XlsFont value = null;
		fonts = new Dictionary<string, XlsFont>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) != null)
			{
				if (!(localName == spr3487.b("s\u0015w\nQ\"", 10)))
				{
					if (!(localName == spr3487.b("m\u0005y\u0019[-", 35)))
					{
						if (!(localName == spr3487.b("i\u0007~\u000e\\.", 34)))
						{
							reader.Skip();
							continue;
						}
						// ReadFont2 can return null, so a child without the attribute still adds a
						// null entry under its key.
						value = ReadFont2(reader);
						fonts.Add(spr3487.b("s\u0006x\u0006R'", 7), value);
					}
					else
					{
						value = ReadFont2(reader);
						fonts.Add(spr3487.b("s\u0015w\nQ\"", 10), value);
					}
				}
				else
				{
					value = ReadFont2(reader);
					fonts.Add(spr3487.b("s\u000eq\u0000@'", 11), value);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag so the caller's loop resumes on the next sibling.
		reader.Read();
	}

	/// <summary>
	/// Same pattern as ReadDxfFonts, with three other element names and keys.
	/// </summary>
	private void ReadColorPalette(XmlReader reader, out Dictionary<string, XlsFont> fonts)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("r\u0010y\u0005", 34));
		}
		reader.Read();
		XlsFont value = null;
		fonts = new Dictionary<string, XlsFont>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) != null)
			{
				if (!(localName == spr3487.b("r\u0012n\u001aC ", 37)))
				{
					if (!(localName == spr3487.b("w\u0015+\u0006L(", 67)))
					{
						if (!(localName == spr3487.b("~\u0017p\u0007X!", 64)))
						{
							reader.Skip();
							continue;
						}
						value = ReadFont2(reader);
						fonts.Add(spr3487.b("r\u0010y\u0005", 34), value);
					}
					else
					{
						value = ReadFont2(reader);
						fonts.Add(spr3487.b("r\u0012n\u001aC ", 37), value);
					}
				}
				else
				{
					value = ReadFont2(reader);
					fonts.Add(spr3487.b("r\u001eh\u0010^/", 32), value);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Only the one attribute is read. A font is created through the workbook only when the
	/// attribute is present, and no other font property is set.
	/// </summary>
	internal XlsFont ReadFont2(XmlReader reader)
	{
		XlsFont result;
		if (reader.MoveToAttribute(spr3487.b("{\u0019q\u0001", 115)))
		{
			result = (XlsFont)workbook.CreateFont((IFont)null, false);
			result.FontName = reader.Value;
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal List<Color> ReadColorPalette(XmlReader reader, out Dictionary<string, Color> colors)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("p\u0017e\u0019^", 40));
		}
		colors = null;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			List<Color> list = new List<Color>();
			colors = new Dictionary<string, Color>();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				// The child's own name becomes its key, and the reader then steps into its first
				// child, where the colour value is held.
				string localName = reader.LocalName;
				reader.Read();
				// The default colour is kept when the inner element matches neither known form.
				Color color = ColorConverter2.DefaultColor;
				if (reader.LocalName == spr3487.b("p\u0017e\u0019^", 40))
				{
					if (reader.MoveToAttribute(spr3487.b("k\u0003y\b", 38)))
					{
						string value = reader.Value;
						color = ColorConverter2.ToColor(value);
					}
					reader.Skip();
				}
				else if (reader.LocalName == spr3487.b("", 3))
				{
					if (reader.MoveToAttribute(spr3487.b("l\tz\u0019", 39)))
					{
						string value2 = reader.Value;
						// The attribute is parsed as hexadecimal, so "FF0000" becomes 16711680
						// before conversion. Text that is not hex makes int.Parse throw
						// FormatException.
						color = ColorConverter2.ToColor(int.Parse(value2, NumberStyles.HexNumber));
					}
					reader.Skip();
				}
				list.Add(color);
				// A duplicate child name makes Dictionary.Add throw ArgumentException.
				adul.Add(localName, color);
				reader.Skip();
			}
			// These two calls swap entries 0 and 1, then entries 2 and 3. The palette must have at
			// least four entries, or Reverse throws ArgumentException.
			list.Reverse(0, 2);
			list.Reverse(2, 2);
			// adum becomes the index of the first entry equal to SystemColors.WindowText. If no
			// entry matches, adum keeps its earlier value.
			for (int i = 0; i < list.Count; i++)
			{
				if (SystemColors.WindowText != list[i])
				{
					continue;
				}
				adum = i;
				break;
			}
			// After the swaps, list[1] and list[3] hold the colours that were read first and
			// third.
			adul.Add(spr3487.b("g\u0000t\u000b^", 29), list[1]);
			adul.Add(spr3487.b("a\u0000q\u0004U)", 72), list[3]);
			reader.Read();
			return list;
		}
		return null;
	}

	public List<ConditionalFormatRule> ReadStyleEntries(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("h#f\t^3", 25));
		}
		// The reader must already be on the expected element, or XmlException is thrown.
		if (reader.LocalName != spr3487.b("h#f\t^3", 25))
		{
			throw new XmlException(spr3487.b("", 0));
		}
		List<ConditionalFormatRule> list = new List<ConditionalFormatRule>();
		reader.Read();
		// NodeType None means the stream is exhausted, so an empty list is returned.
		if (reader.NodeType == XmlNodeType.None)
		{
			return list;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Empty entries are skipped, so they add no rule.
			if (reader.LocalName == spr3487.b("h#f\t^3", 25) && !reader.IsEmptyElement)
			{
				list.Add(ReadStyleEntry(reader));
			}
			else
			{
				reader.Skip();
			}
		}
		return list;
	}

	private ConditionalFormatRule ReadStyleEntry(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("h \u0001\u0000/!", 45));
		}
		ConditionalFormatRule rule = new ConditionalFormatRule();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string localName;
			if ((localName = reader.LocalName) != null)
			{
				if (!(localName == spr3487.b("\u001e\r|\u001B^0", 148)))
				{
					if (!(localName == spr3487.b("\u0019\u0013n\u001aE#", 154)))
					{
						if (!(localName == spr3487.b("\u0018\u0013u\u001A^9", 153)))
						{
							reader.Skip();
						}
						else
						{
							// Each recognised child is parsed and merged into the same rule, so
							// the rule collects fill, font and border settings in document order.
							rule.Apply(ReadBorders(reader));
						}
					}
					else if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						rule.Apply(ReadFont(reader));
					}
				}
				else
				{
					rule.Apply(ReadFill(reader, false));
					// After ReadFill, this Skip moves the reader past the child.
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return rule;
	}

	public void ReadConditionalFormats(XmlReader reader, XlsWorksheetConditionalFormats formats, List<ConditionalFormatRule> rules)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(spr3487.b("h*a\u0000MO", 60));
		}
		// A reader that has reached the end returns silently, before formats is checked for null.
		if (reader.NodeType == XmlNodeType.None)
		{
			return;
		}
		if (formats == null)
		{
			throw new ArgumentNullException(spr3487.b("h*a\u0000MO", 60));
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == spr3487.b("Y\"v\u0006\u0013/i\u0000", 78))
			{
				XlsConditionalFormats conditionalFormats = new XlsConditionalFormats((ParentContainer)workbook.AppImplementation, (object)formats);
				// The three-argument overload is expected to consume the element. Its result and
				// the new collection's Count together decide whether the collection is kept.
				bool flag = this.ReadConditionalFormats(reader, conditionalFormats, rules);
				if (flag && conditionalFormats.Count != 0)
				{
					// Collections with no entries are dropped, so formats receives only non-empty
					// groups.
					formats.Add(conditionalFormats);
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}
}
