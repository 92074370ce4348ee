/*
 * Helpers for writing sheet XML, each building element names as prefix, a separator from
 * RecordTableEnumerator.b, then localName. GetCellReference and GetRangeReference choose reference
 * text in the same order: a fixed string when there is no reference, an explicit string when one
 * is set, otherwise a number formatted by ValueFormatter.angz. GetSortOrder and AreEquivalent rank
 * and compare CellInfo3 values.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
	private static void WriteAttributeElement(
		XmlTextWriter writer,
		string prefix,
		string localName,
		string value)
	{
		int num = 9;
		writer.WriteStartElement(prefix + RecordTableEnumerator.b("", num) + localName, null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", num), value);
		writer.WriteEndElement();
	}

	private static void WriteElementWithAttribute(
		XmlTextWriter writer,
		string prefix,
		string localName,
		string attributeName,
		string attributeValue)
	{
		int num = 5;
		writer.WriteStartElement(prefix + RecordTableEnumerator.b("", num) + localName, null);
		writer.WriteAttributeString(attributeName, attributeValue);
		writer.WriteEndElement();
	}

	private string GetCellReference(ArchiveWriter2 archive)
	{
		int num = 2;
		// The fixed string is returned only when the number is 0 and there is no explicit text;
		// with 0 and text "x", the result is "x".
		if (archive.akra() == 0 && archive.akqy() == null)
		{
			return RecordTableEnumerator.b("", num);
		}
		if (archive.akqy() != null)
		{
			return archive.akqy();
		}
		return ValueFormatter.angz(archive.akra());
	}

	private string GetRangeReference(CellHyperlinkSet hyperlinks)
	{
		// Unlike GetCellReference, the fixed string here depends only on aeav(), even when aebj()
		// is set.
		if (hyperlinks.aeav())
		{
			return RecordTableEnumerator.b("", 15);
		}
		if (hyperlinks.aebj() != null)
		{
			return hyperlinks.aebj();
		}
		return ValueFormatter.angz(hyperlinks.aeaz());
	}

	private static int GetSortOrder(CellInfo3 info)
	{
		// xpp() is tested first, so when both checks are true the result is 30000.
		if (info.xpp())
		{
			return 30000;
		}
		if (info.xpo())
		{
			return -25000;
		}
		return 0;
	}

	private static bool AreEquivalent(CellInfo3 first, CellInfo3 second)
	{
		// Both null gives true, and only first null gives false. Only second null gives true, so
		// the result depends on argument order.
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return true;
		}
		return first.xpq(second);
	}
}
