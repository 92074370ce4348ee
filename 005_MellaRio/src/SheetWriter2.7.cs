/*
 * Writes parts of a sheet as XML through an XmlTextWriter. WriteSheetData2 walks the indexed
 * blocks and joins runs of adjacent, mergeable cursors into one WriteCell element each, with an
 * optional fallback cursor filling column gaps. WriteNamedItems writes one element per named item.
 * WriteBlocks and WriteRows write range elements through WriteElement, which reads and decrements
 * the shared this.position counter once per value. WriteBlocks sets that counter from CountRows
 * before it writes anything, so positions count down from that total.
 */
using System;
using System.Xml;

internal partial class SheetWriter2
{
	private void WriteSheetData2(XmlTextWriter writer)
	{
		// Nothing is written when there are no blocks and no fallback cursor whose xcb is true.
		BlockIndex blocks = this.agso.lhr().afsg();
		if (blocks.Count == 0 && (blocks.apxs == null || !blocks.apxs.xcb()))
		{
			return;
		}
		writer.WriteStartElement(string.Empty);
		Cursor current = blocks.apxs;
		// The default upper bound; it is lowered to the fallback's own column when that fallback
		// is used.
		int limit = 16383;
		if (current != null)
		{
			if (current.xcb())
			{
				// Later xbp calls act on this new Cursor rather than on blocks.apxs.
				Cursor copy = new Cursor(current.xbo(), this.agso, blocks.apxw(), current);
				current = copy;
				limit = copy.xbo();
			}
			else
			{
				current = null;
			}
		}
		int nextColumn = 0;
		int index = 0;
		while (index < blocks.Count)
		{
			Cursor item = blocks.apxy(index);
			// A gap before an item beyond limit is filled by the fallback. For example, nextColumn
			// 3, limit 10 and an item at 20 place the fallback at 10 with span 20-10-1=9, which
			// covers columns 10 to 19.
			if (item.xbo() != nextColumn && current != null && item.xbo() > limit)
			{
				if (nextColumn < limit)
				{
					nextColumn = limit;
				}
				current.xbp(nextColumn);
				this.WriteCell(writer, current, item.xbo() - nextColumn - 1);
			}
			item.xbv();
			int span = 0;
			index++;
			// Following cursors join the run only while their columns stay contiguous and item.xbp
			// accepts them. On the first refusal, index steps back so the outer index++ revisits
			// that cursor as the start of the next run.
			while (index < blocks.Count)
			{
				Cursor following = blocks.apxy(index);
				if (following.xbo() != item.xbo() + span + 1 || !item.xbp(following))
				{
					index--;
					break;
				}
				span++;
				index++;
			}
			this.WriteCell(writer, item, span);
			// For example, items at 4, 5 and 6 that all merge give span 2, and the next expected
			// column becomes 7.
			nextColumn = item.xbo() + span + 1;
			index++;
		}
		// Any columns left after the last run, up to 16383, are covered by the fallback.
		if (current != null && nextColumn <= 16383)
		{
			if (nextColumn < limit)
			{
				nextColumn = limit;
			}
			current.xbp(nextColumn);
			this.WriteCell(writer, current, 16383 - nextColumn);
		}
		writer.WriteEndElement();
	}

	private void WriteCell(XmlTextWriter writer, Cursor cursor, int span)
	{
		writer.WriteStartElement(string.Empty);
		// Both column attributes are one-based. For example, xbo 4 with span 2 writes 5 and 7.
		writer.WriteAttributeString(string.Empty, ValueFormatter.amge(cursor.xbo() + 1));
		string text = null;
		int styleIndex = cursor.xbv();
		// Style indexes 15, 4095 and 0 never add a style attribute, even when xyn has an entry for
		// them.
		if (styleIndex != 15 && styleIndex != 4095 && styleIndex != 0 && this.agsq.xyn.ContainsKey(styleIndex))
		{
			text = (string)this.agsq.xyn[styleIndex];
		}
		int lastColumn = cursor.xbo() + 1 + span;
		writer.WriteAttributeString(string.Empty, ValueFormatter.amge(lastColumn));
		// Divides the pixel-style width from ComputeColumnWidth back by svv.
		double width = (double)this.ComputeColumnWidth(cursor) / (double)this.agsn.aepe().svv();
		writer.WriteAttributeString(string.Empty, ValueFormatter.amep(width));
		if (text != null)
		{
			writer.WriteAttributeString(string.Empty, text);
		}
		if (cursor.xbw())
		{
			writer.WriteAttributeString(string.Empty, string.Empty);
		}
		else if (cursor.xca())
		{
			writer.WriteAttributeString(string.Empty, string.Empty);
		}
		writer.WriteAttributeString(string.Empty, string.Empty);
		if (cursor.xbt() != 0)
		{
			writer.WriteAttributeString(string.Empty, ValueFormatter.amep(cursor.xbt()));
		}
		if (cursor.xbz())
		{
			writer.WriteAttributeString(string.Empty, string.Empty);
		}
		writer.WriteEndElement();
	}

	private int ComputeColumnWidth(Cursor cursor)
	{
		WorkbookContext2 context = this.agsn.aepe();
		// Above 1.0, the width is scaled by svv and 5 is added after rounding. For example, 2.0
		// with svv 7 gives (int)14.5+5=19. Otherwise, it is scaled by svv+5, so 0.5 with svv 7
		// gives (int)6.5=6.
		double width = cursor.xbq();
		if (width > 1.0)
		{
			return (int)(width * context.svv() + 0.5) + 5;
		}
		return (int)(width * (context.svv() + 5) + 0.5);
	}

	private void WriteNamedItems(XmlTextWriter writer)
	{
		// A null or empty list writes no wrapper element.
		if (this.agsp.agnt == null || this.agsp.agnt.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(string.Empty);
		for (int i = 0; i < this.agsp.agnt.Count; i++)
		{
			NamedItem2 namedItem = (NamedItem2)this.agsp.agnt[i];
			writer.WriteStartElement(string.Empty);
			writer.WriteAttributeString(string.Empty, ValueFormatter.ameq(namedItem.uig.avup()));
			if (namedItem.uif != null && namedItem.uif.Length > 0)
			{
				writer.WriteAttributeString(string.Empty, null, namedItem.uif);
			}
			if (namedItem.uih == 2)
			{
				writer.WriteAttributeString(string.Empty, namedItem.uig.avun());
			}
			if (namedItem.uig.avum() != null && namedItem.uig.avum().Length > 0)
			{
				writer.WriteAttributeString(string.Empty, namedItem.uig.avum());
			}
			string text = namedItem.uig.avuo();
			if (text != null && text.Length > 0)
			{
				writer.WriteAttributeString(string.Empty, text);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private int CountRows()
	{
		// The total starts at 1 and adds azwa for each lkt range plus the ContextCache count of
		// each snapshot.
		int count = 1;
		for (int i = 0; i < this.agso.lkt().Count; i++)
		{
			CellRange2 range = this.agso.lkt().aodb(i);
			for (int j = 0; j < range.azwa(); j++)
			{
				count++;
			}
		}
		if (this.agso.lfy != null)
		{
			for (int i = 0; i < this.agso.lfy.Count; i++)
			{
				GridSnapshot snapshot = this.agso.lfy.tbt(i);
				if (snapshot.ContextCache != null)
				{
					for (int j = 0; j < snapshot.ContextCache.Count; j++)
					{
						count++;
					}
				}
			}
		}
		return count;
	}

	private void WriteRows(XmlTextWriter writer)
	{
		Workbook2 rows = this.agso.lfy;
		if (rows == null || rows.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			GridSnapshot snapshot = rows.tbt(i);
			this.CountRows();
			CellContext context = snapshot.ContextCache;
			if (context == null || context.Count == 0)
			{
				continue;
			}
			for (int j = 0; j < context.Count; j++)
			{
				CellRange2 range = context.aplc(j).acmk;
				range.azvv();
				if (range.azwa() != 0 && !range.azvv(false))
				{
					this.WriteElement(writer, range, false);
				}
			}
		}
	}

	private void WriteBlocks(XmlTextWriter writer)
	{
		if (this.agso.lkt().Count == 0)
		{
			return;
		}
		// Resets the shared position counter before any range is written.
		this.position = this.CountRows();
		for (int i = 0; i < this.agso.lkt().Count; i++)
		{
			CellRange2 range = this.agso.lkt().aodb(i);
			range.azvv();
			if (range.azwa() != 0 && !range.azvv(false))
			{
				this.WriteElement(writer, range, false);
			}
		}
	}

	private void WriteElement(XmlTextWriter writer, CellRange2 range, bool nested)
	{
		if (!nested)
		{
			writer.WriteStartElement(string.Empty);
			if (range.azvr)
			{
				writer.WriteAttributeString(string.Empty, string.Empty);
			}
			// When azvp is empty, this.prefix keeps whatever an earlier range set.
			if (range.azvp != null && range.azvp.Count > 0)
			{
				this.prefix = ValueFormatter.amep(range.azvp, 0, range.azvp.Count);
				writer.WriteAttributeString(string.Empty, this.prefix);
			}
			string reference = this.BuildRangeReference(range);
			for (int i = 0; i < range.azwa(); i++)
			{
				CellCursor cursor = range.azvv(i);
				this.WriteValueAttributes(writer, cursor, reference, this.position, nested);
				// Each value gets the current position, and the counter then drops by one.
				this.position--;
			}
			writer.WriteEndElement();
		}
		else
		{
			if (range.azvp != null && range.azvp.Count > 0)
			{
				this.prefix = ValueFormatter.amep(range.azvp, 0, range.azvp.Count);
			}
			writer.WriteStartElement(string.Empty);
			writer.WriteAttributeString(string.Empty, string.Empty);
			if (range.azvr)
			{
				writer.WriteAttributeString(string.Empty, string.Empty);
			}
			string reference = this.BuildRangeReference(range);
			for (int i = 0; i < range.azwa(); i++)
			{
				CellCursor cursor = range.azvv(i);
				this.WriteValueAttributes(writer, cursor, reference, this.position, nested);
				this.position--;
			}
			// In nested form, the prefix is written as the text of a trailing child element
			// instead of as an attribute.
			writer.WriteStartElement(string.Empty);
			writer.WriteString(this.prefix);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
