/*
 * Writes parts of a worksheet as XML through a caller-supplied XmlTextWriter, with element and
 * attribute names taken from RecordTableEnumerator.b. The methods hold no state of their own; they
 * read the shared worksheet, pageState and ahse fields. Most attributes are written only when a
 * value differs from a default, such as a flag that is unset or a number other than 100.
 * WriteCellValue opens no element, so the caller must have one open on the writer when it calls
 * it; the other methods open and close their own elements.
 */
using System;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter5
{
	private void WriteCellReference(XmlTextWriter writer)
	{
		string text;
		// The reference attribute is written only when both the first agqw and agqj values are
		// non-negative; otherwise the same attribute gets a fixed text, so the element always
		// carries it.
		writer.WriteStartElement(RecordTableEnumerator.b(" !1$'*,b&*-7$+=,+$(*",12));
		if (worksheet.loi().agqw(0) >= 0 && worksheet.loi().agqj(0) >= 0)
		{
			// agrh() and agqj(0) are raised by one before formatting, so an index of 0 appears as
			// 1 in the text.
			text = DateConverter.avgp(worksheet.loi().agrq()) + (worksheet.loi().agrh() + 1).ToString() + RecordTableEnumerator.b(" #.$.5c", 12) + DateConverter.avgp(worksheet.loi().agqw(0));
			writer.WriteAttributeString(RecordTableEnumerator.b("##,,904\"+", 12), text + (worksheet.loi().agqj(0) + 1).ToString());
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("##,,904\"+", 12), RecordTableEnumerator.b("##,,904\"+", 12));
		}
		writer.WriteEndElement();
	}

	private void WriteWorksheetExtras(XmlTextWriter writer)
	{
		int num = 3;
		// Two nested elements are opened here and closed together by the two WriteEndElement calls
		// at the end, so every attribute and child written between them belongs to the inner one.
		writer.WriteStartElement(RecordTableEnumerator.b("1*$.%", num));
		writer.WriteStartElement(RecordTableEnumerator.b("1*$.%", num));
		if (pageState.afos().tcz())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("#)=)", num), RecordTableEnumerator.b("#)=)", num));
		}
		if (worksheet.lop())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%!)(-", num), RecordTableEnumerator.b("1*$.%!)(-", num));
		}
		if (!worksheet.los())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		if (!worksheet.lou())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		if (!worksheet.loy())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		if (worksheet.lpa())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		if (worksheet.lpd())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		if (!worksheet.lpc())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		// The same xF value is tested twice; when it is below 64, an attribute is added here and
		// its number is written further down.
		int xF = worksheet.lrg();
		if (xF < 64)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		string str = CodeTranslator.angw(worksheet.lrc());
		if (str != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), str);
		}
		if (worksheet.lrc() == BookState.PageLayout && !worksheet.lot())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), RecordTableEnumerator.b(";03=,", num));
		}
		// Each number is written only when it differs from its default: 100 for lrb(), and 100, 60
		// and 100 for the three lra() entries.
		if (worksheet.lrb() != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(",*$$)", num), CodeTranslator.anil(worksheet.lrb()));
		}
		if (worksheet.lra()[0] != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("#(*&-3$", num), CodeTranslator.anil(worksheet.lra()[0]));
		}
		if (worksheet.lra()[1] != 60)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%!&0", num), CodeTranslator.anil(worksheet.lra()[1]));
		}
		if (worksheet.lra()[2] != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%!)0", num), CodeTranslator.anil(worksheet.lra()[2]));
		}
		if (xF < 64)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("$(#%-;", num), CodeTranslator.anil(xF));
		}
		// This attribute and the one built from lqz() and lqy() are written on every call; lqy()
		// is raised by one, so 0 is written as 1.
		writer.WriteAttributeString(RecordTableEnumerator.b(";03=,", num), RecordTableEnumerator.b(";03=,", num));
		string text = DateConverter.avgp(worksheet.lqz()) + CodeTranslator.anil(worksheet.lqy() + 1);
		writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), text);
		ExtensionContainer container = ExtensionContainer.bbnj(worksheet);
		if (container.bbnh != null)
		{
			ConditionalRule rule = container.bbnh;
			writer.WriteStartElement(RecordTableEnumerator.b("1*$.%", num));
			// Zero doubles and null strings are left out, while absn is always written.
			if (rule.abso != 0.0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), CodeTranslator.angw(rule.abso));
			}
			if (rule.absp != 0.0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), CodeTranslator.angw(rule.absp));
			}
			if (rule.absq != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), rule.absq);
			}
			if (rule.absr != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), rule.absr);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), rule.absn);
			writer.WriteEndElement();
		}
		int num2 = 0;
		ArrayList items = container.bbni;
		while (num2 < items.Count)
		{
			// Each entry of bbni is cast to RecordInfo, so an entry of any other type throws
			// InvalidCastException and stops the output with the elements still open.
			RecordInfo info = (RecordInfo)items[num2];
			writer.WriteStartElement(RecordTableEnumerator.b(".->+", num));
			if (info.Name != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), info.Name);
			}
			if (info.Caption != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), info.Caption);
			}
			// An Order of 0 is omitted, and a Source that is null or empty is skipped.
			if (info.Order != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%", num), CodeTranslator.anil(info.Order));
			}
			if (info.Source != null && info.Source.Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("1*$.%!)(-", num), info.Source);
			}
			writer.WriteEndElement();
			num2++;
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteListItems(XmlTextWriter writer)
	{
		int num = 18;
		// An empty range list returns before anything is written, so no empty container element
		// appears.
		if (worksheet.loi().agqt().Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("&$-/$$-(", num));
		RangeList ranges = worksheet.loi().agqt();
		// The count attribute is written before the children and equals the number of child
		// elements that follow.
		writer.WriteAttributeString(RecordTableEnumerator.b("&$-/$$-(", num), CodeTranslator.anil(ranges.Count));
		for (int num3 = 0; num3 < ranges.Count; num3++)
		{
			CellBounds bounds = ranges.lwy(num3);
			writer.WriteStartElement(RecordTableEnumerator.b("&$-/$$-(", num));
			writer.WriteAttributeString(RecordTableEnumerator.b("&$-/$$-(", num), CodeTranslator.angx(bounds));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteCellValue(CellRow row, int stringIndex, int spanStart, int spanEnd, XmlTextWriter writer)
	{
		// The span is written only when spanEnd is strictly greater than spanStart. Both ends are
		// raised by one: spanStart 0 and spanEnd 3 give "1", the separator, then "4". spanStart +
		// 1 is added as numbers before the string joins, while (spanEnd + 1) needs its parentheses
		// or it would be appended as "3" then "1".
		if (spanEnd > spanStart)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("&$1\"+", 9), spanStart + 1 + RecordTableEnumerator.b("7$5\"+", 9) + (spanEnd + 1));
		}
		// A stringIndex of -1, or one that is not in sharedStrings, skips both attributes, and the
		// entry is cast to string when it is read.
		if (stringIndex > -1 && ahse.sharedStrings.Contains(stringIndex))
		{
			string str = (string)ahse.sharedStrings[stringIndex];
			writer.WriteAttributeString(RecordTableEnumerator.b("##,,904\"+", 9), str);
			writer.WriteAttributeString(RecordTableEnumerator.b("##,,904\"+", 9), RecordTableEnumerator.b("##,,904\"+", 9));
		}
		double num = row.akdo();
		writer.WriteAttributeString(RecordTableEnumerator.b("1$0.,$+=,++9+", 9), CodeTranslator.angw(num));
		// The row flags add attributes under different conditions: akeb() when false, akdw() and
		// akdx() when true, and akdz() when it is non-zero.
		if (!row.akeb())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1$.0/1!,$7!", 9), RecordTableEnumerator.b("1$.0/1!,$7!", 9));
		}
		if (row.akdw())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("#3.$1$", 9), RecordTableEnumerator.b("#3.$1$", 9));
		}
		if (row.akdz() != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("#3-87!,+7$51\"+", 9), CodeTranslator.FormatNumber(row.akdz()));
		}
		if (row.akdx())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("1$0=7!", 9), RecordTableEnumerator.b("1$0=7!", 9));
		}
	}
}
