/*
 * Four readers turn XML drawing elements into DrawingObject instances. Each one builds a drawing
 * from this.asdp.rpd(), registers it there through mju and sets a provisional object kind. It then
 * walks the child elements up to the parent's end tag, choosing a branch by LocalName and skipping
 * anything it does not recognise. Format children fill a new BorderRecord2 that asdp.rpe().aksc
 * attaches to the drawing. After ReadEndElement each reader passes the drawing's final kind to
 * asdp.roj, and the text and named readers also store their joined text in asdq next to the
 * drawing.
 */
using System.Collections;
using System.Text;
using System.Xml;

internal partial class SheetXmlParser
{
	/// <summary>
	/// Kind starts as 46, and a kind child can set it to 46 or 49. A kind string that matches
	/// neither comparison, or a null value, leaves the current kind in place.
	/// </summary>
	private void ReadDrawing(XmlTextReader reader)
	{
		DrawingObject drawing = new DrawingObject(this.asdp.rpd());
		this.asdp.rpd().mju(drawing);
		drawing.ObjectKind((RecordKind)46);
		// Read steps past the start tag into its content. The loop stops at the first end element
		// it meets, so every branch must move the reader past its own child or the loop cannot
		// advance.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and comments. Anything that is still not an
			// element, such as bare text, is skipped so the dispatch below only sees elements.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string kind = this.ReadStringValue(reader);
				// A null value means the property is not touched, and the same holds for every
				// optional value in these readers.
				if (kind != null)
				{
					if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
					{
						drawing.ObjectKind((RecordKind)46);
					}
					else if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
					{
						drawing.ObjectKind((RecordKind)49);
					}
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string margin = this.ReadStringValue(reader);
				if (margin != null)
				{
					drawing.LeftMargin(ValueFormatter.anhs(margin));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string factor = this.ReadStringValue(reader);
				if (factor != null)
				{
					drawing.ScaleFactor(ValueFormatter.anih(factor));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string enabled = this.ReadStringValue(reader);
				if (enabled != null)
				{
					drawing.SetEnabledSilently(ValueFormatter.anhr(enabled));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string scale = this.ReadStringValue(reader);
				if (scale != null)
				{
					drawing.Scale(ValueFormatter.anhs(scale));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				this.ReadChildren(reader, drawing.ChildCollection());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string dirty = this.ReadStringValue(reader);
				if (dirty != null)
				{
					// The flag becomes true for any value except the one string it is compared
					// with.
					drawing.IsDirty(dirty != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				this.ReadSheetElement(reader, drawing);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string rotation = this.ReadStringValue(reader);
				if (rotation != null)
				{
					drawing.Rotation(ValueFormatter.anhs(rotation));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
			{
				BorderRecord2 border = new BorderRecord2(this.asdp, this.asdp);
				this.ReadCellFormat(reader, border, null);
				this.asdp.rpe().aksc(drawing, border);
			}
			else
			{
				reader.Skip();
			}
		}
		// This consumes the drawing's own end tag. roj runs afterwards, so it sees the kind as the
		// kind child left it.
		reader.ReadEndElement();
		this.asdp.roj(drawing.ObjectKind());
	}

	/// <summary>
	/// The kind string starts from a default and is turned into a RecordKind only after the loop,
	/// by angb together with the alternate flag. Until then the provisional kind 0 stays in place,
	/// and a kind element whose value is null passes null on to angb.
	/// </summary>
	private void ReadTextDrawing(XmlTextReader reader, bool alternate)
	{
		DrawingObject drawing = new DrawingObject(this.asdp.rpd());
		this.asdp.rpd().mju(drawing);
		drawing.ObjectKind((RecordKind)0);
		string kind = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		StringBuilder stringBuilder = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				kind = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				string dirty = this.ReadStringValue(reader);
				if (dirty != null)
				{
					drawing.IsDirty(dirty != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				this.ReadSheetElement(reader, drawing);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				// The lock is set whenever this element appears, even if it holds no shape
				// children.
				drawing.IsLocked(true);
				this.ReadChildren(reader, drawing.ShapeCollection());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					// The separator goes only between pieces, never before the first. For example,
					// the texts "a" and "b" become "a", then the separator, then "b".
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
					}
					stringBuilder.Append(text);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) && !reader.IsEmptyElement)
			{
				BorderRecord2 border = new BorderRecord2(this.asdp, this.asdp);
				this.ReadCellFormat(reader, border, null);
				this.asdp.rpe().aksc(drawing, border);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				string value = this.ReadStringValue(reader);
				if (value != null)
				{
					// roj is called here while parsing is still running, and again after the loop
					// with the final kind, so one drawing can reach roj more than once.
					this.asdp.roj(ValueFormatter.anhs(value));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		drawing.ObjectKind(ValueFormatter.angb(kind, alternate));
		// The drawing is paired with its joined text, which is an empty string when no text
		// elements appeared.
		this.asdq.Add(drawing, stringBuilder.ToString());
		this.asdp.roj(drawing.ObjectKind());
	}

	/// <summary>
	/// The provisional kind 44 is replaced after parsing by 44, 45, 47 or 48. The choice depends on
	/// the alternate flag and on whether any entry in the shared cell collection reports aulm()
	/// above zero.
	/// </summary>
	private void ReadRangeDrawing(XmlTextReader reader, bool alternate)
	{
		DrawingObject drawing = new DrawingObject(this.asdp.rpd());
		this.asdp.rpd().mju(drawing);
		drawing.ObjectKind((RecordKind)44);
		reader.Read();
		ArrayList cells = new ArrayList();
		// A cell read with sortKey -1 inherits the key of the cell before it, and the first such
		// cell gets 0. For example, keys 3, -1, 5 become 3, 3, 5.
		int lastKey = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string dirty = this.ReadStringValue(reader);
				if (dirty != null)
				{
					drawing.IsDirty(dirty != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				// The RangeCell returned by ReadSheetElement is used without a null check.
				RangeCell cell = this.ReadSheetElement(reader, drawing);
				if (cell.sortKey == -1)
				{
					cell.sortKey = lastKey;
				}
				lastKey = cell.sortKey;
				cells.Add(cell);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				string rotation = this.ReadStringValue(reader);
				if (rotation != null)
				{
					drawing.Rotation(ValueFormatter.anhs(rotation));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
			{
				BorderRecord2 border = new BorderRecord2(this.asdp, this.asdp);
				this.ReadCellFormat(reader, border, null);
				this.asdp.rpe().aksc(drawing, border);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		bool found = false;
		CellCollection collection = this.asdp.rpe();
		// The scan covers every entry of asdp.rpe(), including entries added before this drawing,
		// and stops at the first one with aulm() above zero.
		for (int index = 0; index < collection.Count; index++)
		{
			RangeCell item = collection.aksa(index);
			if (item.aulm() > 0)
			{
				found = true;
				break;
			}
		}
		if (!found)
		{
			if (!alternate)
			{
				// SetObjectKindSilently is used here instead of ObjectKind. Without a match the
				// choice is 44, or 45 when alternate is set; with a match it is 47, or 48.
				drawing.SetObjectKindSilently((RecordKind)44);
			}
			else
			{
				drawing.SetObjectKindSilently((RecordKind)45);
			}
		}
		else
		{
			if (!alternate)
			{
				drawing.SetObjectKindSilently((RecordKind)47);
			}
			else
			{
				drawing.SetObjectKindSilently((RecordKind)48);
			}
		}
		this.asdp.roj(drawing.ObjectKind());
		RangeCell first = null;
		// The strict less-than keeps the earliest cell when keys tie. For example, with keys 2, 1,
		// 1 the second cell is chosen.
		foreach (RangeCell cell in cells)
		{
			if (first == null || cell.sortKey < first.sortKey)
			{
				first = cell;
			}
		}
		if (first != null)
		{
			// aujs is called with the chosen cell's own aulq() value. If no cell elements were
			// read, nothing is changed.
			first.aujs(first.aulq());
		}
	}

	/// <summary>
	/// This reader follows the text reader but starts from kind 63 and has no dirty or shape
	/// handling. Its kind string is converted by anik without an alternate flag.
	/// </summary>
	private void ReadNamedDrawing(XmlTextReader reader)
	{
		DrawingObject drawing = new DrawingObject(this.asdp.rpd());
		this.asdp.rpd().mju(drawing);
		drawing.ObjectKind((RecordKind)63);
		string kind = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		StringBuilder stringBuilder = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				kind = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				this.ReadSheetElement(reader, drawing);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				string text = this.ReadStringValue(reader);
				if (text != null)
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
					}
					stringBuilder.Append(text);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
			{
				BorderRecord2 border = new BorderRecord2(this.asdp, this.asdp);
				this.ReadCellFormat(reader, border, null);
				this.asdp.rpe().aksc(drawing, border);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		drawing.ObjectKind(ValueFormatter.anik(kind));
		this.asdq.Add(drawing, stringBuilder.ToString());
		this.asdp.roj(drawing.ObjectKind());
	}
}
