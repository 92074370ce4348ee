/*
 * Builds a RecordEntry for the builder's workbook once an XML document arrives through
 * SetDocument. Read creates the entry named by the constructor's name and hands it to the
 * workbook. It then looks up elements by one tag name. Only if exactly one exists are two values
 * taken from it compared with fixed strings, and a match clears the entry's ᜂ or mka flag.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordEntryReader
{
	private BookBuilder builder;

	private Workbook4 workbook;

	private string name;

	private XmlDocument document;

	internal RecordEntryReader(BookBuilder builder, string name)
	{
		this.builder = builder;
		workbook = builder.ᜃ;
		this.name = name;
	}

	internal void SetDocument(XmlDocument document)
	{
		this.document = document;
		// Each SetDocument call reads again, so each call creates and hands over a fresh entry.
		Read();
	}

	private void Read()
	{
		int num = 12;
		RecordEntry entry = new RecordEntry();
		entry.mjz = name;
		workbook.gxg().ᜀ(entry);
		XmlNodeList elementsByTagName = document.GetElementsByTagName(RecordTableEnumerator.b("", num));
		// With zero or several matching elements, both flags keep whatever RecordEntry starts them
		// with.
		if (elementsByTagName != null && elementsByTagName.Count == 1)
		{
			XmlElement xmlElement = (XmlElement)elementsByTagName[0];
			string text = ValueConverter2.ᜁ(xmlElement, RecordTableEnumerator.b("", num));
			if (text == RecordTableEnumerator.b("", num))
			{
				entry.ᜂ = false;
			}
			text = ValueConverter2.ᜁ(xmlElement, RecordTableEnumerator.b("", num));
			if (text == RecordTableEnumerator.b("", num))
			{
				entry.mka = false;
			}
		}
	}
}
