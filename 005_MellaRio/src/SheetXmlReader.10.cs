/*
 * Parses a shape's XML subtree with a forward-only XmlTextReader and copies what it finds onto a
 * CellData. ReadShapeBody walks the child elements and hands each known child to a helper that
 * consumes that whole element, end tag included, so the loop lands on the next sibling or on the
 * parent's end tag. Layout is applied as soon as it is read. Fill and background results are held
 * in locals and applied only after the parent's end tag is consumed. When neither of them was
 * produced, defaults are chosen from the workbook's Position() value and its row cursor's flags.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	/// <summary>
	/// Reads a two-level element: only matching non-empty children are entered, and only matching
	/// grandchildren supply text; every other node is skipped whole.
	/// </summary>
	private void ReadTextElement(XmlTextReader reader, CellValue2 cellValue)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace and comments, so the checks below see either an
			// element or the end tag that stops the loop.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.LocalName == RecordTableEnumerator.b("", 6))
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.LocalName == RecordTableEnumerator.b("ÌÄÈÈÐÆÐÎÖ", 6))
					{
						// ReadElementString consumes the element, which advances the loop. A later
						// matching grandchild overwrites an earlier one's text.
						string text = reader.ReadElementString();
						// When atbi() already returns an object, the text goes into the text
						// field; otherwise atat receives it.
						if (cellValue.atbi() != null)
						{
							cellValue.text = text;
						}
						else
						{
							cellValue.atat((object)text);
						}
					}
					else
					{
						reader.Skip();
					}
				}
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadShapeBody(XmlTextReader reader, CellData cellData, bool isShape)
	{
		string text = null;
		ShapeLayoutWriter layout = null;
		RunWriter fill = null;
		RunWriter background = null;
		bool flag = false;
		// This reset happens before any child is read, so it applies even when the element has no
		// recognised children.
		cellData.acww(false);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("ÔÙÆËÜÖØÜÐ", 4))
			{
				text = ReadStringValue(reader);
				// If this element is absent, __n4e07408562bedb8b60ce05c1 is never called.
				if (text == RecordTableEnumerator.b("", 4))
				{
					cellData.__n4e07408562bedb8b60ce05c1(true);
				}
				else
				{
					cellData.__n4e07408562bedb8b60ce05c1(false);
				}
			}
			else if (reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ºÑÊÜÊÄÄÄÆ", 4))
			{
				fill = this.ReadFillProperties(reader);
				// The flag records that the element was present even when ReadFillProperties
				// returns null, which decides the branch after the loop.
				flag = true;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ºÑÊÜÊÙÆÖÄ", 4))
			{
				background = this.ReadFillElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("ÔÙÆËÜÖÕÔÊ", 4))
			{
				layout = this.ReadShapeStyle(reader);
				if (layout != null)
				{
					layout.WriteLayout(this.workbook, cellData);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÜÖÖÔÊÔÒØ", 4))
			{
				this.ReadTextElement(reader, cellData.rbb());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Background is applied first because its CurrentText is then passed as the font for the
		// fill.
		if (background != null)
		{
			background.aokf(cellData, this.styleContext, isShape);
		}
		if (!flag)
		{
			cellData.acwn(true);
		}
		else
		{
			if (fill != null)
			{
				FontInfo3 font = null;
				if (background != null)
				{
					font = background.CurrentText;
				}
				fill.aokf(font, cellData, this.styleContext, isShape);
			}
			// This fallback runs only when the fill element was present.
			if (cellData.acwk() == null && cellData.acwm() == null)
			{
				cellData.acwg("");
			}
		}
		// The defaults below apply only when neither fill object was produced.
		if (background != null || fill != null)
		{
			return;
		}
		if (isShape)
		{
			cellData.acwn(true);
			// Bold is forced only when the workbook's row cursor lacks IsBold. IsScaled then
			// overrides the fixed size.
			if (!this.workbook.RowCursorValue().__n4a44dc15364204a80fe80e90().wua(ColorFlag.IsBold))
			{
				cellData.__n4a44dc15364204a80fe80e90().wuh(true);
			}
			if (this.workbook.RowCursorValue().__n4a44dc15364204a80fe80e90().wua(ColorFlag.IsScaled))
			{
				// The value is scaled by 1.2, so a wut() of 10 gives 12.
				cellData.__n4a44dc15364204a80fe80e90().wug(this.workbook.RowCursorValue().__n4a44dc15364204a80fe80e90().wut() * 1.2);
				return;
			}
			int position = this.workbook.Position();
			// Every unscaled path sets 18.0. Positions 41 to 48 also set the colour to white,
			// while -1, 2 and any other value leave the colour unchanged.
			if (position == -1 || position == 2)
			{
				cellData.__n4a44dc15364204a80fe80e90().wug(18.0);
				return;
			}
			switch (position)
			{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				cellData.__n4a44dc15364204a80fe80e90().wug(18.0);
				cellData.__n4a44dc15364204a80fe80e90().wua(Color.White);
				return;
			}
			cellData.__n4a44dc15364204a80fe80e90().wug(18.0);
		}
		else
		{
			// For non-shapes, only positions 41 to 48 change anything here.
			switch (this.workbook.Position())
			{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				cellData.__n4a44dc15364204a80fe80e90().wua(Color.White);
				break;
			}
		}
	}

	/// <summary>
	/// The attribute wins over element text. In both branches the reader ends past the element.
	/// ReadElementString throws if the element has child elements.
	/// </summary>
	private static string ReadStringValue(XmlTextReader reader)
	{
		string result = reader.GetAttribute(RecordTableEnumerator.b("×ÔÙÒÆ", 5));
		if (result != null)
		{
			reader.Skip();
		}
		else
		{
			result = reader.ReadElementString();
		}
		return result;
	}

	private void ReadGroupShape(XmlTextReader reader, CanvasNode node)
	{
		// Parsing is handed to GroupParser, which receives the node's fji along with the reader.
		new GroupParser(node, this.styleSheet, this.workbook, this.relationships).bacs(reader, node.fji);
	}

	private ShapeLayoutWriter ReadShapeStyle(XmlTextReader reader)
	{
		ShapeLayoutWriter result;
		// Returns null for an empty element or when no matching non-empty child exists. If there
		// are several matching children, the last one wins.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			result = null;
		}
		else
		{
			ShapeLayoutWriter layout = null;
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("×ÒÆÜÛ", 4) && !reader.IsEmptyElement)
				{
					layout = this.ReadStyleProperties(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			result = layout;
		}
		return result;
	}

	private RunWriter ReadFillElement(XmlTextReader reader)
	{
		return ReadFillColor(reader);
	}

	private ShapeLayoutWriter ReadStyleProperties(XmlTextReader reader)
	{
		// Each recognised child fills one property. Repeats overwrite earlier values, and
		// properties with no matching child keep their defaults.
		ShapeLayoutWriter layout = new ShapeLayoutWriter();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("Ö×Ù", 1))
			{
				layout.Height = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÕÜ×Õ", 1))
			{
				layout.agia = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÖÜÙÊÜË", 1))
			{
				layout.Width = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×Õ×ÊÐÜ×Ó", 1))
			{
				layout.aghu = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÜÊÑÉ", 1))
			{
				layout.agib = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÜÊÒÖ", 1))
			{
				layout.RightOffset = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÜÊÍÒÜ×Ñ", 1))
			{
				layout.aghy = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÜÈÑÉÊÉÙ×Ì", 1))
			{
				layout.TopPosition = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÜÈÆÐÜÑÓ", 1))
			{
				layout.agic = ReadStringValue(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return layout;
	}

	private RunWriter ReadFillProperties(XmlTextReader reader)
	{
		string[] array = null;
		RunWriter result = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Empty elements are skipped, so both helpers below only ever see a start tag with
			// content.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 6))
			{
				result = ReadFillColor(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("×ÙÔÙÆÖÖ", 6) || reader.LocalName == RecordTableEnumerator.b("×ÙÆÇË", 6) || reader.LocalName == RecordTableEnumerator.b("×ÔÙÒÆ", 6))
			{
				// Indices 0 and 1 are read, so ReadFormulaParts must return at least two slots.
				// When both are null, an earlier result is kept rather than cleared.
				array = this.ReadFormulaParts(reader);
				if (array[0] != null || array[1] != null)
				{
					result = new RunWriter();
					result.aokf(array[0], array[1]);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return result;
	}

	private static RunWriter ReadFillColor(XmlTextReader reader)
	{
		// A RunWriter is returned even when no child is recognised.
		RunWriter result = new RunWriter();
		bool first = true;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("ÑÄÒÙÜÙÊÜËÊ", 1))
			{
				string attribute = reader.GetAttribute(RecordTableEnumerator.b("Õ", 1));
				string attribute2 = reader.GetAttribute(RecordTableEnumerator.b("Õ", 1));
				string attribute3 = reader.GetAttribute(RecordTableEnumerator.b("Õ", 1));
				if (attribute != null)
				{
					// Integer division truncates toward zero: 5400000 gives -90 and 90000 gives
					// -1. The two checks below run afterwards and can replace this value.
					result.ColumnIndex = CodeMapper.ParseInvariantInt(attribute) / -60000;
				}
				if (attribute2 != null)
				{
					result.aokf(CodeMapper.ParseValueKind2(attribute2));
				}
				if (attribute3 != null && attribute3 == RecordTableEnumerator.b("", 1))
				{
					result.ColumnIndex = 255;
				}
				if (attribute3 != null && attribute3 == RecordTableEnumerator.b("Õ", 1))
				{
					result.ColumnIndex = 90;
				}
				// Only attributes were needed, so Skip consumes the rest of the element.
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				// Only the first entries element is read with first set to true; every later one
				// gets false.
				ReadEntries(reader, result, first);
				first = false;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return result;
	}
}
