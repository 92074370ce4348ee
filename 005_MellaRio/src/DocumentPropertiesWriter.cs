/*
 * Writes the workbook's summary properties as one XML document with a single root element. Title,
 * revision, author, subject and keywords are always written, while the count, time, security and
 * company elements appear only when their values qualify. The workbook model comes from the
 * package writer passed to the constructor. The XML writer is supplied by the caller for each call
 * and is flushed but not closed at the end.
 */
using System.Xml;

internal partial class DocumentPropertiesWriter
{
	private WorkbookContext workbook;
	private SpreadsheetPackageWriter packageWriter;

	internal DocumentPropertiesWriter( SpreadsheetPackageWriter packageWriter )
	{
		// The model is read once here, so later calls use the model the package writer held at
		// construction time.
		workbook = packageWriter.WorkbookModel;
		this.packageWriter = packageWriter;
	}

	internal void WriteDocumentProperties( XmlTextWriter writer)
	{
		writer.WriteStartDocument(true);
		writer.WriteStartElement("style");
		writer.WriteAttributeString("anyAttribute", null, "AnyAttribute");
		writer.WriteAttributeString("xmlns", "AnyElement", null, "Style");

		SummaryInfo summary = workbook.GetDocumentProperties().GetSummary();

		writer.WriteElementString("name", summary.GetTitle());
		writer.WriteElementString("color", CodeMapper.ToInvariantString(summary.GetRevision()));
		writer.WriteElementString("formula", summary.GetAuthor());
		writer.WriteElementString("reference", summary.GetSubject());
		writer.WriteElementString("date", summary.GetKeywords());

		if(summary.GetPageCount() > 0)
		{
			writer.WriteElementString("value1", CodeMapper.ToInvariantString(summary.GetPageCount()));
		}
		if(summary.GetWordCount() > 0)
		{
			writer.WriteElementString("value2", CodeMapper.ToInvariantString(summary.GetWordCount()));
		}
		if(summary.GetCharacterCount() > 0)
		{
			writer.WriteElementString("value3", CodeMapper.ToInvariantString(summary.GetCharacterCount()));
		}
		if(summary.GetLineCount() > 0)
		{
			writer.WriteElementString("value4", CodeMapper.ToInvariantString(summary.GetLineCount()));
		}
		if(summary.GetParagraphCount() > 0)
		{
			writer.WriteElementString("value5", CodeMapper.ToInvariantString(summary.GetParagraphCount()));
		}
		// Editing time is multiplied by 60 and truncated toward zero by the int cast, so 1.5
		// becomes 90 and 0.01 becomes 0; a value of zero or below leaves the element out.
		if(summary.GetEditingTime() > 0d)
		{
			writer.WriteElementString("value6", CodeMapper.ToInvariantString((int)(summary.GetEditingTime() * 60d)));
		}
		if(summary.GetSecurity() > 0)
		{
			writer.WriteElementString("value7", CodeMapper.ToInvariantString(summary.GetSecurity()));
		}
		// The company element needs both conditions: the summary must report the "key" property
		// and the company text must not be empty.
		if(summary.HasProperty("key") && summary.GetCompany() != "")
		{
			writer.WriteElementString("value8", summary.GetCompany());
		}

		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flushing pushes buffered output to the caller's stream, since the writer is neither
		// closed nor disposed here.
		writer.Flush();
	}
}
