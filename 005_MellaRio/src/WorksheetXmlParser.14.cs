/*
 * Loads workbook content from spreadsheet XML into the `workbook` field: sheet entries resolved
 * through a relations collection, key/value attribute pairs, merged cell ranges and font
 * definitions. Each method expects the XmlReader to be positioned on the element it handles. The
 * loops step into children with Read and move past each child with Skip until they reach the
 * parent's end element. ReadWorksheet builds a worksheet or chart and then removes its relation
 * from the collection. Font reading funnels through ReadFontProperties, which maps child element
 * names to cases through a dictionary built once and then shared.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Any attribute missing from the element leaves its local variable null. Both null checks run
    /// before the reader is touched.
    /// </summary>
    private void ReadWorksheet(XmlReader reader, RelationsCollection relations, ChartDataCache dataCache, string parentPath)
	{
		int n = 11;
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", n));
        }
		if (relations == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", n));
		}
		string sheetName = null, state = null, relationId = null, sheetId = null;
		if (reader.MoveToAttribute(FilePassRecord.b("", n)))
		{
			sheetName = reader.Value;
		}
		if (reader.MoveToAttribute(FilePassRecord.b("", n)))
		{
			state = reader.Value;
		}
		if (reader.MoveToAttribute(FilePassRecord.b("", n), FilePassRecord.b("", n)))
		{
			relationId = reader.Value;
		}
		if (reader.MoveToAttribute(FilePassRecord.b("", n)))
		{
			sheetId = reader.Value;
		}
		// A sheet whose state matches this value and that has no relation id is dropped without
		// creating anything.
		if (FilePassRecord.b("", n).Equals(state) && string.IsNullOrEmpty(relationId))
		{
			return;
		}
		// A null result from the lookup is treated as malformed input rather than skipped.
		RelationEntry relation = relations[relationId];
		if (relation == null)
		{
			throw new XmlException(FilePassRecord.b("", n));
		}
		// Relations of this type are ignored without error, so no sheet is created for them.
		if (relation.ahee() == FilePassRecord.b("", n))
		{
			return;
		}
		XlsWorksheetBase sheet;
		string relationType = relation.ahee();
		if (relationType == null)
		{
			throw new XmlException(FilePassRecord.b("", n) + relation.ahee());
		}
		// The relation type decides whether the sheet goes into the worksheet collection or the
		// chart collection. Any other type throws.
		if (relationType == FilePassRecord.b("", n))
		{
			sheet = (XlsWorksheetBase)workbook.InnerWorksheets.Add(sheetName);
		}
		else if (relationType == FilePassRecord.b("", n))
		{
			sheet = (XlsWorksheetBase)workbook.InnerCharts.Add(sheetName);
		}
		else
		{
			throw new XmlException(FilePassRecord.b("", n) + relation.ahee());
		}
		// The sheet keeps the data cache, the relation and parentPath together in its DataHolder.
		sheet.DataHolder = new ChartDataHolder(dataCache, relation, parentPath);
		sheet.bku.aqsm(relationId);
		sheet.bku.aqso(sheetId);
		// The sheet is flagged as saved as soon as it is loaded.
		sheet.IsSaved = true;
		this.ApplyVisibility(sheet, state);
		// The relation is removed only after the sheet is fully set up, so later lookups of the
		// same id no longer find it.
		relations.Remove(relationId);
	}

    /// <summary>
    /// A null state leaves the sheet's visibility as it is. The recognised values are tested in
    /// order and set Hidden, StrongHidden or Visible. Any other value throws ArgumentException.
    /// </summary>
    private void ApplyVisibility(XlsWorksheetBase sheet, string state)
    {
		int c = 16;
		if (state == null)
		{
			return;
		}
		string text = state;
		if (text == FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", c))
		{
			sheet.Visibility = WorksheetVisibility.Hidden;
			return;
		}
		if (text == FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", c))
		{
			sheet.Visibility = WorksheetVisibility.StrongHidden;
			return;
		}
		if (text == FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", c))
		{
			sheet.Visibility = WorksheetVisibility.Visible;
			return;
		}
		throw new ArgumentException(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", c));
	}

    /// <summary>
    /// Nothing is added unless both named attributes are present. If either one is missing, a
    /// ReaderException is thrown.
    /// </summary>
    private void ReadAttributes(XmlReader reader, IDictionary<string, string> attributes, string keyName, string valueName)
    {
		int d = 10;
		string key = null;
		string value = null;
		if (reader.MoveToAttribute(keyName))
		{
			key = reader.Value;
		}
		if (reader.MoveToAttribute(valueName))
		{
			value = reader.Value;
		}
		if (key == null || value == null)
		{
			throw new ReaderException(FilePassRecord.b("", d));
		}
		attributes.Add(key, value);
	}

    /// <summary>
    /// When the element has a different local name, the method returns without consuming it, so the
    /// caller stays responsible for advancing the reader.
    /// </summary>
    private void ReadMergedCells(XmlReader reader, XlsWorksheet sheet)
    {
		string text;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", 12));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (!(reader.LocalName == FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", 12)))
		{
			return;
		}
		if (!reader.MoveToAttribute(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈᙥ⅗", 12)))
		{
			throw new InvalidDataException();
		}
		text = reader.Value;
		// The attribute value is used directly as a range address on AllocatedRange, and that
		// whole range is merged.
		sheet.AllocatedRange[text].Merge();
		reader.Skip();
	}

    /// <summary>
    /// Returns an empty list when the reader is not on the expected element. Otherwise each child
    /// element becomes one registered font, and the list keeps their indexes in document order.
    /// </summary>
    private List<int> ReadIndexList(XmlReader reader)
    {
		int c = 12;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", c));
		}
		List<int> list = new List<int>();
		if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃ୈ㥥࿺㵾᎝", c))
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					this.ReadFontIndex(reader, list);
				}
				// Skip runs after every child, element or not, so that text and whitespace nodes
				// also advance the loop.
				reader.Skip();
			}
		}
		return list;
	}

    /// <summary>
    /// The index returned comes from the font that InnerFonts.Add gives back, not from the font
    /// created here.
    /// </summary>
    private int ReadFontIndex(XmlReader reader, List<int> fontIndexes)
    {
		int c = 11;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("玦羰襲釯洱", c));
		}
		XlsFont xlsFont = (XlsFont)workbook.CreateFont(null, false);
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			// When the adum field has a value, the theme colour is applied before the child
			// elements are read.
			if (adum.HasValue)
			{
				xlsFont.OColor.SetTheme(adum.Value, workbook);
			}
			this.ReadFontProperties(reader, xlsFont);
		}
		xlsFont = (XlsFont)workbook.InnerFonts.Add(xlsFont);
		// fontIndexes may be null. In that case the index is only returned.
		if (fontIndexes != null)
		{
			fontIndexes.Add(xlsFont.Index);
		}
		return xlsFont.Index;
	}

    /// <summary>
    /// Unlike ReadFontIndex, this method does not add the font to the workbook's font collection.
    /// The caller receives a standalone object.
    /// </summary>
    private XlsFont ReadFont(XmlReader reader)
	{
		int c = 13;
		if (reader == null)
		{
            throw new ArgumentNullException(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c));
        }
		XlsFont xlsFont = new XlsFont(workbook.AppImplementation, workbook);
		reader.Read();
		this.ReadFontProperties(reader, xlsFont);
		return xlsFont;
	}

    /// <summary>
    /// Consumes sibling nodes until it reaches an end element, which leaves the reader on the
    /// parent's closing tag. Elements with unknown names are skipped.
    /// </summary>
    private void ReadFontProperties(XmlReader reader, XlsFont font)
	{
		int c = 0;
		int index;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string name;
			if (reader.NodeType == XmlNodeType.Element && (name = reader.LocalName) != null)
			{
				// The name-to-case table is built on the first call and stored in
				// LookupTables.bait, where every later call reuses it.
				if (LookupTables.bait == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱", c), 0);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕", c), 1);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), 2);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇", c), 3);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐", c), 4);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), 5);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐", c), 6);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), 7);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐ᑔ", c), 8);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔ቖ", c), 9);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔㍘", c), 10);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), 11);
					dictionary.Add(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), 12);
					LookupTables.bait = dictionary;
				}
				if (LookupTables.bait.TryGetValue(name, out index))
				{
					switch (index)
					{
					case 0:
						font.IsBold = this.ReadBoolAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), true);
						break;
					case 1:
						font.IsItalic = this.ReadBoolAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), true);
						break;
					// Cases 2 and 3 both set FontName from the same attribute.
					case 2:
					case 3:
						font.FontName = this.ReadStringAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c));
						break;
					case 4:
						{
							string text = this.ReadStringAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c));
							// Parsing with the invariant culture reads "10.5" the same way under
							// any thread culture. Text that is not a number throws
							// FormatException.
							font.Size = double.Parse(text, CultureInfo.InvariantCulture);
							break;
						}
					case 5:
						font.IsStrikethrough = this.ReadBoolAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c), true);
						// StrikethroughType is read only when the strikethrough flag came out
						// true.
						if (font.IsStrikethrough)
						{
							font.StrikethroughType = this.ReadStringAttribute(reader, FilePassRecord.b("玦羰襲釯洱", c));
						}
						break;
					case 6:
						{
							string underline = this.ReadStringAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c));
							// A missing attribute defaults to Single. Parsing ignores case, and an
							// unrecognised name throws ArgumentException.
							font.Underline = underline != null
								? (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), underline, true)
								: FontUnderlineType.Single;
							break;
						}
					case 7:
						{
							string alignment = this.ReadStringAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c));
							font.VerticalAlignment = (FontVertialAlignmentType)Enum.Parse(typeof(FontVertialAlignmentType), alignment, true);
							break;
						}
					case 8:
						font.MacOSShadow = this.ReadBoolAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇", c), true);
						break;
					case 9:
						font.OColor.xe(this.ReadColor(reader), true);
						break;
					case 10:
						font.CharSet = ReadFontCharSet(reader);
						break;
					case 11:
						font.Family = ReadFontFamily(reader);
						break;
					case 12:
						font.Scheme = this.ReadStringAttribute(reader, FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔", c));
						break;
					}
				}
			}
			reader.Skip();
		}
	}

    /// <summary>
    /// Returns 0 when the attribute is absent. byte.Parse uses the current culture, and a value
    /// such as 300 throws OverflowException.
    /// </summary>
    private byte ReadFontFamily(XmlReader reader)
	{
		int c = 6;
		byte result = 0;
		if (reader.MoveToAttribute(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔剖", c)))
		{
			result = byte.Parse(reader.Value);
		}
		return result;
	}

    private byte ReadFontCharSet(XmlReader reader)
	{
		int c = 9;
		// Returns 1 when the attribute is absent.
		byte result = 1;
		if (reader.MoveToAttribute(FilePassRecord.b("玦羰襲釯洱納萊蜮ఱ䅃୕㥇࿐㵔㍘乚", c)))
		{
			result = byte.Parse(reader.Value);
		}
		return result;
	}

    /// <summary>
    /// The reader must be on an element with this exact local name, otherwise an XmlException
    /// carrying the actual name is thrown. An empty element returns without advancing the reader.
    /// </summary>
    private void ReadFontsSection(XmlReader reader)
	{
		int num = 2;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("玦羰襲釯洱", num));
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.b("玦羰襲釯洱", num))
		{
			throw new XmlException(FilePassRecord.b("玦羰襲釯洱", num) + reader.LocalName);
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
				// Each child element is handed to ReadNumberFormat, and the Skip that follows
				// moves the reader on to the next sibling.
				ReadNumberFormat(reader);
			}
			reader.Skip();
		}
	}
}
