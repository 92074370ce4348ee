/*
 * Writes one CellRecord14 and the lists, rules and layout data it exposes as an XML document on an
 * XmlTextWriter that the caller supplies. WriteWorksheet is the only method besides the
 * constructor that can be called from outside. It starts the document and the root element, then
 * calls fifteen section writers in a fixed order. Each writer reads part of the shared _book and
 * adds at most one child of the root, and most skip their section when the source is null or
 * empty. Helpers are shared between sections: WriteIndexItem serves two int[] lists, WriteFormat
 * serves rule formats and entry cells, and WriteEntryFunction serves entries and groups. All
 * element and attribute names come from RecordTableEnumerator.b calls, and most numbers are
 * rendered through CodeTranslator.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Keeps no state besides the two constructor arguments. Each WriteWorksheet call starts a new
/// document on the writer it is given and reads _book again.
/// </summary>
internal class SheetXmlWriter6
{
	/// <summary>
	/// Source of every value written. Only the constructor assigns it.
	/// </summary>
	private CellRecord14 _book;
	/// <summary>
	/// Written as given, as the second attribute of the root element, by WriteDefinition, and used
	/// nowhere else.
	/// </summary>
	private string _strOfficeXMLVersion;
	/// <summary>
	/// Stores both arguments without checks. A null book shows up only when WriteWorksheet first
	/// dereferences it inside WriteDefinition.
	/// </summary>
	internal SheetXmlWriter6(CellRecord14 book, string version)
	{
		this._book = book;
		this._strOfficeXMLVersion = version;
	}

	internal void WriteWorksheet(XmlTextWriter textWriter)
	{
		// Each method passes its own fixed valueID to RecordTableEnumerator.b for every name it
		// looks up.
		int valueID = 14;
		// Passing true makes the XML declaration carry standalone="yes".
		textWriter.WriteStartDocument(true);
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		// The root gets one attribute here, with the CodeTranslator.angr value. WriteDefinition
		// adds the rest of the root attributes.
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angr);

		// WriteDefinition, and WriteDefaultIndex inside it, write attributes directly on the root.
		// XmlTextWriter throws InvalidOperationException if an attribute comes after element
		// content, so this call must run before any section that starts a child element. Each
		// later call adds at most one direct child of the root, in this order.
		WriteDefinition(textWriter);
		WriteLocation(textWriter);
		WriteEntries(textWriter);
		WriteFooters(textWriter);
		WriteColumnIndexes(textWriter);
		WriteHeaders(textWriter);
		WriteColumnFields(textWriter);
		WriteSummaries(textWriter);
		WriteGroups(textWriter);
		WriteFieldInfos(textWriter);
		WriteSuffix(textWriter);
		WriteRules(textWriter);
		WriteState(textWriter);
		WriteColumnLayout(textWriter);
		WriteFilter(textWriter);

		// Closes the root element. WriteEndDocument then closes anything still left open.
		textWriter.WriteEndElement();

		textWriter.WriteEndDocument();
		// The writer is flushed but not closed, so the caller still owns it and its underlying
		// stream.
		textWriter.Flush();
	}

	/// <summary>
	/// Writes nothing when _book.Count is zero. Otherwise it writes that count as an attribute,
	/// followed by the Suffix text.
	/// </summary>
	private void WriteSuffix(XmlTextWriter textWriter)
	{
		int valueID = 15;
		int count = _book.Count;
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		// WriteRaw bypasses escaping, so Suffix has to be well-formed XML text already, or the
		// whole document becomes malformed.
		textWriter.WriteRaw(_book.Suffix);
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one child per group entry, built from the entry's qmy Cell. adll, adlg and adlh are
	/// written for every group. adlo is written only when non-null, adle only when non-zero, and
	/// adli only when positive.
	/// </summary>
	private void WriteGroups(XmlTextWriter textWriter)
	{
		int valueID = 6;
		EntryList groups = _book.Groups();
		int count = groups.Count();
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			CellEntry3 entry = groups.aqtp(i);
			Cell cell = entry.qmy;
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			if (cell.adlo() != null)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), cell.adlo());
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cell.adll.qoe()));
			if ((int)cell.adle != 0)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(cell.adle));
			// adlf values 9 through 14 inclusive are not written as an attribute; the group
			// instead gets a nested element from WriteEntryFunction. Examples: adlf 11 gives no
			// function-name attribute but a nested element; adlf 3 gives the ToFunctionName(3)
			// attribute and no nested element; adlf 0 gives neither.
			bool hasFunction = (int)cell.adlf >= 9 && (int)cell.adlf <= 14;
			if ((int)cell.adlf != 0 && !hasFunction)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.ToFunctionName(cell.adlf));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cell.adlg));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cell.adlh));
			if (cell.adli > 0)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(cell.adli));
			// This call must stay after every attribute of this group element, because opening the
			// nested element ends the attribute phase.
			if (hasFunction)
				WriteEntryFunction(textWriter, entry);
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Each summary entry writes qnj through anil without a cast, plus fields of its qmz object.
	/// ofg is left out when it equals 32765, and ofj and ofk are written only when non-null.
	/// </summary>
	private void WriteSummaries(XmlTextWriter textWriter)
	{
		int valueID = 10;
		EntryList summaries = _book.Summaries();
		int count = summaries.Count();
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			CellEntry3 entry = summaries.aqtp(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(entry.qnj));
			if (entry.qmz.ofg != 32765)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(entry.qmz.ofg));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(entry.qmz.ofi));
			if (entry.qmz.ofj != null)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), entry.qmz.ofj);
			if (entry.qmz.ofk != null)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), entry.qmz.ofk);
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one child per footer entry, with a single attribute taken from qnj cast to short.
	/// Only the low 16 bits survive that cast, so a qnj of 70000 is written as 4464.
	/// </summary>
	private void WriteFooters(XmlTextWriter textWriter)
	{
		int valueID = 10;
		EntryList footers = _book.Footers();
		int count = footers.Count();
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			CellEntry3 entry = footers.aqtp(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw((short)entry.qnj));
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Same shape as WriteFooters but reads _book.Headers(). Its section appears after the column
	/// index section in the output, not next to the footers.
	/// </summary>
	private void WriteHeaders(XmlTextWriter textWriter)
	{
		int valueID = 10;
		EntryList headers = _book.Headers();
		int count = headers.Count();
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			CellEntry3 entry = headers.aqtp(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw((short)entry.qnj));
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// A null list and an empty list both produce no output. Every element must be an int[] laid
	/// out the way WriteIndexItem reads it.
	/// </summary>
	private void WriteColumnIndexes(XmlTextWriter textWriter)
	{
		int valueID = 12;
		ArrayList indexes = _book.ColumnIndexes;
		if (indexes == null)
			return;
		int count = indexes.Count;
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			int[] item = (int[])indexes[i];
			WriteIndexItem(textWriter, item);
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Reads a packed int[] record. item[0] is written as an attribute and is also the first loop
	/// position, item[1] is a CellKind4 code, item[2] is the exclusive loop end, item[3] is a bit
	/// field, and values from item[4] on are indexed by position. When item[2] is greater than
	/// item[0], the array needs at least item[2] + 4 elements, or the loop throws
	/// IndexOutOfRangeException.
	/// </summary>
	private void WriteIndexItem(XmlTextWriter textWriter, int[] item)
	{
		int valueID = 11;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		if (item[1] != 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.FormatCode((CellKind4)item[1]));
		// Takes bits 1 through 8 of item[3] (mask 510) and shifts them down by one. For example,
		// item[3] = 6 gives 6 & 510 = 6, then 3. item[3] = 513 gives 0, so no attribute is
		// written. Bit 0 and bits above 8 are ignored.
		int repeat = (item[3] & 510) >> 1;
		if (repeat != 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(repeat));
		if (item[0] != 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(item[0]));
		// Writes children for positions item[0] up to item[2] - 1. For example, item = {1, 0, 3,
		// 0, 7, 8, 0} writes two children: item[5] = 8 gives an attribute of 8, and item[6] = 0
		// gives an empty child with no attribute. No child is written when item[2] <= item[0].
		if (item[2] > 0)
		{
			for (int i = item[0]; i < item[2]; i++)
			{
				textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
				if (item[4 + i] != 0)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(item[4 + i]));
				textWriter.WriteEndElement();
			}
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Reuses WriteIndexItem for _book.ColumnFields and skips null or empty lists the same way
	/// WriteColumnIndexes does. Only the source list and the valueID passed to
	/// RecordTableEnumerator.b differ.
	/// </summary>
	private void WriteColumnFields(XmlTextWriter textWriter)
	{
		int valueID = 19;
		ArrayList fields = _book.ColumnFields;
		if (fields == null)
			return;
		int count = fields.Count;
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			int[] item = (int[])fields[i];
			WriteIndexItem(textWriter, item);
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one element per SheetCursor returned by layout.adly(i). position, parent (formatted
	/// by CellHelper.fzl), marker, extra and length are written for every cursor. tag, axab and
	/// axac are written only when non-null, and axad only when it is not -1.
	/// </summary>
	private void WriteColumnLayout(XmlTextWriter textWriter)
	{
		int valueID = 12;
		ColumnLayout layout = _book.ColumnLayout;
		if (layout == null)
			return;
		int count = layout.Count;
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			SheetCursor cursor = layout.adly(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cursor.position));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CellHelper.fzl(cursor.parent));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cursor.marker));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cursor.extra));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cursor.length));
			if (cursor.tag != null)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), cursor.tag);
			if (cursor.axab != null)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), cursor.axab);
			if (cursor.axac != null)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), cursor.axac);
			if (cursor.axad != -1)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(cursor.axad));
			// WriteParts receives the writer while this cursor element is still open, so whatever
			// it emits goes inside the element. The cursor's own attributes therefore have to be
			// written before this call.
			SheetXmlWriter5.WriteParts(textWriter, cursor.cursor);
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one CellFormat2 as an element made of flag and code attributes, followed by an
	/// optional band list. It is used for each format of a rule and for an entry's qmv format.
	/// WriteFieldInfos has its own variant of this logic.
	/// </summary>
	private void WriteFormat(XmlTextWriter textWriter, CellFormat2 format)
	{
		int valueID = 10;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		// aooy() only picks which value is written. The attribute is present either way, as is the
		// aoon code that follows it.
		if (format.aooy())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(format.aoon));
		// aopd() selects at most one attribute: 2, 4, 1 and 8 each have their own branch. Any
		// other result, such as 0 or 3, writes nothing.
		if (format.aopd() == 2)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else if (format.aopd() == 4)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else if (format.aopd() == 1)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else if (format.aopd() == 8)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (format.aoow)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!format.aoox())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// aooo of 255 writes nothing and 254 writes a fixed value. Any other value is written as a
		// number through angw, so aooo 12 gives angw(12).
		if (format.aooo != 255)
		{
			if (format.aooo == 254)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			else
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(format.aooo));
		}
		if (format.aopc())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (format.aopb())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (format.aooz())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// Copies aoos, aoot, aoou and aoov into a CellBounds as Left, aeer, aees and Bottom, and
		// angx renders them as one attribute. Nothing is written when aopf() is false.
		if (format.aopf())
		{
			CellBounds bounds = default(CellBounds);
			bounds.Left = format.aoos;
			bounds.aeer = format.aoot;
			bounds.aees = format.aoou;
			bounds.Bottom = format.aoov;
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angx(bounds));
		}
		// Only aope() results 0 through 6 produce an attribute. Any other result adds nothing.
		switch (format.aope())
		{
			case 0:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
			case 1:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
			case 2:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
			case 3:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
			case 4:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
			case 5:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
			case 6:
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				break;
		}
		// The band list is optional: an empty aoor writes no child at all, rather than a list with
		// a zero count.
		if (format.aoor.Count > 0)
		{
			int bandCount = format.aoor.Count;
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(bandCount));
			for (int i = 0; i < format.aoor.Count; i++)
			{
				Band band = (Band)format.aoor[i];
				textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
				// Casting through short keeps only the low 16 bits and sign-extends them before
				// the uint conversion, in the default unchecked context. An integer result of
				// 65534 becomes -2 and is written as 4294967294, while 100 stays 100.
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw((uint)(short)band.jvo()));
				if (band.jvc)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvb)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvg)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.juz)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvd)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jve)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvf)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvi)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvh)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jva)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvk)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				if (band.jvj)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				// Unlike the other band flags, this attribute is written when jvp() is false.
				if (!band.jvp())
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				// The jux count is written as an attribute of the band, and then each index value
				// gets its own child element.
				int indexCount = band.jux.Count;
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(indexCount));
				for (int j = 0; j < indexCount; j++)
				{
					textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil((int)band.jux[j]));
					textWriter.WriteEndElement();
				}
				textWriter.WriteEndElement();
			}
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Derives a fallback rule number from the other content of the workbook. It starts at 1, adds
	/// one for each record of each table in sheet.lrl(), adds one for each Evaluator entry of each
	/// record in sheet.lmn, and then subtracts one. For example, tables with 3 and 2 records plus
	/// lmn records holding 4 entries give 1 + 5 + 4 - 1 = 9. Without tkz it returns 1. With a null
	/// lmn it returns before the subtraction, which gives 6 for the same tables.
	/// </summary>
	private int CountRuleIndex()
	{
		int index = 1;
		Worksheet2 sheet = _book.Book.tkz;
		if (sheet == null)
			return index;
		for (int i = 0; i < _book.Book.tkz.lrl().Count; i++)
		{
			RecordTable table = sheet.lrl().aphq(i);
			for (int j = 0; j < table.RecordCount(); j++)
			{
				index++;
			}
		}
		if (sheet.lmn == null)
			return index;
		for (int i = 0; i < sheet.lmn.Count; i++)
		{
			CellRecord14 record = sheet.lmn.tlb(i);
			// Records in lmn that have no Evaluator add nothing to the number.
			if (record.Evaluator == null)
				continue;
			for (int j = 0; j < record.Evaluator.Count; j++)
			{
				index++;
			}
		}
		index--;
		return index;
	}

	/// <summary>
	/// Writes nothing when the Evaluator is null or empty. Each rule element gets a number, an
	/// optional adlt attribute, and a nested list holding every format in adlr, each written by
	/// WriteFormat.
	/// </summary>
	private void WriteRules(XmlTextWriter textWriter)
	{
		int valueID = 7;
		RuleCollection3 rules = _book.Evaluator;
		if (rules == null)
			return;
		if (rules.Count == 0)
			return;
		// Computed once, before the loop, so every rule whose adls is 0 gets this same number.
		int ruleIndex = CountRuleIndex();
		int count = rules.Count;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			CellBlockRecord rule = rules.GetEntry(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			if (rule.adls != 0)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(rule.adls));
			else
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(ruleIndex));
			// adlt is left out when it equals AlignmentKind3 value 2. Any other value is written
			// through CellHelper.fzj.
			if (rule.adlt != (AlignmentKind3)2)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CellHelper.fzj(rule.adlt));
			// The format list element is written even when adlr is empty; it then carries a count
			// of 0.
			int formatCount = rule.adlr.Count;
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(formatCount));
			for (int j = 0; j < formatCount; j++)
			{
				CellFormat2 format = (CellFormat2)rule.adlr[j];
				WriteFormat(textWriter, format);
			}
			textWriter.WriteEndElement();
			// Two closes: the first ends the format list and the second ends the rule element.
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Each CellNode becomes an element with optional attributes and a nested element describing
	/// its afqv format. The first attribute is written when afqt is 0, and afqu is written when it
	/// is not -1. The format part follows WriteFormat except in three places: only aope() values 3
	/// through 6 write an attribute, the band has no jvp() flag, and a jux value of 32767 is
	/// written differently.
	/// </summary>
	private void WriteFieldInfos(XmlTextWriter textWriter)
	{
		int valueID = 3;
		EntryList2 infos = _book.FieldInfos;
		int count = infos.Count;
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < infos.Count; i++)
		{
			CellNode node = infos.afqy(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			if (node.afqt == 0)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (node.afqu != -1)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(node.afqu));
			CellFormat2 format = node.afqv;
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			if (format.aooy())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			else
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(format.aoon));
			if (format.aopd() == 2)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			else if (format.aopd() == 4)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			else if (format.aopd() == 1)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			else if (format.aopd() == 8)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (format.aoow)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (!format.aoox())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (format.aooo != 255)
			{
				if (format.aooo == 254)
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
				else
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(format.aooo));
			}
			if (format.aopc())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (format.aopb())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (format.aooz())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (format.aopf())
			{
				CellBounds bounds = default(CellBounds);
				bounds.Left = format.aoos;
				bounds.aeer = format.aoot;
				bounds.aees = format.aoou;
				bounds.Bottom = format.aoov;
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angx(bounds));
			}
			switch (format.aope())
			{
				case 3:
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					break;
				case 4:
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					break;
				case 5:
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					break;
				case 6:
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					break;
			}
			if (format.aoor.Count > 0)
			{
				int bandCount = format.aoor.Count;
				textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(bandCount));
				for (int j = 0; j < format.aoor.Count; j++)
				{
					Band band = (Band)format.aoor[j];
					textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw((uint)(short)band.jvo()));
					if (band.jvc)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvb)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvg)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.juz)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvd)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jve)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvf)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvi)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvh)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jva)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvk)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					if (band.jvj)
						textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
					int indexCount = band.jux.Count;
					textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(indexCount));
					for (int k = 0; k < indexCount; k++)
					{
						textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
						// A jux entry of 32767 is written as 1048832. Every other value is written
						// as it is.
						if ((int)band.jux[k] != 32767)
							textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil((int)band.jux[k]));
						else
							textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(1048832));
						textWriter.WriteEndElement();
					}
					textWriter.WriteEndElement();
				}
				textWriter.WriteEndElement();
			}
			// Closes the format element opened before the aooy() test, then the node element.
			textWriter.WriteEndElement();
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// This element is written every time. The Text attribute is left out when the text is null or
	/// empty. Each of the five boolean getters chooses between two fixed values, so those five
	/// attributes are always present.
	/// </summary>
	private void WriteState(XmlTextWriter textWriter)
	{
		int valueID = 13;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		if (_book.Text() != null && _book.Text().Length != 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Text());
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Visible() ? RecordTableEnumerator.b("", valueID) : RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Dirty() ? RecordTableEnumerator.b("", valueID) : RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Hidden() ? RecordTableEnumerator.b("", valueID) : RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Collapsed() ? RecordTableEnumerator.b("", valueID) : RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Filtered() ? RecordTableEnumerator.b("", valueID) : RecordTableEnumerator.b("", valueID));
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Returns the count that WriteEntryItems announces. It is the number of qmu items, plus one
	/// when qns() is true. Otherwise, unless qno(0) holds, it adds the number of set bits among
	/// bits 1 to 13 of qms.atcs. For example, 4 items with qns() false, qno(0) false and atcs = 6
	/// (bits 1 and 2 set) give 6.
	/// </summary>
	private int CountEntryItems(CellEntry3 entry)
	{
		int count = entry.qmu.Count();
		if (entry.qns())
		{
			count++;
			return count;
		}
		if (entry.qno((BorderEdges2)0))
			return count;
		ushort bits = entry.qms.atcs;
		// Bits 0, 14 and 15 are never counted. This range must match the loop in WriteEntryItems
		// so that the announced count covers the edge children written there.
		for (int i = 1; i < 14; i++)
		{
			if ((bits >> i & 1) != 0)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Tests twelve BorderEdges2 values through entry.qno and writes one attribute for each that
	/// holds. They appear in the output in this order: 0, 2, 4, then 128 through 2048, then 8
	/// through 64.
	/// </summary>
	private void WriteEdgeFlags(XmlTextWriter textWriter, CellEntry3 entry)
	{
		int valueID = 8;
		if (entry.qno((BorderEdges2)0))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)2))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)4))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)128))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)256))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)512))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)1024))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)2048))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)8))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)16))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)32))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qno((BorderEdges2)64))
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
	}

	/// <summary>
	/// True for _book.Kind() values 12 through 16 and 18. Value 17 and every other value give
	/// false. Only the first entry in WriteEntryAttributes consults this.
	/// </summary>
	private bool IsGroupedKind()
	{
		int kind = (int)_book.Kind();
		return kind == 12 || kind == 13 || kind == 14 || kind == 15 || kind == 16 || kind == 18;
	}

	/// <summary>
	/// Writes all attributes of one entry element, and must finish before WriteEntryItems or any
	/// other child is started. index is the entry's position in _book.Entries() and matters only
	/// when it is 0.
	/// </summary>
	private void WriteEntryAttributes(XmlTextWriter textWriter, CellEntry3 entry, int index)
	{
		int valueID = 14;
		if ((int)entry.qnc != 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.FormatFillPattern(entry.qnc));
		if (entry.qoa())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// When qof() is false, one extra attribute is written unconditionally between the qpq()
		// and qpl() checks. When qof() is true, only those two checks apply.
		if (entry.qof())
		{
			if (!entry.qpq())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (!entry.qpl())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		else
		{
			if (!entry.qpq())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (!entry.qpl())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		if (entry.qne)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!entry.qoy())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qoq())
		{
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (!entry.qpd())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		// The first entry takes this attribute from the book's kind through IsGroupedKind. Every
		// later entry takes it from its own qpa().
		if (index != 0)
		{
			if (entry.qpa())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		else
		{
			if (IsGroupedKind())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		if (entry.qow())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// qoq() gates two separate things: the earlier attribute, with its companion when qpd() is
		// false, and this qpe() value. The qpe() value is left out when it equals 10.
		if (entry.qoq())
		{
			short sortValue = (short)entry.qpe();
			if (sortValue != 10)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(sortValue));
		}
		if (entry.qnd)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// qoz() also decides, in WriteEntries, whether the cell format child is written. Here
		// qpb() picks one of two values.
		if (entry.qoz())
		{
			string value = entry.qpb() ? RecordTableEnumerator.b("", valueID) : RecordTableEnumerator.b("", valueID);
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), value);
		}
		// Zero counts as a value here: a qog() of 0 is written, and only negative results are
		// skipped. wdq, by contrast, is written only when it is positive.
		if (entry.qog() >= 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(entry.qog()));
		if (entry.qmt.wdq > 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angw(entry.qmt.wdq));
		if (entry.qok() != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), entry.qok());
		if (entry.qox())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!entry.qoo())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!entry.qom())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!entry.qop())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!entry.qor())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!entry.qon())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (entry.qnf)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		WriteEdgeFlags(textWriter, entry);
	}

	/// <summary>
	/// Wraps WriteFormat(entry.qmv) in one more element. WriteEntries calls it only when qoz() is
	/// true and qpc() is not negative.
	/// </summary>
	private void WriteEntryCell(XmlTextWriter textWriter, CellEntry3 entry)
	{
		int valueID = 16;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		WriteFormat(textWriter, entry.qmv);
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the count from CountEntryItems, then one child per qmu item, then either a single
	/// extra child when qns() is true or one child per set edge bit. A null or empty qmu writes
	/// nothing at all, even when edge bits are set.
	/// </summary>
	private void WriteEntryItems(XmlTextWriter textWriter, CellEntry3 entry)
	{
		int valueID = 15;
		ElementList items = entry.qmu;
		if (items == null)
			return;
		if (items.Count() == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		int count = CountEntryItems(entry);
		int limit = 0;
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		// The extra qns() child is already part of count, so the item loop stops one short, and
		// limit is then capped at the real item count. For example, 5 items with qns() true give a
		// count of 6 and a limit of 5. 5 items with two edge bits and qns() false give a count of
		// 7, capped to 5.
		if (entry.qns())
			limit = count - 1;
		else
			limit = count;
		limit = Math.Min(limit, items.Count());
		for (int i = 0; i < limit; i++)
		{
			CellReference2 item = items.qmp(i);
			// Items whose oga() is -1 produce no child. For every other item, oga() is written as
			// a numeric attribute.
			if (item.oga() == -1)
				continue;
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			if (item.Text != null && item.Text.Length > 0)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), item.Text);
			if (item.ogb())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (item.ogd())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (item.oge())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (item.ogg())
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (item.IsHidden)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			if (item.IsDirty)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(item.oga()));
			if (item.IsReadOnly)
				textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
			textWriter.WriteEndElement();
		}
		// qns() takes precedence over the edge bits, as it does in CountEntryItems. qno(0)
		// suppresses the edge children just as it suppresses their count.
		if (entry.qns())
		{
			WriteSingleAttribute(textWriter, RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		else if (!entry.qno((BorderEdges2)0))
		{
			ushort bits = entry.qms.atcs;
			for (int i = 1; i < 14; i++)
			{
				if ((bits >> i & 1) != 0)
				{
					// Bit i maps back to the BorderEdges2 value 1 << i; for example, bit 3 gives
					// 8. The name from FormatBorderEdges becomes the value of a
					// WriteSingleAttribute child.
					BorderEdges2 edge = (BorderEdges2)(1 << i);
					string edgeName = CodeTranslator.FormatBorderEdges(edge);
					WriteSingleAttribute(textWriter, RecordTableEnumerator.b("", valueID), edgeName);
				}
			}
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Each entry is written in this order: attributes, item list, the optional cell format (when
	/// qoz() is true and qpc() &gt;= 0), then the optional function element (when qou() is true).
	/// Attributes come first because every later call opens child elements.
	/// </summary>
	private void WriteEntries(XmlTextWriter textWriter)
	{
		int valueID = 0;
		EntryList entries = _book.Entries();
		int count = entries.Count();
		if (count == 0)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(count));
		for (int i = 0; i < count; i++)
		{
			CellEntry3 entry = entries.aqtp(i);
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			WriteEntryAttributes(textWriter, entry, i);
			WriteEntryItems(textWriter, entry);
			if (entry.qoz() && entry.qpc() >= 0)
				WriteEntryCell(textWriter, entry);
			if (entry.qou())
				WriteEntryFunction(textWriter, entry);
			textWriter.WriteEndElement();
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing unless at least one of AllowFilter, IsSnapped(), Label or Caption is set.
	/// Otherwise it writes three nested elements. The middle one carries Label2 and
	/// CodeTranslator.angu, and the innermost gets one attribute for each condition that holds.
	/// </summary>
	private void WriteFilter(XmlTextWriter textWriter)
	{
		int valueID = 14;
		if (!_book.AllowFilter && !_book.IsSnapped() && _book.Label == null && _book.Caption == null)
			return;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Label2);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angu);
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		if (_book.AllowFilter)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsSnapped())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.Label != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Label);
		if (_book.Caption != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Caption);
		textWriter.WriteEndElement();
		textWriter.WriteEndElement();
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes an outer element and an inner one carrying qni and CodeTranslator.angu. When qng is
	/// true, a third element gets a fixed value. Otherwise, when qmy.adlf is non-zero, the third
	/// element gets ToFunctionName(adlf). qng takes precedence over adlf.
	/// </summary>
	private void WriteEntryFunction(XmlTextWriter textWriter, CellEntry3 entry)
	{
		int valueID = 18;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), entry.qni);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angu);
		if (entry.qng)
		{
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		else if ((int)entry.qmy.adlf != 0)
		{
			textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.ToFunctionName(entry.qmy.adlf));
		}
		textWriter.WriteEndElement();
		textWriter.WriteEndElement();
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Wraps a single name and value in an element of its own. WriteEntryItems uses it for the
	/// qns() child and for each edge child.
	/// </summary>
	private void WriteSingleAttribute(XmlTextWriter textWriter, string name, string value)
	{
		int valueID = 8;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(name, value);
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// This element is written every time. Besides angx of gcz(), it writes three offsets floored
	/// at zero. Only when summaries exist does it add their count and a fixed value.
	/// </summary>
	private void WriteLocation(XmlTextWriter textWriter)
	{
		int valueID = 7;
		textWriter.WriteStartElement(RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.angx(_book.gcz()));
		// Each offset is a difference floored at 0. FirstIndex 5 with BaseRow 3 gives 2, while
		// FirstIndex 2 with BaseRow 3 gives 0. The third offset subtracts EndRow from ColumnOffset
		// the same way.
		int firstHeaderRow = _book.FirstIndex - _book.BaseRow > 0 ? _book.FirstIndex - _book.BaseRow : 0;
		int firstDataRow = _book.BaseIndex - _book.BaseRow > 0 ? _book.BaseIndex - _book.BaseRow : 0;
		int firstDataCol = _book.ColumnOffset - _book.EndRow > 0 ? _book.ColumnOffset - _book.EndRow : 0;
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(firstHeaderRow));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(firstDataRow));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(firstDataCol));
		if (_book.Summaries().Count() > 0)
		{
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(_book.Summaries().Count()));
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		}
		textWriter.WriteEndElement();
	}

	/// <summary>
	/// Adds up to two attributes to the root, called from WriteDefinition while the root still
	/// accepts attributes. It writes only the flag attribute when lvr holds one item or none, or
	/// when Default() returns null.
	/// </summary>
	private void WriteDefaultIndex(XmlTextWriter textWriter)
	{
		int valueID = 17;
		bool writeFlag = true;
		int index = -1;
		if (_book.FieldSet.lvr.Count() > 1)
		{
			CellEntry3 entry = _book.Default();
			if (entry != null)
			{
				index = entry.qoh();
				ContentKind2 kind = entry.qnc;
				// Kind 1 drops the index when it points at the last footer. Kind 2 also suppresses
				// the flag, and drops the index when it points at the last header. For example,
				// with 3 headers and kind 2, a qoh() of 2 writes neither attribute, while a qoh()
				// of 1 writes only the index 1. Any other kind keeps both.
				switch (kind)
				{
					case (ContentKind2)1:
						if (index == _book.Footers().Count() - 1)
							index = -1;
						break;
					case (ContentKind2)2:
						writeFlag = false;
						if (index == _book.Headers().Count() - 1)
							index = -1;
						break;
				}
			}
		}
		if (writeFlag)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (index != -1)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(index));
	}

	/// <summary>
	/// Writes the remaining root attributes and must run before any child of the root. Most
	/// attributes are conditional flags read from _book, and several write a fixed value only when
	/// a getter returns false. IsHidden3, IsGrouped and IsFrozenFlag always write one of two
	/// values.
	/// </summary>
	private void WriteDefinition(XmlTextWriter textWriter)
	{
		int valueID = 6;
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Expression());
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _strOfficeXMLVersion);
		WriteDefaultIndex(textWriter);
		// styleValue starts as one fixed value and is replaced only when Kind() is not 1, in which
		// case GetBuiltInFormatCode's result is also written. The same styleValue then fills the
		// next five attributes.
		string styleValue = RecordTableEnumerator.b("", valueID);
		if (_book.Kind() != (BlockKind2)1)
		{
			int formatCode = CodeTranslator.GetBuiltInFormatCode(_book.Kind());
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(formatCode));
			styleValue = RecordTableEnumerator.b("", valueID);
		}
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), styleValue);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), styleValue);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), styleValue);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), styleValue);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), styleValue);
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.FieldSet.lvw);
		// Caption2 and Title2 are skipped only when they equal the empty string.
		if (_book.Caption2() != "")
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Caption2());
		// The condition checks Bits and Bits.ambs, but the value written comes from Name2().
		if (_book.Bits != null && _book.Bits.ambs != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Name2());
		if (_book.IsReadOnly())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.Title2() != "")
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.Title2());
		if (_book.IsHidden3())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.get_Expanded())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsEnabled)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsLocked2)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsMoveable())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsAnchoredFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsGrouped())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsFixed())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.get_Level() > 0)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(_book.get_Level()));
		if (_book.get_FlagState() == (ValueKind3)1)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.HasShadow())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsSelected())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsLocked3())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsHighlighted())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsVisible2())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsSizeable())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.get_Protected())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.get_Locked())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsVisible)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsCompressed)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsPrinted())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// These three pair a condition with a separate value: IsHidden gates Level, IsSorted gates
		// Version, and Slot is written unless it is -1.
		if (_book.IsHidden)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(_book.Level));
		if (_book.IsSorted)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(_book.Version));
		if (_book.Slot != -1)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), CodeTranslator.anil(_book.Slot));
		if (_book.IsLocked)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.get_Description() != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Description());
		if (_book.get_Name() != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Name());
		if (_book.get_Title() != null)
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), _book.get_Title());
		if (!_book.IsTransparentFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (!_book.IsLinkedFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsFrozenFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		else
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsDisplayedFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsEnabledFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsMarkedFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		if (_book.IsActiveFlag())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
		// IsSnapped() is also one of the four conditions that make WriteFilter produce its
		// section.
		if (_book.IsSnapped())
			textWriter.WriteAttributeString(RecordTableEnumerator.b("", valueID), RecordTableEnumerator.b("", valueID));
	}
}
