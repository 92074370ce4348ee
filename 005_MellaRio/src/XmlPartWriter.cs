/*
 * Serializes the state exposed by a CellIterator into one XML document. The root element gets
 * sheet-level attributes, then optional sections rendered by SheetXmlWriter3.ahru, a list with one
 * child element per BlobSource item, and a closing flags element. WriteDocument is the only entry
 * point, and it calls the private helpers in a fixed order. Optional values are left out when they
 * are null or carry a marker such as -1 or 0; GetIndexValue and GetItemIndexValue return null for
 * those so callers can skip them.
 */
using System.Xml;

internal class XmlPartWriter
{
	private WorkbookContext4 context;

	/// <summary>
	/// Every write method reads from this iterator, so it must be set before WriteDocument is
	/// called.
	/// </summary>
	private CellIterator iterator;

	internal XmlPartWriter(WorkbookContext4 context, CellIterator iterator)
	{
		this.iterator = iterator;
		this.context = context;
	}

	/// <summary>
	/// Writes a standalone declaration and the root element, then flushes. The writer is not closed
	/// here, so the caller still owns it.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		writer.WriteStartDocument(true);
		writer.WriteStartElement(ValueFormatter.anfw);
		writer.WriteAttributeString(ValueFormatter.anfw, ValueFormatter.anfw);
		// This call must come straight after the root start tag. It adds attributes to the open
		// root element, and that cannot be done once a child element has been started.
		this.WriteSheetProperties(writer);
		// The qsz() section is written only when it exists and agsc() reports more than zero; the
		// qqc section needs only to be non-null.
		if (this.iterator.qsz() != null && this.iterator.qsz().agsc() > 0)
		{
			SheetXmlWriter3.ahru(writer, this.iterator.qsz());
		}
		if (this.iterator.qqc != null)
		{
			SheetXmlWriter3.ahru(writer, this.iterator.qqc);
		}
		this.WriteItems(writer);
		this.WriteFlags(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteFlags(XmlTextWriter writer)
	{
		string value;
		writer.WriteStartElement(ValueFormatter.anfw);
		// The qto() attribute is skipped both when it is null and when it equals the anfw
		// constant.
		if (this.iterator.qto() != null && this.iterator.qto() != ValueFormatter.anfw)
		{
			writer.WriteAttributeString(ValueFormatter.anfw, this.iterator.qto());
		}
		value = this.iterator.qte() ? ValueFormatter.anfw : ValueFormatter.anfw;
		writer.WriteAttributeString(ValueFormatter.anfw, value);
		value = this.iterator.qtf() ? ValueFormatter.anfw : ValueFormatter.anfw;
		writer.WriteAttributeString(ValueFormatter.anfw, value);
		value = this.iterator.qth() ? ValueFormatter.anfw : ValueFormatter.anfw;
		writer.WriteAttributeString(ValueFormatter.anfw, value);
		value = this.iterator.qti() ? ValueFormatter.anfw : ValueFormatter.anfw;
		writer.WriteAttributeString(ValueFormatter.anfw, value);
		writer.WriteEndElement();
	}

	private void WriteItems(XmlTextWriter writer)
	{
		writer.WriteStartElement(ValueFormatter.anie);
		// The count is read once, before the loop, and the same value is written as an attribute.
		// For three items, the attribute gets the formatted 3 and indexes 0 to 2 are written.
		int count = this.iterator.qrt().Count;
		writer.WriteAttributeString(ValueFormatter.anie, ValueFormatter.anhq(count));
		for (int index = 0; index < count; index++)
		{
			BlobSource item = this.iterator.qrt().attq(index);
			this.WriteItem(writer, item);
		}
		writer.WriteEndElement();
	}

	private void WriteItem(XmlTextWriter writer, BlobSource item)
	{
		string text;
		writer.WriteStartElement(ValueFormatter.anhs);
		// aaji() is shifted by one, so an aaji() of 0 is written as 1.
		int position = item.aaji() + 1;
		writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.anhq(position));
		if (item.aajo() != null)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.ange(item.aajo()));
		}
		writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.ange(item.aajf()));
		text = this.GetItemIndexValue(item, 1);
		if (text != null)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, text);
		}
		// -1 from aajs() and 0 from aajk() mean the value is absent, so no attribute is written.
		if (item.aajs() != -1)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.anhq(item.aajs()));
		}
		if (item.aajk() != 0)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.angb(item.aajk()));
		}
		if (item.aajp() != null)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, item.aajp());
		}
		// Item index slots are written in the order 1, 0, 2, after the slot 1 value written above.
		text = this.GetItemIndexValue(item, 0);
		if (text != null)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, text);
		}
		text = this.GetItemIndexValue(item, 2);
		if (text != null)
		{
			writer.WriteAttributeString(ValueFormatter.anhs, text);
		}
		if (item.aaic != null)
		{
			writer.WriteStartElement(ValueFormatter.anhs);
			writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.anhq(item.aaic.tkz));
			writer.WriteAttributeString(ValueFormatter.anhs, item.aaic.tla);
			writer.WriteAttributeString(ValueFormatter.anhs, item.aaic.tlb);
			writer.WriteEndElement();
		}
		// Both text children get the same extra attribute when aajg() is true. WriteString escapes
		// the text it is given.
		if (item.aajn() != null)
		{
			writer.WriteStartElement(ValueFormatter.anhs);
			if (item.aajg())
			{
				writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.anhs);
			}
			writer.WriteString(item.aajn());
			writer.WriteEndElement();
		}
		if (item.aajm() != null)
		{
			writer.WriteStartElement(ValueFormatter.anhs);
			if (item.aajg())
			{
				writer.WriteAttributeString(ValueFormatter.anhs, ValueFormatter.anhs);
			}
			writer.WriteString(item.aajm());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private string BuildRangeReference()
	{
		CellRange4 range = default(CellRange4);
		range.aedv = this.iterator.qrn();
		range.aedx = this.iterator.qrp();
		range.aedw = this.iterator.qro();
		// When qro() equals qrn(), the aedw bound is raised by one. For example, qrn() = qro() = 5
		// gives aedw = 6; otherwise aedw keeps qro().
		if (this.iterator.qro() - this.iterator.qrn() == 0)
		{
			range.aedw++;
		}
		range.aedy = this.iterator.qrr();
		return ValueFormatter.angc(range);
	}

	private void WriteSheetProperties(XmlTextWriter writer)
	{
		string value;
		writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.anhq(this.iterator.qrl()));
		value = this.iterator.qsf();
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		value = this.iterator.qtb();
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		writer.WriteAttributeString(ValueFormatter.ania, this.BuildRangeReference());
		if (this.iterator.qsh() != 0)
		{
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.angb(this.iterator.qsh()));
		}
		value = this.iterator.qtc();
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		if (this.iterator.qsj())
		{
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.ania);
		}
		// A level of -1 is treated as 1, and 1 is not written, so only other levels appear. For
		// example, qsk() = 3 writes 3.
		int level = this.iterator.qsk() == -1 ? 1 : this.iterator.qsk();
		if (level != 1)
		{
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.anhq(level));
		}
		if (this.iterator.qsl())
		{
			// qtr() is raised to at least 1, so a qtr() of 0 is written as 1.
			int count = this.iterator.qtr() > 1 ? this.iterator.qtr() : 1;
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.anhq(count));
		}
		else
		{
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.ania);
		}
		if (this.iterator.qrz())
		{
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.ania);
		}
		// The six slots of qri are written in index order, and each is skipped when GetIndexValue
		// returns null.
		value = this.GetIndexValue(0);
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		value = this.GetIndexValue(1);
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		value = this.GetIndexValue(2);
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		value = this.GetIndexValue(3);
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		value = this.GetIndexValue(4);
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		value = this.GetIndexValue(5);
		if (value != null)
		{
			writer.WriteAttributeString(ValueFormatter.ania, value);
		}
		if (this.iterator.qsx() != -1)
		{
			writer.WriteAttributeString(ValueFormatter.ania, ValueFormatter.anhq(this.iterator.qsx()));
		}
	}

	/// <summary>
	/// Returns null when qri is null, when index is outside 0 to 5, or when the slot holds -1. A
	/// qri with fewer entries than the requested index would still throw.
	/// </summary>
	private string GetIndexValue(int index)
	{
		if (this.iterator.qri == null)
		{
			return null;
		}
		if (index < 0 || index > 5)
		{
			return null;
		}
		if (this.iterator.qri[index] == -1)
		{
			return null;
		}
		return ValueFormatter.anhq(this.iterator.qri[index]);
	}

	/// <summary>
	/// Same lookup for an item's aais, limited to indexes 0 to 2, with -1 meaning absent.
	/// </summary>
	private string GetItemIndexValue(BlobSource item, int index)
	{
		if ((item.aais != null) && (index >= 0) && (index <= 2))
		{
			if (item.aais[index] != -1)
			{
				return ValueFormatter.anhq(item.aais[index]);
			}
		}
		return null;
	}
}
