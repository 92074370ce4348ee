/*
 * Writes a DrawingKey out as one XML document through an XmlTextWriter the caller supplies.
 * WriteDocument opens the root element and then calls the section writers in a fixed order: root
 * attributes, source, columns, group field list, and finally cacheData.alat as raw markup. Each
 * section writer reads the shared cacheData field and calls its own helpers, so a column leads to
 * its shared items and optional range, and a range leads to its items. Writing also changes the
 * data: WriteColumn stores a column in cacheData.alau and sets flags on columns through aphf and
 * aphh.
 */
using System;
using System.Collections;
using System.Xml;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal class PivotCacheXmlWriter
{
	/// <summary>
	/// Set once by the constructor and read by every writer method. WriteColumn also assigns
	/// cacheData.alau, so running WriteDocument changes this object.
	/// </summary>
	private DrawingKey cacheData;

	internal PivotCacheXmlWriter(DrawingKey cacheData)
	{
		this.cacheData = cacheData;
	}

	/// <summary>
	/// Writes the whole document and flushes it, but does not close the writer, so the caller still
	/// owns the writer and its stream. The section calls must stay in this order because each one
	/// appends elements under the root in sequence.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing true makes the XML declaration carry standalone="yes".
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), NumberFormatter3.amch);
		// Root attributes must be written while the root start tag is still open, so this call has
		// to come before any section writes a child element.
		WriteRootAttributes(writer);
		WriteCacheSource(writer);
		WriteColumns(writer);
		WriteGroupFieldList(writer);
		if (cacheData.alat != null)
		{
			// WriteRaw copies alat into the output unescaped, so alat must already be well-formed
			// markup or the document will be broken.
			writer.WriteRaw(cacheData.alat);
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes nothing at all, not even the wrapper element, when alah is null or empty. Otherwise
	/// it writes a count taken from alah and then one entry per field.
	/// </summary>
	private void WriteGroupFieldList(XmlTextWriter writer)
	{
		if (cacheData.alah == null)
		{
			return;
		}
		int count = cacheData.alah.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), NumberFormatter3.ameb(count));
		CacheFieldList fields = cacheData.alah;
		for (int i = 0; i < fields.Count; i++)
		{
			CacheField field = fields.aslc(i);
			WriteGroupField(writer, field);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Skips a field whose anib list is empty. Otherwise it opens three nested elements, writes the
	/// index groups in the innermost one, and closes all three at the end. The three
	/// WriteEndElement calls at the bottom pair with these three starts.
	/// </summary>
	private void WriteGroupField(XmlTextWriter writer, CacheField field)
	{
		CacheFieldInfo info = field.ajek;
		ArrayList groups = info.anib;
		int groupCount = groups.Count;
		if (groupCount == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		string name = field.ajem();
		// Removes only the first character when the name begins with the tested prefix, so a name
		// that does not start with it is written unchanged.
		if (name.StartsWith(RecordTableEnumerator.b("", 0)))
		{
			name = name.Substring(1);
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), name);
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		// The booleans anin and anip are written as the integers 1 and 0.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), NumberFormatter3.ameb(info.anin() ? 1 : 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), NumberFormatter3.ameb(info.anip() ? 1 : 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), NumberFormatter3.amcm(info.anhx));
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), NumberFormatter3.ameb(groupCount));
		for (int i = 0; i < groupCount; i++)
		{
			IndexGroup group = (IndexGroup)groups[i];
			WriteIndexGroup(writer, group);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// A group with no indexes writes nothing. Otherwise the element carries jms and the index
	/// count as attributes, followed by one child per index. Every element of jmb must unbox as
	/// int, or the cast throws.
	/// </summary>
	private void WriteIndexGroup(XmlTextWriter writer, IndexGroup group)
	{
		ArrayList indexes = group.jmb;
		int count = indexes.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb((int)group.jms()));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb(count));
		for (int i = 0; i < count; i++)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 17));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb((int)group.jmb[i]));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The wrapper element is always written. When alab is null it is empty and carries no count
	/// attribute. Each element of alab must be a ColumnDefinition, or the cast throws.
	/// </summary>
	private void WriteColumns(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		if (cacheData.alab != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 5), NumberFormatter3.ameb(cacheData.alab.Count));
			ArrayList columns = cacheData.alab;
			for (int i = 0; i < columns.Count; i++)
			{
				ColumnDefinition column = (ColumnDefinition)columns[i];
				WriteColumn(writer, column);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Turns one shared item into an element whose form depends on the runtime type of entry.lnh. A
	/// null item writes nothing, and a null value writes an empty element. String, double, decimal,
	/// int, DateTime and bool each get a value attribute. Any other type, such as short, writes
	/// nothing. When lni is set, one extra fixed attribute is added. The item must be a CellEntry,
	/// or the cast throws.
	/// </summary>
	private void WriteSharedItem(XmlTextWriter writer, object item)
	{
		if (item == null)
		{
			return;
		}
		CellEntry entry = (CellEntry)item;
		object value = entry.lnh;
		bool flagged = entry.lni;
		if (value == null)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 14), null);
		}
		else if (value is string)
		{
			// Unlike WriteItem, string values here pass through NumberFormatter3.amco before they
			// are written.
			string text = NumberFormatter3.amco((string)value);
			if (text == RecordTableEnumerator.b("", 14) || text == RecordTableEnumerator.b("", 14) || text == RecordTableEnumerator.b("", 14) || text == RecordTableEnumerator.b("", 14) || text == RecordTableEnumerator.b("", 14) || text == RecordTableEnumerator.b("", 14) || text == RecordTableEnumerator.b("", 14))
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 14));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
				if (flagged)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
				}
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 14));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
				if (flagged)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
				}
				writer.WriteEndElement();
			}
		}
		else if (value is double)
		{
			string text = NumberFormatter3.amcm((double)value);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			}
			writer.WriteEndElement();
		}
		else if (value is decimal)
		{
			// Decimal values use the invariant culture, so the decimal separator does not change
			// with the machine's locale.
			string text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			}
			writer.WriteEndElement();
		}
		else if (value is int)
		{
			string text = NumberFormatter3.ameb((int)value);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			}
			writer.WriteEndElement();
		}
		else if (value is DateTime)
		{
			string text = ((DateTime)value).ToString(RecordTableEnumerator.b("", 14), CultureInfo.InvariantCulture);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			}
			writer.WriteEndElement();
		}
		else if (value is bool)
		{
			// A bool value selects one of two fixed strings.
			string text = (bool)value ? RecordTableEnumerator.b("", 14) : RecordTableEnumerator.b("", 14);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Does the same job as WriteSharedItem for range items, with a different set of types. It
	/// handles string, which is written unchanged, plus double, int, short, DateTime and bool. It
	/// has no decimal case, so a decimal value writes nothing.
	/// </summary>
	private void WriteItem(XmlTextWriter writer, object item)
	{
		if (item == null)
		{
			return;
		}
		CellEntry entry = (CellEntry)item;
		object value = entry.lnh;
		bool flagged = entry.lni;
		if (value == null)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 6), null);
		}
		else if (value is string)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), (string)value);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
		else if (value is double)
		{
			string text = NumberFormatter3.amcm((double)value);
			writer.WriteStartElement(RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
		else if (value is int)
		{
			string text = NumberFormatter3.ameb((int)value);
			writer.WriteStartElement(RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
		else if (value is short)
		{
			string text = NumberFormatter3.amcm((short)value);
			writer.WriteStartElement(RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
		else if (value is DateTime)
		{
			string text = ((DateTime)value).ToString(RecordTableEnumerator.b("", 6), CultureInfo.InvariantCulture);
			writer.WriteStartElement(RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
		else if (value is bool)
		{
			string text = (bool)value ? RecordTableEnumerator.b("", 6) : RecordTableEnumerator.b("", 6);
			writer.WriteStartElement(RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
			if (flagged)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one column element. When apgx() is non-null, the column gets two attributes and no
	/// inner items element, and cacheData.alau is pointed at it. Because every matching column
	/// overwrites alau, alau ends up as the last such column. Otherwise an inner element is written
	/// with flag attributes and the shared items. The range, if any, is written after the inner
	/// element is closed, so it becomes a sibling of that element and not its child.
	/// </summary>
	private void WriteColumn(XmlTextWriter writer, ColumnDefinition column)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 15));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), column.apgh);
		if (column.apgx() != null)
		{
			cacheData.alau = column;
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), NumberFormatter3.amei(column.apgx()));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
		}
		else
		{
			if (column.apgs)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 15));
			// When apht() is true, only the aphj/aphf pair and two fixed attributes are written.
			// The else branch tests the rest of the column flags.
			if (column.apht())
			{
				if (column.aphj())
				{
					// aphf is read here, before the scan further down can change it. A scan in
					// this call therefore affects later readers of aphf, not this attribute.
					if (!column.aphf())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
					}
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
			}
			else
			{
				if (!column.aphq())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				if (column.aphj())
				{
					if (!column.aphf())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
					}
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				if (!column.aphi())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				if (column.aphd())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				if (column.apgz())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				if (column.aphc())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
					// Sets aphf(true) and then checks the int and double entries in apgj. The
					// first entry whose formatted text contains '.' sets aphf(false) and
					// aphh(true) and ends the scan. For example, with entries 4 and 7 formatted
					// without a dot, aphf stays true. Every element of apgj must be a CellEntry
					// for the foreach cast to succeed.
					if (column.apgj != null)
					{
						column.aphf(true);
						foreach (CellEntry entry in column.apgj)
						{
							if (!(entry.lnh is int) && !(entry.lnh is double))
							{
								continue;
							}
							string text = entry.lnh is int ? NumberFormatter3.ameb((int)entry.lnh) : NumberFormatter3.amcm((double)entry.lnh);
							if (text.IndexOf('.') != -1)
							{
								column.aphf(false);
								column.aphh(true);
								break;
							}
						}
					}
				}
				if (column.aphe())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
				if (column.apgt)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				}
			}
			if (column.apgj != null)
			{
				// The count attribute has to be written before any item element, because
				// attributes can only be added while the start tag is still open.
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), NumberFormatter3.ameb(column.apgj.Count));
				foreach (object item in column.apgj)
				{
					WriteSharedItem(writer, item);
				}
			}
			writer.WriteEndElement();
		}
		if (column.apgq != null)
		{
			WriteColumnRange(writer, column);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The values elv and elu are written only when they are not -1, so -1 means "omit". If elz is
	/// present, its strings are written as a list. Otherwise, if elm is present, a grouping element
	/// is written with its settings. The items in elm are written whenever elm is non-null, even
	/// when the elz branch was taken.
	/// </summary>
	private void WriteColumnRange(XmlTextWriter writer, ColumnDefinition column)
	{
		SxRng range = column.apgq;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		if (range.elv != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.ameb(range.elv));
		}
		if (range.elu != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.ameb(range.elu));
		}
		if (range.elz != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.ameb(range.elz.Count));
			for (int i = 0; i < range.elz.Count; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 2));
				// Every element of elz must be a string, or the cast throws.
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), (string)range.elz[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		else if (range.elm != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.amcm(range.ell));
			if (range.elk)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
			}
			if (range.elj)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
			}
			// ell, truncated to int, chooses the format of the bounds. When it is 0, elq and els
			// are written through amcm. Any other value writes elo and elp as dates, using a
			// format string and the invariant culture.
			if ((int)range.ell == 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.amcm(range.elq));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.amcm(range.els));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), range.elo.ToString(RecordTableEnumerator.b("", 2), CultureInfo.InvariantCulture));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), range.elp.ToString(RecordTableEnumerator.b("", 2), CultureInfo.InvariantCulture));
			}
			// elt is written only when it differs from exactly 1.
			if (range.elt != 1d)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), NumberFormatter3.amcm(range.elt));
			}
			writer.WriteEndElement();
		}
		if (range.elm != null)
		{
			WriteRangeItems(writer, range);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the count of elm, then one WriteItem element per entry. A null entry still counts
	/// toward that total but writes no element.
	/// </summary>
	private void WriteRangeItems(XmlTextWriter writer, SxRng range)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 4), NumberFormatter3.ameb(range.elm.Count));
		foreach (object item in range.elm)
		{
			WriteItem(writer, item);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Always writes the source element with akzp as an attribute. Only the Worksheet and
	/// Consolidation values add content; any other value leaves the element with just that
	/// attribute.
	/// </summary>
	private void WriteCacheSource(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), NumberFormatter3.amcm(cacheData.akzp));
		if (cacheData.akzp == PivotAxisType.Worksheet)
		{
			WriteWorksheetSource(writer);
		}
		else if (cacheData.akzp == PivotAxisType.Consolidation)
		{
			WriteConsolidation(writer);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The attribute is written only when akzt is false. The page list and range sets are each
	/// written only when their arrays are non-null.
	/// </summary>
	private void WriteConsolidation(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 6));
		if (!cacheData.akzt)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		if (cacheData.akzr != null)
		{
			WritePages(writer);
		}
		if (cacheData.akzs != null)
		{
			WriteRangeSets(writer);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// akzr is a jagged array with one string[] per page. Each page becomes a counted element, and
	/// each string inside it becomes a child element.
	/// </summary>
	private void WritePages(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), NumberFormatter3.ameb(cacheData.akzr.Length));
		for (int i = 0; i < cacheData.akzr.Length; i++)
		{
			string[] page = cacheData.akzr[i];
			WritePage(writer, page);
		}
		writer.WriteEndElement();
	}

	private void WritePage(XmlTextWriter writer, string[] page)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), NumberFormatter3.ameb(page.Length));
		for (int i = 0; i < page.Length; i++)
		{
			string pageItem = page[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), pageItem);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Pairs akzs[i] with akzq[i], so akzq must be non-null and at least as long as akzs, or this
	/// throws.
	/// </summary>
	private void WriteRangeSets(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 18));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 18), NumberFormatter3.ameb(cacheData.akzs.Length));
		for (int i = 0; i < cacheData.akzs.Length; i++)
		{
			int[] pageIndexes = cacheData.akzs[i];
			WriteRangeSet(writer, pageIndexes, cacheData.akzq[i]);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the entries of pageIndexes in reverse order, from [3] down to [0], and only those
	/// that exist. Entry [1] is also skipped when it is -1. For example, {5, -1, 2} writes 2 and
	/// then 5. The reference comes from ajeq, using lmp() when it is non-empty and lmq() otherwise.
	/// ajep adds one more attribute.
	/// </summary>
	private void WriteRangeSet(XmlTextWriter writer, int[] pageIndexes, CellFormula formula)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		if (pageIndexes.Length >= 4)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb(pageIndexes[3]));
		}
		if (pageIndexes.Length >= 3)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb(pageIndexes[2]));
		}
		if (pageIndexes.Length >= 2 && pageIndexes[1] != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb(pageIndexes[1]));
		}
		if (pageIndexes.Length >= 1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), NumberFormatter3.ameb(pageIndexes[0]));
		}
		if (formula.ajeq != null)
		{
			if (formula.ajeq.lmp() != null && formula.ajeq.lmp().Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 17), formula.ajeq.lmp());
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 17), formula.ajeq.lmq());
			}
		}
		if (formula.ajep != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), formula.ajep.lfv());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// When akzq is null, the element is written only if alap is non-null, and it then carries just
	/// alap. Otherwise only akzq[0] is used, so an empty akzq array throws. ajeq is preferred over
	/// ajer, and ajer is used only when its lmp() text is non-empty.
	/// </summary>
	private void WriteWorksheetSource(XmlTextWriter writer)
	{
		if (cacheData.akzq == null)
		{
			if (cacheData.alap != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 18));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), cacheData.alap);
				writer.WriteEndElement();
			}
			return;
		}
		CellFormula formula = cacheData.akzq[0];
		writer.WriteStartElement(RecordTableEnumerator.b("", 18));
		if (formula.ajeq != null)
		{
			if (formula.ajeq.lmp() != null && formula.ajeq.lmp().Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), formula.ajeq.lmp());
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), formula.ajeq.lmq());
			}
		}
		else if (formula.ajer != null && formula.ajer.lmp() != null && formula.ajer.lmp().Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), formula.ajer.lmp());
		}
		// The ajep attribute is left out when ajet is set, even if ajep exists.
		if (formula.ajep != null && !formula.ajet)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), formula.ajep.lfv());
		}
		if (formula.ajeu != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), formula.ajeu);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes only attributes, so it must run while the root start tag is open, before any child
	/// element. alaj and akzy are written every time; the other attributes depend on their
	/// conditions.
	/// </summary>
	private void WriteRootAttributes(XmlTextWriter writer)
	{
		// This overload takes a prefix, local name, namespace and value, and here the namespace is
		// null.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
		if (cacheData.akzz != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		if (cacheData.alan != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), NumberFormatter3.ameb(cacheData.alan));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 6), cacheData.alaj);
		if (cacheData.alba())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		// The attribute is written when alaw(1) is false or when akzz is null. Either condition
		// alone is enough.
		if (!cacheData.alaw(1) || cacheData.akzz == null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 6), NumberFormatter3.ameb(cacheData.akzy));
	}
}
