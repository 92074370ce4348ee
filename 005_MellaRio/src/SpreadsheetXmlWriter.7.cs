/*
 * Writes parts of a spreadsheet model to an XmlTextWriter, with each method opening one element,
 * adding named or tagged values that depend on flags of the object it is given, and then closing
 * that element. Nested content goes to shared helpers such as WriteElement, WriteAnchor,
 * WriteShape and WriteRichText, in a fixed order. The context and styleSheet fields supply the
 * data the methods share. WriteVersionHashes opens no element of its own, so a caller must already
 * have one open when it runs.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlWriter
{
	/// <summary>
	/// The numeric value from toq is written only when it is nonzero. Rich text from toi is written
	/// only when tnj is non-null and tor is true.
	/// </summary>
	private void WriteElement(XmlTextWriter writer, ElementNode node)
	{
		int key = 5;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		if (node.toq() != 0)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", key), ValueFormatter.amcy(node.toq()));
		}
		if (node.tnj() != null && node.tor())
		{
			WriteRichText(writer, node.toi());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the anchor, an optional body, the element from rbq and, only when its rap differs
	/// from context.rft().rap() under AreEquivalent, a shape, all inside one element.
	/// </summary>
	private void WriteRecord(XmlTextWriter writer, CellRecord3 record)
	{
		int key = 15;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		bool first = record.raz();
		// second can be true only when first is true, because it requires raz as well as rat.
		bool second = record.rat() && record.raz();
		WriteAnchor(writer, record, RecordTableEnumerator.b("", key), first, second, record.qzu());
		if (record.aodh() != null)
		{
			WriteRecordBody(writer, record);
		}
		WriteElement(writer, record.rbq());
		if (!AreEquivalent(context.rft().rap(), record.rap()))
		{
			WriteShape(writer, record.__n4a44dc15364204a80fe80e90(), false, record.aode(), null);
		}
		writer.WriteEndElement();
	}

	private void WriteRecordBody(XmlTextWriter writer, CellRecord3 record)
	{
		int key = 12;
		// Returns without writing anything when either aodh or aodd is null, so no empty element
		// is left behind.
		if (record.aodh() == null || record.aodd() == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		if (record.aodd() != null)
		{
			string text = record.aodg();
			// A non-null aodg is passed as a one-item array, and a null one is passed as null
			// rather than as an empty array.
			WriteStringItems(writer, record.aodd(), text != null ? new string[] { text } : null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			WriteAngleAttribute(writer, record.aodc(), false, record.aode());
			writer.WriteElementString(RecordTableEnumerator.b("", key), null);
			RichTextValue richText = RichTextValue.axia(record, styleSheet);
			WriteRichText(writer, richText);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteSheetInfo(XmlTextWriter writer)
	{
		int key = 10;
		// Writes nothing at all unless context.rgh() is true.
		if (!context.rgh())
		{
			return;
		}
		CellGrid grid = context.rga();
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		string value = ValueFormatter.amcy(grid.aagj());
		// The value from amcy is replaced only for Hair and only when aaga has at least 17
		// entries, so index 16 exists. Shifting right by one ignores the low bit: for example, 6
		// and 7 both select case 3, and any result of 5 or more takes the default.
		if (grid.aagj() == BorderStyle.Hair && grid.aaga != null && grid.aaga.Length > 16)
		{
			switch (grid.aaga[16] >> 1)
			{
			case 0:
				value = RecordTableEnumerator.b("", key);
				break;
			case 1:
				value = RecordTableEnumerator.b("", key);
				break;
			case 2:
				value = RecordTableEnumerator.b("", key);
				break;
			case 3:
				value = RecordTableEnumerator.b("", key);
				break;
			case 4:
				value = RecordTableEnumerator.b("", key);
				break;
			default:
				value = RecordTableEnumerator.b("", key);
				break;
			}
		}
		WriteNamedValue(writer, RecordTableEnumerator.b("", key), value);
		WriteRow(writer, grid);
		bool first = grid.raz();
		bool second = grid.rat() && grid.raz();
		WriteAnchor(writer, grid, RecordTableEnumerator.b("", key), first, second, grid.qzu());
		// One of two named values is written only when aagi is set, and aagk chooses which one.
		if (grid.aagi)
		{
			if (grid.aagk())
			{
				WriteNamedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			else
			{
				WriteNamedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
		}
		WriteElement(writer, grid.rbq());
		if (!AreEquivalent(context.rft().rap(), grid.rap()))
		{
			// Unlike WriteRecord, which passes aode(), this call passes 0 as the fourth argument.
			WriteShape(writer, grid.__n4a44dc15364204a80fe80e90(), false, 0, null);
		}
		writer.WriteEndElement();
	}

	private void WriteSheetData(XmlTextWriter writer)
	{
		int key = 9;
		BorderSpec border = context.rge();
		// Writes nothing when context.rge() is null. Otherwise each of the four flags that is true
		// adds one named value, in this order.
		if (border == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		if (border.xbo())
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (border.xbq())
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (border.xbp())
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (border.xbj())
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (border.xbl() != null)
		{
			WriteElement(writer, border.xbr());
		}
		if (!AreEquivalent(context.rft().rap(), border.xbh()))
		{
			WriteShape(writer, border.xbg(), false, 0, null);
		}
		writer.WriteEndElement();
	}

	private void WriteVersionHashes(XmlTextWriter writer, Record record)
	{
		int key = 8;
		string first;
		string second;
		// ajro chooses which pair of context values is hashed. Each hash code is formatted by amen
		// before it is written.
		if (record.ajro())
		{
			first = ValueFormatter.amen(context.rfx().GetHashCode());
			second = ValueFormatter.amen(context.rfw().GetHashCode());
		}
		else
		{
			first = ValueFormatter.amen(context.rfu().GetHashCode());
			second = ValueFormatter.amen(context.rfv().GetHashCode());
		}
		WriteNamedValue(writer, RecordTableEnumerator.b("", key), first);
		WriteNamedValue(writer, RecordTableEnumerator.b("", key), second);
		// A third hash, from rfy, is added only when alkg accepts ajrk.
		if (CharClassifier.alkg(record.ajrk()))
		{
			string third = ValueFormatter.amen(context.rfy().GetHashCode());
			WriteNamedValue(writer, RecordTableEnumerator.b("", key), third);
		}
	}

	/// <summary>
	/// Writes tagged values for a chart: a value chosen by aqag, then the formatted aqad and aqac.
	/// </summary>
	private void WriteChartElement(XmlTextWriter writer, ChartRecord chart)
	{
		int key = 0;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		string value;
		if (chart.aqag())
		{
			value = RecordTableEnumerator.b("", key);
		}
		else
		{
			value = RecordTableEnumerator.b("", key);
		}
		WriteTaggedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
		value = ValueFormatter.amcy(chart.aqad());
		WriteTaggedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
		value = ValueFormatter.amcy(chart.aqac());
		WriteTaggedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
		// For None, each non-null aqaj and aqal gets its own wrapping element. For Auto, nothing
		// more is written, and any other kind adds the formatted aqaf.
		if (chart.aqac() != ValueKind2.None)
		{
			if (chart.aqac() != ValueKind2.Auto)
			{
				WriteTaggedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.amcy(chart.aqaf()));
			}
		}
		else
		{
			if (chart.aqaj() != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WriteElement(writer, chart.aqaj(), false, false);
				writer.WriteEndElement();
			}
			if (chart.aqal() != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				WriteElement(writer, chart.aqal(), false, false);
				writer.WriteEndElement();
			}
		}
		// This tagged value is written only when aqah is false.
		if (!chart.aqah())
		{
			WriteTaggedValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		WriteElement(writer, chart.aqae());
		writer.WriteEndElement();
	}
}
