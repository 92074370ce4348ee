/*
 * Writes a document's core properties as a standalone XML document. The constructor keeps the
 * export context and its style sheet, and WriteXml takes the properties from the style sheet's
 * parent. It writes a root element with four prefixed attributes, then one child element per
 * property, and finally flushes the writer. Element and attribute names come from
 * RecordTableEnumerator.DecryptString calls that share one key.
 */
using System;
using System.Xml;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Serializes core document properties to XML for an export, reading them through the context's
/// style sheet.
/// </summary>
internal class StatisticsXmlWriter
{
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="StatisticsXmlWriter"/> class.
	/// </summary>
	/// <param name="context">The export context.</param>
	internal StatisticsXmlWriter(ExportContext2 context)
	{
		// The style sheet is kept because WriteXml reaches the core properties through its parent.
		m_styleSheet = context.StyleSheet;
		m_context = context;
	}
	#endregion

	#region Methods

	internal void WriteXml(XmlTextWriter writer)
	{
		#region Initialization
		// Every DecryptString call in this method is passed this same key.
		const int key = 5;
		#endregion
		// Passing true makes the XML declaration carry standalone="yes".
		writer.WriteStartDocument(true);
		#region Write root element
		writer.WriteStartElement(RecordTableEnumerator.DecryptString("", key));
		// This overload takes a prefix, a local name, a namespace and a value. The namespace is
		// null here, so XmlTextWriter works it out from the prefix.
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", key), RecordTableEnumerator.DecryptString("", key), null, RecordTableEnumerator.DecryptString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", key), RecordTableEnumerator.DecryptString("", key), null, RecordTableEnumerator.DecryptString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", key), RecordTableEnumerator.DecryptString("", key), null, RecordTableEnumerator.DecryptString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", key), RecordTableEnumerator.DecryptString("", key), null, RecordTableEnumerator.DecryptString("", key));
		#endregion
		#region Write property values
		NorvoTorProperties properties = m_styleSheet.GetParent().GetCoreProperties();
		// These six text properties have no condition, so their elements are written on every
		// call.
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetTitle());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetSubject());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetAuthor());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetKeywords());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetComments());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetLastAuthor());
		// A value of DateTime.MinValue counts as unset, and then the element is left out. The same
		// rule applies to the created and modified dates.
		if (properties.GetLastPrinted() > DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecryptString("", key), null);
			// The invariant culture keeps the date text the same on every machine locale.
			writer.WriteString(properties.GetLastPrinted().ToString(RecordTableEnumerator.DecryptString("", key), CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (properties.GetCreated() > DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecryptString("", key), null);
			// Unlike the last-printed element, the created and modified elements each carry one
			// extra attribute.
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", key), null, RecordTableEnumerator.DecryptString("", key));
			writer.WriteString(properties.GetCreated().ToString(RecordTableEnumerator.DecryptString("", key), CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (properties.GetModified() > DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecryptString("", key), null);
			writer.WriteAttributeString(RecordTableEnumerator.DecryptString("", key), null, RecordTableEnumerator.DecryptString("", key));
			writer.WriteString(properties.GetModified().ToString(RecordTableEnumerator.DecryptString("", key), CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetCategory());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetContentStatus());
		writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), properties.GetContentType());
		// A revision of zero counts as unset and is not written.
		if (properties.GetRevision() != 0)
		{
			writer.WriteElementString(RecordTableEnumerator.DecryptString("", key), XmlHelper.ToXmlString(properties.GetRevision()));
		}
		#endregion
		// This closes the root element. Flush then pushes buffered output so the caller's stream
		// holds the whole document.
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}
	#endregion

	#region Fields

	private StyleSheet m_styleSheet;
	private ExportContext2 m_context;
	#endregion
}
