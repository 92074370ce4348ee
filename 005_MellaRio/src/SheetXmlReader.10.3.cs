/*
 * Reads one XML element's children, through a forward-only XmlTextReader, into a ParsedValue: its
 * entries, its style, its properties and a raw XML fragment. ReadSheetData walks those children
 * and hands each one, by local name, to ReadSheetProperties, ReadCellEntry or ReadCellStyle. Each
 * of these consumes its whole element, so the loop resumes at the next sibling. ReadCellStyle
 * builds a CellStyle from attributes and child elements and returns null when nothing was set. The
 * other helpers parse a percentage child, throw a FormulaException, and link ElementWrapper items
 * kept in the instance list pendingItems by name.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;

internal partial class SheetXmlReader
{
	/// <summary>
	/// When A_2 is true, the final step is skipped: the first entry's text gets no prefix and no
	/// empty entry is added.
	/// </summary>
	internal static void ReadSheetData(XmlTextReader A_0, ParsedValue A_1, bool A_2)
	{
		// Holds a style read before any entry; only the empty entry built at the end uses it.
		CellStyle style = null;
		CellEntry2 firstEntry = null;
		// An empty element has no children and no end tag, so Skip alone moves past it.
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		// Read steps onto the first child; every branch must then consume its node, or the loop
		// would see the same node again.
		A_0.Read();
		while (ReaderHelper.HasMoreChildren(A_0))
		{
			if (A_0.LocalName == RecordTableEnumerator.b("", 16))
			{
				ReadSheetProperties(A_0, A_1);
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 16))
			{
				CellEntry2 entry = ReadCellEntry(A_0);
				// Entries is created on first use, so it stays null when nothing is read and A_2
				// is true.
				if (A_1.Entries != null)
				{
					A_1.Entries.Add(entry);
				}
				else
				{
					A_1.Entries = new ArrayList();
					A_1.Entries.Add(entry);
				}
				if (firstEntry == null)
				{
					firstEntry = entry;
				}
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 16))
			{
				A_1.Style = ReadCellStyle(A_0);
				if (A_1.Style == null)
				{
					A_1.HasInvalidStyle = true;
				}
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 16))
			{
				CellEntry2 entry = ReadCellEntry(A_0);
				if (A_1.Entries != null)
				{
					A_1.Entries.Add(entry);
				}
				else
				{
					A_1.Entries = new ArrayList();
					A_1.Entries.Add(entry);
				}
				if (firstEntry == null)
				{
					firstEntry = entry;
				}
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 16))
			{
				// After the first entry, this element is kept verbatim and a later one overwrites
				// it; before any entry it is parsed as the style for the empty entry.
				if (firstEntry != null)
				{
					A_1.RawXml = A_0.ReadOuterXml();
				}
				else
				{
					style = ReadCellStyle(A_0);
				}
				continue;
			}
			A_0.Skip();
		}
		if (A_2)
		{
			return;
		}
		if (firstEntry != null)
		{
			// A fixed prefix is put before the first entry's text; later entries are left as they
			// are.
			firstEntry.Text = RecordTableEnumerator.b("", 16) + firstEntry.Text;
			return;
		}
		CellEntry2 emptyEntry = new CellEntry2();
		emptyEntry.Text = RecordTableEnumerator.b("", 16);
		emptyEntry.Style = style;
		if (A_1.Entries != null)
		{
			A_1.Entries.Add(emptyEntry);
		}
		else
		{
			A_1.Entries = new ArrayList();
			A_1.Entries.Add(emptyEntry);
		}
	}

	private static void ReadSheetProperties(XmlTextReader A_0, ParsedValue A_1)
	{
		// Both attributes are read while the reader is still on the element, before Read moves it
		// to a child.
		string attribute = A_0.GetAttribute(RecordTableEnumerator.b("", 10));
		string attribute2 = A_0.GetAttribute(RecordTableEnumerator.b("", 10));
		// Kind is set only on an exact match; otherwise it keeps its earlier value.
		if (attribute != null && attribute == RecordTableEnumerator.b("", 10))
		{
			A_1.Kind = ValueKind.Special;
		}
		if (attribute2 != null)
		{
			A_1.SetValue(ValueConverter2.Parse(attribute2));
		}
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (ReaderHelper.HasMoreChildren(A_0))
		{
			if (A_0.LocalName == RecordTableEnumerator.b("", 10))
			{
				A_1.Style = ReadCellStyle(A_0);
				if (A_1.Style == null)
				{
					A_1.HasInvalidStyle = true;
				}
				continue;
			}
			A_0.Skip();
		}
	}

	/// <summary>
	/// Returns an entry whose Style and Text stay unset when the matching children are absent.
	/// </summary>
	private static CellEntry2 ReadCellEntry(XmlTextReader A_0)
	{
		CellEntry2 entry = new CellEntry2();
		A_0.Read();
		while (ReaderHelper.HasMoreChildren(A_0))
		{
			if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				CellStyle value = ReadCellStyle(A_0);
				entry.Style = value;
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 1))
			{
				// Whitespace handling is set to All while the text is read, so whitespace inside
				// it is kept, and then set to Significant.
				A_0.WhitespaceHandling = WhitespaceHandling.All;
				entry.Text = ValueConverter2.DecodeText(A_0.ReadElementString());
				A_0.WhitespaceHandling = WhitespaceHandling.Significant;
				continue;
			}
			A_0.Skip();
		}
		return entry;
	}

	private static CellStyle ReadCellStyle(XmlTextReader A_0)
	{
		CellStyle style = new CellStyle();
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					style.SetLanguage(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					style.SetUnderline(A_0.Value);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					// Integer division truncates, so a value of 24 gives a size of 4.
					style.SetSize(ValueConverter2.ToInt(A_0.Value) / 5);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					style.SetBold(A_0.Value == RecordTableEnumerator.b("", 9));
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					style.SetItalic(A_0.Value == RecordTableEnumerator.b("", 9));
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					style.SetEmphasis(A_0.Value == RecordTableEnumerator.b("", 9));
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					style.SetCaps(ValueConverter2.ToCaps(A_0.Value));
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					if (A_0.Value == RecordTableEnumerator.b("", 9) || A_0.Value == RecordTableEnumerator.b("", 9))
					{
						style.SetStrikethrough(true);
					}
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 9))
				{
					// Only a magnitude above 10000 counts: 30000 sets superscript, -30000 sets
					// subscript, and 5000 or 0 sets neither.
					double baseline = ValueConverter2.ToDouble(A_0.Value);
					if (baseline != 0.0)
					{
						if (baseline > 10000.0)
						{
							style.SetSuperscript(true);
						}
						else if (baseline < -10000.0)
						{
							style.SetSubscript(true);
						}
					}
				}
			}
			// MoveToElement takes the reader back from the last attribute to the element, so the
			// IsEmptyElement and Read calls below act on the element.
			A_0.MoveToElement();
		}
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			if (style.IsEmpty())
			{
				return null;
			}
			return style;
		}
		A_0.Read();
		while (ReaderHelper.HasMoreChildren(A_0))
		{
			if (A_0.LocalName == RecordTableEnumerator.b("", 9))
			{
				style.SetColor(ChildParser.ReadColor(A_0, null));
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 9))
			{
				string fontName = A_0.GetAttribute(RecordTableEnumerator.b("", 9));
				// The first font name found wins; later font children are skipped without changing
				// it.
				if (fontName != null && style.GetFontName() == null)
				{
					style.SetFontName(fontName);
				}
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 9))
			{
				string fontName2 = A_0.GetAttribute(RecordTableEnumerator.b("", 9));
				if (fontName2 != null && style.GetFontName() == null)
				{
					style.SetFontName(fontName2);
				}
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 9))
			{
				string fontName3 = A_0.GetAttribute(RecordTableEnumerator.b("", 9));
				if (fontName3 != null && style.GetFontName() == null)
				{
					style.SetFontName(fontName3);
				}
				A_0.Skip();
				continue;
			}
			A_0.Skip();
		}
		// A style with nothing set comes back as null, which callers record as HasInvalidStyle.
		if (style.IsEmpty())
		{
			return null;
		}
		return style;
	}

	private double ReadPercentage(XmlTextReader A_0)
	{
		double result = 0.0;
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return result;
		}
		A_0.Read();
		// The loop stops at the parent's end tag, which ReadEndElement then consumes.
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", 19))
			{
				string value = ReadAttributeValue(A_0);
				if (value != null)
				{
					try
					{
						int num = ValueConverter2.ToInt(value);
						// For example, 25000 gives (100000 - 25000) / 100000.0 = 0.75. If parsing
						// fails, the exception is swallowed and result keeps its previous value.
						result = (100000 - num) / 100000.0;
					}
					catch (Exception)
					{
					}
				}
				continue;
			}
			A_0.Skip();
		}
		A_0.ReadEndElement();
		return result;
	}

	private void ThrowInvalidValue(string A_0)
	{
		// Always throws, with the given text appended to a fixed message.
		throw new FormulaException(ErrorCode2.InvalidValue, RecordTableEnumerator.b("", 12) + A_0);
	}

	private void MergeItemValues(ElementWrapper A_0, ElementWrapper A_1)
	{
		// Only fields whose text is present on A_0 are copied into A_1's Binder; the flag is true
		// only for one exact text.
		if (A_0.LengthText != null)
		{
			A_1.Binder.SetLength(ValueConverter2.ToLength(A_0.LengthText));
		}
		if (A_0.ScaleText != null)
		{
			A_1.Binder.SetScale(ValueConverter2.ToDouble(A_0.ScaleText));
		}
		if (A_0.FlagText != null)
		{
			A_1.Binder.SetFlag(A_0.FlagText == RecordTableEnumerator.b("", 7));
		}
	}

	private ElementWrapper FindByName(string A_0)
	{
		// A linear search that returns the first item with that Name, or null.
		for (int i = 0; i < pendingItems.Count; i++)
		{
			ElementWrapper item = (ElementWrapper)pendingItems[i];
			if (item.Name == A_0)
			{
				return item;
			}
		}
		return null;
	}

	private ElementWrapper MatchAndSwap(ElementWrapper A_0)
	{
		for (int i = 0; i < pendingItems.Count; i++)
		{
			ElementWrapper item = (ElementWrapper)pendingItems[i];
			// The first pending item whose Name equals A_0's LinkName gets linked to A_0 both
			// ways, each holding the other's Binder.
			if (item.Name == A_0.LinkName)
			{
				item.LinkedBinder = A_0.Binder;
				A_0.LinkedBinder = item.Binder;
				return item;
			}
		}
		return null;
	}
}
