/*
 * Reads spreadsheet strings and formatting from an XmlReader placed on the element to read, and
 * registers what it finds in the workbook held in aqqd. Strings go to InnerSST, cell formats to
 * InnerExtFormats and named styles to InnerStyles. Each method checks its arguments and the
 * current element name, then reads that element and moves the reader on, so callers loop on
 * NodeType and Skip. ReadCellXfs takes the indexes from ReadCellStyleXfs as parent indexes. When
 * it has none, it uses the one default entry that CreateDefaultXfs builds.
 */
using System.Xml;
using System.Collections.Generic;
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Adds the element's text to the shared string table and returns the index that AddIncrease
	/// gives. The text argument gets the decoded value before the Replace, so it can differ from
	/// the string that is stored.
	/// </summary>
	private int ReadSharedStringText(XmlReader reader, bool increase, out string text)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 12))
		{
			throw new XmlException(RecordTableEnumerator.b("", 12));
		}
		SSTDictionary sSTDictionary = this.aqqd.InnerSST;
		reader.Read();
		// For an element with no content, the first Read lands on its end tag, so an empty string
		// is added with increase forced to true, whatever the argument says.
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			text = string.Empty;
			reader.Skip();
			return this.aqqd.InnerSST.AddIncrease((object)string.Empty, true);
		}
		text = XmlConvert.DecodeName(reader.Value);
		string value = text;
		string str1 = value.Replace(RecordTableEnumerator.b("", 12), string.Empty);
		int num1 = sSTDictionary.AddIncrease((object)str1, increase);
		// The first Skip moves past the text node and the second past the closing tag, which
		// leaves the reader after the element.
		reader.Skip();
		reader.Skip();
		return num1;
	}

	/// <summary>
	/// Collects runs until the reader reaches a node named endName or any end tag. Matching child
	/// elements go to ReadRichTextRun and all other nodes are skipped. The reader stops on that end
	/// tag without consuming it, so the caller must move past it.
	/// </summary>
	private RichTextRecord ReadRichText(XmlReader reader, string endName)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (endName == null || endName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
		}
		RichTextRecord richText = new RichTextRecord();
		while (reader.LocalName != endName)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				this.ReadRichTextRun(reader, richText);
			}
			else
			{
				reader.Skip();
			}
		}
		return richText;
	}

	/// <summary>
	/// Appends one run's text to the existing text by calling hzo with hzn plus the new text. At
	/// the run's closing tag it calls hzk with the run's first and last character positions and the
	/// font index. For example, if 4 characters already exist and the run adds "abc", startIndex is
	/// 4 and the end passed is 6.
	/// </summary>
	private void ReadRichTextRun(XmlReader reader, RichTextRecord richText)
	{
		if (reader != null)
		{
			if (richText != null)
			{
				int fontIndex = -1;
				int startIndex = -1;
				string text;
				reader.Read();
				while (true)
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 11))
					{
						reader.Skip();
						// Both indexes start at -1. A run with no font, no text, or text emptied
						// by the Replace therefore applies no range.
						if (fontIndex >= 0 && startIndex >= 0)
						{
							richText.hzk(startIndex, richText.hzn().Length - 1, fontIndex);
						}
						return;
					}
					if (reader.LocalName == RecordTableEnumerator.b("", 11))
					{
						fontIndex = this.ReadFontIndex(reader, (List<int>)null);
						reader.Skip();
					}
					else if (reader.LocalName == RecordTableEnumerator.b("", 11))
					{
						if (reader.IsEmptyElement)
						{
							reader.Skip();
						}
						else
						{
							// The start is taken before the text is appended, so it marks the
							// first character this run adds.
							startIndex = richText.hzn().Length;
							reader.Read();
							text = reader.Value;
							text = text.Replace(RecordTableEnumerator.b("", 11), string.Empty);
							if (string.IsNullOrEmpty(text))
							{
								fontIndex = -1;
							}
							richText.hzo(richText.hzn() + text);
							reader.Skip();
							if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 11))
							{
								reader.Skip();
							}
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			else
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
			}
		}
		else
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
	}

	/// <summary>
	/// Does the same lookup as ReadSharedStringText but does not return the text. When the string
	/// is empty, only one Skip runs: for an element with no text, the first Read already sits on
	/// the end tag, so a single Skip leaves the element.
	/// </summary>
	private int ReadSharedString(XmlReader reader, bool increase)
	{
		string str = null;
		int num = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 4))
		{
			throw new XmlException(RecordTableEnumerator.b("", 4));
		}
		SSTDictionary sSTDictionary = this.aqqd.InnerSST;
		reader.Read();
		str = XmlConvert.DecodeName(reader.Value);
		string value = str;
		str = value.Replace(RecordTableEnumerator.b("", 4), string.Empty);
		num = sSTDictionary.AddIncrease((object)str, increase);
		reader.Skip();
		if (!string.IsNullOrEmpty(str))
		{
			reader.Skip();
		}
		return num;
	}

	/// <summary>
	/// Returns null for an empty element. Otherwise it returns one index per child element, in
	/// document order. ReadXf reads each child with no parent indexes, and kmf processes the
	/// result. The index comes from kga on the object kmf returns, which may not be the one passed
	/// in.
	/// </summary>
	private List<int> ReadCellStyleXfs(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, string defaultNumberFormat)
	{
		List<int> nums;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 17) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 17))
		{
			throw new XmlException(RecordTableEnumerator.b("", 17) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		nums = new List<int>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				BorderWriter xF = this.ReadXf(reader, fontIndexes, fills, borders, (List<int>)null, (bool?)null, defaultNumberFormat);
				xF = this.aqqd.InnerExtFormats.kmf(xF);
				nums.Add(xF.kga());
			}
			// Skip runs for every node. It moves past each child after ReadXf and past whitespace
			// or other non-element nodes. The loop stops at the parent's end tag and leaves it for
			// the caller.
			reader.Skip();
		}
		return nums;
	}

	/// <summary>
	/// Works like ReadCellStyleXfs, except that ReadXf receives parentIndexes and false, and
	/// results go through kmg instead of kmf.
	/// </summary>
	private List<int> ReadCellXfs(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> styleIndexes, string defaultNumberFormat)
	{
		List<int> parentIndexes;
		List<int> nums;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (styleIndexes != null)
		{
			parentIndexes = styleIndexes;
		}
		else
		{
			parentIndexes = this.CreateDefaultXfs();
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 17) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 17))
		{
			throw new XmlException(RecordTableEnumerator.b("", 17) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		nums = new List<int>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				BorderWriter xF = this.ReadXf(reader, fontIndexes, fills, borders, parentIndexes, (bool?)false, defaultNumberFormat);
				xF = this.aqqd.InnerExtFormats.kmg(xF);
				nums.Add(xF.kga());
			}
			reader.Skip();
		}
		return nums;
	}

	private void ReadCellStyles(XmlReader reader, List<int> formatIndexes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 2) + reader.Name);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException(RecordTableEnumerator.b("", 2) + reader.Name);
		}
		reader.Read();
		// Existing styles are cleared first, so afterwards the collection holds only the styles
		// read from this element.
		this.aqqd.InnerStyles.Clear();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					this.ReadCellStyle(reader, formatIndexes);
				}
				else
				{
					// For a child with another name, this loop reads forward node by node until it
					// reaches a node with the expected child name, whether a start or an end tag.
					// The Skip below then moves past that node.
					while (reader.LocalName != RecordTableEnumerator.b("", 2) || (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NodeType == XmlNodeType.EndElement))
					{
						reader.Read();
						if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NodeType == XmlNodeType.EndElement)
						{
							break;
						}
					}
				}
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Builds a Style record with RecordFactory.mvl and fills it from up to five attributes, each
	/// applied only if present. The record is then added to InnerStyles through dxo.
	/// </summary>
	private void ReadCellStyle(XmlReader reader, List<int> formatIndexes)
	{
		FormatRecord style;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 6) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 6))
		{
			throw new XmlException(RecordTableEnumerator.b("", 6) + reader.LocalName);
		}
		style = (FormatRecord)RecordFactory.mvl(TBIFFRecord.Style);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			style.mvu(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			// The attribute is a position in formatIndexes, and the mapped entry is stored as a
			// ushort. A position outside the list throws ArgumentOutOfRangeException.
			int num1 = XmlConvert.ToInt32(reader.Value);
			style.mvu((ushort)formatIndexes[num1]);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			int num = XmlConvert.ToInt32(reader.Value);
			// The byte value is stored, and mvu(true) is set along with it.
			style.mvt((byte)num);
			style.mvu(true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			// The boolean from the attribute is stored inverted.
			style.mvu(!XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			style.mvu(XmlConvert.ToByte(reader.Value));
		}
		this.aqqd.InnerStyles.dxo(style);
	}

	/// <summary>
	/// Creates one format for aqqd, sets kfo(true), type XF_CELL and aqqd.MaxXFCount through adwe,
	/// and registers it with kmf. It returns a one-item list holding the index that kga gives.
	/// </summary>
	private List<int> CreateDefaultXfs()
	{
		List<int> nums = new List<int>();
		BorderWriter xF = new BorderWriter((SpreadsheetApplication)this.aqqd.AppImplementation, (object)this.aqqd);
		xF.kfo(true);
		FormatProperties properties = xF.kgb();
		properties.adwe((ushort)this.aqqd.MaxXFCount);
		properties.adwm(FormatProperties.TXFType.XF_CELL);
		List<int> objs = nums;
		xF = this.aqqd.InnerExtFormats.kmf(xF);
		objs.Add(xF.kga());
		return nums;
	}
}
