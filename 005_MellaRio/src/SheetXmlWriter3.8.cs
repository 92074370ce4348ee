/*
 * Writes a sheet's tables and their cell rules out as XML through an XmlTextWriter, with every
 * element and attribute name taken from RecordTableEnumerator.b. WriteRows2 walks each option's
 * cached entries and WriteColumns walks one sheet list. Both open two nested elements, reset the
 * depth field from CountEntries, and pass each table that passes ValidateCells(true) to
 * WriteGroupContent. WriteNode writes one cell as an element: attributes first, then kind-specific
 * children through WriteTextElement, WriteContainer, WriteRecord or WriteChildren. Its extended
 * flag chooses between two layouts, and GetCellReference, ReadValue and WriteEntry supply
 * attribute text or small child elements.
 */
using System.Xml;
internal partial class SheetXmlWriter3 {
	internal  void WriteRows2(XmlTextWriter writer)
	{
		int optionIndex;
		EntryCollection3 entries;
		int entryIndex;
		CellTable table;
		FormatOptions options;
		// With no options the method writes nothing at all.
		if (Sheet.lno().Count == 0) {
			return;
		}
		for (optionIndex = 0; optionIndex < Sheet.lno().Count; optionIndex++) {
			options = Sheet.lno().tkg(optionIndex);
			entries = options.Cache2;
			// An option whose cache is null or empty is skipped before any element is opened, so
			// it leaves no empty wrapper pair behind.
			if (entries == null || entries.Count == 0) {
				continue;
			}
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			// The depth field is recomputed once for each option, before that option's tables are
			// written.
			depth = this.CountEntries();
			for (entryIndex = 0; entryIndex < entries.Count; entryIndex++) {
				table = entries.aqpz(entryIndex).adkz;
				// A table that fails ValidateCells(true) is skipped without output, but the
				// wrapper elements opened above are still closed below.
				if (!table.ValidateCells(true)) {
					continue;
				}
				this.WriteGroupContent(writer, table, true);
			}
			// These two end calls close the inner and outer elements opened at the top of the loop
			// body, in reverse order.
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
	internal  void WriteColumns(XmlTextWriter writer)
	{
		int index;
		CellTable table;
		// Unlike WriteRows2, this writes one wrapper pair for the whole list, so an empty list
		// must return here to avoid an empty pair.
		if (Sheet.lqq().Count == 0) {
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		depth = this.CountEntries();
		for (index = 0; index < Sheet.lqq().Count; index++) {
			table = Sheet.lqq().apgv(index);
			if (!table.ValidateCells(true)) {
				continue;
			}
			this.WriteGroupContent(writer, table, true);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	/// <summary>
	/// Returns the operator text for a cell, or null, and WriteNode reads null as "omit the
	/// attribute". The CellValue kind maps xte through angb and returns null for DataKind.None.
	/// Each of the four text-match kinds returns its own fixed string, and every other kind returns
	/// null.
	/// </summary>
	private  string ReadValue(Cell3 cell)
	{
		RecordKind2 kind;
		kind = cell.xul();
		switch (kind) {
		case RecordKind2.CellValue:
			if (cell.xte == DataKind.None) {
				return null;
			}
			return ValueFormatter.angb(cell.xte);
		case RecordKind2.ContainsText:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case RecordKind2.NotContainsText:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case RecordKind2.BeginsWith:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case RecordKind2.EndsWith:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		default:
			return null;
		}
	}
	private  string GetCellReference(CellTable table)
	{
		int index;
		CellRange4 range;
		int column;
		int row;
		// The row and column start at 16383 and 1048575 so that any range coordinate can only
		// lower them, and with no ranges these starting values are the result.
		column = 16383;
		row = 1048575;
		// Both coordinate pairs of each range are compared, because either member of a pair may be
		// the smaller. For example, ranges spanning rows 4–9 and columns 2–5, and rows 1–3 and
		// columns 7–8, give row 1 and column 2.
		for (index = 0; index < table.ranges.Count; index++) {
			range = (CellRange4) table.ranges[index];
			if (range.aedv < row) {
				row = range.aedv;
			}
			if (range.aedw < row) {
				row = range.aedw;
			}
			if (range.aedy < column) {
				column = range.aedy;
			}
			if (range.aedx < column) {
				column = range.aedx;
			}
		}
		// The row is zero-based, so it is written plus one. In the example above, this produces
		// avfu(2) followed by "2".
		string reference = DateConverter.avfu(column) + ValueFormatter.anhq(row + 1);
		return reference;
	}
	private  void WriteNode(XmlTextWriter writer, Cell3 cell, string name, int priority, bool extended)
	{
		string operatorName;
		string styleId;
		string text;
		string period;
		CellStyleFlags topFlags;
		ComponentRecord average;
		RecordKind2 kind;

		// The kind here comes from xtf, while ReadValue switches on xul(), so the attribute and
		// the operator text may come from different kind values.
		kind = cell.xtf;
		if (extended) {
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		} else {
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), ValueFormatter.angb(kind));
		styleId = cell.xtx();
		// A numeric attribute is chosen from three sources: the style id when xut() holds in
		// extended form, otherwise xuh() when it is nonzero, otherwise the priority argument. For
		// example, xuh() of 0 with priority 3 writes "3".
		if (cell.xut() && extended) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), styleId);
		} else if (cell.xuh() != 0) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5),
				ValueFormatter.anhq(cell.xuh()));
		} else {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5),
				ValueFormatter.anhq(priority));
		}
		// This attribute appears only in the plain form. In the extended form, xui() instead
		// decides the trailing element written at the end of the method.
		if (cell.xui() != -1 && !extended) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5),
				ValueFormatter.anhq(cell.xui()));
		}
		operatorName = this.ReadValue(cell);
		if (operatorName != null) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), operatorName);
		}
		if (cell.xug()) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		switch (kind) {
		case RecordKind2.Top10:
			topFlags = cell.xup();
			if (topFlags.axzf() != 0) {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), ValueFormatter.anhq(topFlags.axzf()));
			}
			if (topFlags.axzh()) {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			if (topFlags.axzg()) {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			break;
		case RecordKind2.ContainsText:
		case RecordKind2.NotContainsText:
		case RecordKind2.BeginsWith:
		case RecordKind2.EndsWith:
			text = cell.xuq();
			// The text attribute is skipped only for text of two or more characters that starts
			// with '='. So "=A1" is skipped, while "=", "abc" and null are written.
			if (text == null || text.Length <= 1 || text[0] != '=') {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), text);
			}
			break;
		case RecordKind2.TimePeriod:
			period = ValueFormatter.angb(cell.xur());
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), period);
			break;
		case RecordKind2.AboveAverage:
			average = cell.xue();
			if (!average.mjc()) {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			if (average.mjb()) {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
			if (average.mjd() != 0) {
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), ValueFormatter.anhq(cell.xue().mjd()));
			}
			break;
		}
		switch (kind) {
		case RecordKind2.CellValue:
		case RecordKind2.Expression:
			this.WriteTextElement(writer, cell.xub(), extended);
			// Only Between and NotBetween write a second value element, taken from xud().
			if (cell.xte == DataKind.Between || cell.xte == DataKind.NotBetween) {
				this.WriteTextElement(writer, cell.xud(), extended);
			}
			break;
		case RecordKind2.ColorScale:
			this.WriteContainer(writer, cell);
			break;
		case RecordKind2.DataBar:
			this.WriteRecord(writer, cell, extended);
			// The plain form adds a string element and reuses the style id read earlier.
			if (!extended) {
				this.WriteStringElement(writer, cell, styleId);
			}
			break;
		case RecordKind2.IconSet:
			this.WriteChildren(writer, cell, extended);
			break;
		default:
			this.WriteTextElement(writer, cell.xub(), extended);
			// In the extended form, the text-match kinds also write their xuq() text as an
			// element, in addition to the attribute at the top.
			if (extended) {
				switch (kind) {
				case RecordKind2.ContainsText:
				case RecordKind2.NotContainsText:
				case RecordKind2.BeginsWith:
				case RecordKind2.EndsWith:
					this.WriteTextElement(writer, cell.xuq(), extended);
					break;
				}
			}
			break;
		}
		if (extended)
		{
			// An xui() of -1 produces an empty element here; any other value has Recorder.afaw
			// write xuk() under that name.
			if (cell.xui() == -1) {
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), "");
			} else {
				Recorder.afaw(writer, cell.xuk(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			}
		}
		writer.WriteEndElement();
	}
	private  void WriteChildren(XmlTextWriter writer, Cell3 cell, bool extended)
	{
		int valueIndex;
		int entryIndex;
		PageCache cache;
		CellValue6 value;
		ColumnBuilder entry;
		cache = cell.xun();
		if (extended) {
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		} else {
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		// Having pages writes a fixed value; otherwise PageSize is formatted with angc.
		if (cell.xun().HasPages()) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		} else {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
				ValueFormatter.angc(cache.PageSize()));
		}
		if (!cache.IsEnabled()) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (cache.IsBusy()) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		// Every request in the cache is written through WriteCellBody with its last flag set to
		// false, in list order.
		for (valueIndex = 0; valueIndex < cache.Requests().Count; valueIndex++) {
			value = cache.Requests().aufd(valueIndex);
			this.WriteCellBody(writer, value, extended, false);
		}
		// Page data entries are written only when the cache has pages and the extended form is in
		// use.
		if (cache.HasPages() && extended) {
			for (entryIndex = 0; entryIndex < cache.PageData.Count; entryIndex++) {
				entry = cache.PageData.bbdd(entryIndex);
				this.WriteEntry(writer, entry);
			}
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes one self-contained element holding kew() formatted by angc and kex() formatted by
	/// anhq.
	/// </summary>
	private  void WriteEntry(XmlTextWriter writer, ColumnBuilder entry)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueFormatter.angc(entry.kew()));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueFormatter.anhq(entry.kex()));
		writer.WriteEndElement();
	}
}
