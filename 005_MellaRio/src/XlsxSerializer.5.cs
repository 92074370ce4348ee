/*
 * Writes the workbook's document properties as Open XML parts: extended (application) properties,
 * core properties with Dublin Core prefixes, and custom properties, plus the bookViews element of
 * the workbook part. Each public writer opens a standalone document, writes one root element in
 * its namespace, fills it through small element and attribute helpers, and closes only that root.
 * The caller must still end the document and flush the writer. All values come from the shared
 * workbook field. The hyperlink-related custom properties are kept out of the custom part, and
 * HyperlinksChanged is written into the extended part instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using Spire.CompoundFile.XLS;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsxSerializer
{
	public void WriteExtendedProperties(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");
		XlsBuiltInDocumentProperties xlsBuiltInDocumentProperties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
		WriteStringElementIfChanged(writer, "Application", xlsBuiltInDocumentProperties.ApplicationName, null);
		// int.MinValue is the default handed to the integer helper, matching the MinValue
		// sentinels tested explicitly for TotalTime below.
		WriteIntElement(writer, "Characters", xlsBuiltInDocumentProperties.Characters, int.MinValue);
		WriteStringElementIfChanged(writer, "Company", xlsBuiltInDocumentProperties.Company, null);
		WriteIntElement(writer, "Lines", xlsBuiltInDocumentProperties.LineCount, int.MinValue);
		WriteStringElementIfChanged(writer, "Manager", xlsBuiltInDocumentProperties.Manager, null);
		WriteIntElement(writer, "MMClips", xlsBuiltInDocumentProperties.MultimediaClipCount, int.MinValue);
		WriteIntElement(writer, "Slides", xlsBuiltInDocumentProperties.SlideCount, int.MinValue);
		WriteIntElement(writer, "Pages", xlsBuiltInDocumentProperties.PageCount, int.MinValue);
		WriteIntElement(writer, "Paragraphs", xlsBuiltInDocumentProperties.ParagraphCount, int.MinValue);
		WriteStringElementIfChanged(writer, "PresentationFormat", xlsBuiltInDocumentProperties.PresentationTarget, null);
		WriteStringElementIfChanged(writer, "Template", xlsBuiltInDocumentProperties.Template, null);
		TimeSpan editTime = xlsBuiltInDocumentProperties.EditTime;
		// TimeSpan.MinValue marks an unset edit time. Otherwise whole minutes are written,
		// truncated toward zero, so 90.7 minutes becomes "90".
		if (editTime != TimeSpan.MinValue)
		{
			int totalMinutes = (int)editTime.TotalMinutes;
			writer.WriteElementString("TotalTime", totalMinutes.ToString());
		}
		WriteIntElement(writer, "Words", xlsBuiltInDocumentProperties.WordCount, int.MinValue);
		CustomPropertyCollection customProperties = (CustomPropertyCollection)(object)workbook.CustomDocumentProperties;
		// HyperlinksChanged is stored as a custom property whose blob holds UTF-16LE text, and it
		// is moved here into the extended part.
		DocumentProperty documentProperty = (object)customProperties.GetPropertyByName("HyperlinksChanged") as DocumentProperty;
		if (documentProperty != null)
		{
			byte[] blob = documentProperty.Blob;
			string text = Encoding.Unicode.GetString(blob, 0, blob.Length);
			// Drops the final decoded character, so a 10-byte blob gives 5 characters, of which 4
			// are written.
			text = text.Remove(text.Length - 1);
			writer.WriteElementString("HyperlinksChanged", text);
		}
		WriteFallbackProperty(writer);
		// Closes only the Properties root, without calling WriteEndDocument.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Derived serializers can override this hook. The base version writes an AppVersion element
	/// whose text is the literal string "AppVersion".
	/// </summary>
	protected virtual void WriteFallbackProperty(XmlWriter writer)
	{
		WriteStringElementIfChanged(writer, "AppVersion", "AppVersion", null);
	}

	public void WriteCoreProperties(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		IBuiltInDocumentProperties builtInDocumentProperties = workbook.BuiltInDocumentProperties;
		writer.WriteStartDocument(standalone: true);
		// The root binds cp to the core-properties namespace, and the xmlns attributes that follow
		// declare dc, dcterms, dcmitype and xsi once for all child elements.
		writer.WriteStartElement("cp", "coreProperties", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
		writer.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
		writer.WriteAttributeString("xmlns", "dcterms", null, "http://purl.org/dc/terms/");
		writer.WriteAttributeString("xmlns", "dcmitype", null, "http://purl.org/dc/dcmitype/");
		writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
		WriteNamespacedStringElement(writer, "category", builtInDocumentProperties.Category, null, "cp");
		WriteNamespacedStringElement(writer, "creator", builtInDocumentProperties.Author, null, "dc");
		WriteNamespacedStringElement(writer, "description", builtInDocumentProperties.Comments, null, "dc");
		WriteNamespacedStringElement(writer, "keywords", builtInDocumentProperties.Keywords, null, "cp");
		WriteNamespacedStringElement(writer, "lastModifiedBy", builtInDocumentProperties.LastAuthor, null, "cp");
		WriteDateElement(writer, "created", ((object)builtInDocumentProperties as XlsBuiltInDocumentProperties).CreatedTime);
		WriteDateElement(writer, "modified", ((object)builtInDocumentProperties as XlsBuiltInDocumentProperties).LastSaveTime);
		WriteNamespacedStringElement(writer, "subject", builtInDocumentProperties.Subject, null, "dc");
		DateTime lastPrinted = builtInDocumentProperties.LastPrinted;
		if (lastPrinted != DateTime.MinValue)
		{
			// The sortable "s" pattern gives yyyy-MM-ddTHH:mm:ss in UTC without a trailing Z,
			// unlike the format used by WriteDateElement.
			string value = lastPrinted.ToUniversalTime().ToString("s");
			writer.WriteElementString("cp", "lastPrinted", null, value);
		}
		WriteNamespacedStringElement(writer, "title", builtInDocumentProperties.Title, null, "dc");
		writer.WriteEndElement();
	}

	private void WriteDateElement(XmlWriter writer, string name, DateTime value)
	{
		// Only the date part is compared, so any time on DateTime.MinValue's day counts as unset
		// and nothing is written.
		if (value.Date != DateTime.MinValue)
		{
			// Passing a null namespace relies on the dcterms prefix declared on the root by
			// WriteCoreProperties, so this must be called inside that root.
			writer.WriteStartElement("dcterms", name, null);
			writer.WriteAttributeString("xsi", "type", null, "dcterms:W3CDTF");
			string text = value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
			// WriteRaw skips escaping, which is harmless here because the formatted timestamp has
			// only digits, dashes, colons and letters.
			writer.WriteRaw(text);
			writer.WriteEndElement();
		}
	}

	public void WriteCustomProperties(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
		writer.WriteAttributeString("xmlns", "vt", null, "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
		CustomPropertyCollection customProperties = (CustomPropertyCollection)(object)workbook.CustomDocumentProperties;
		// Property ids start at 2 and advance only for written properties. For [A,
		// HyperlinksChanged, B], A gets pid 2 and B gets pid 3.
		int propertyId = 2;
		int index = 0;
		int count = customProperties.Count;
		while (index < count)
		{
			XlsDocumentProperty property = customProperties[index];
			if (property.Name != "HyperlinksChanged" && property.Name != "_PID_HLINKS")
			{
				WriteCustomProperty(writer, property, propertyId);
				propertyId++;
			}
			index++;
		}
		writer.WriteEndElement();
	}

	private void WriteCustomProperty(XmlWriter writer, XlsDocumentProperty property, int propertyId)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (property == null)
		{
			throw new ArgumentNullException("property");
		}
		writer.WriteStartElement("property");
		// Every property gets the same fmtid constant, and string.Empty is the default passed to
		// the attribute helper.
		WriteStringAttributeIfChanged(writer, "fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", string.Empty);
		WriteIntAttribute(writer, "pid", propertyId, int.MinValue);
		WriteStringAttributeIfChanged(writer, "name", property.Name, string.Empty);
		// A property type not matched below still produces a property element, just with no value
		// child.
		switch (property.PropertyType)
		{
		case PropertyType.AsciiString:
			writer.WriteElementString("vt", "lpwstr", null, property.Text);
			break;
		case PropertyType.String:
			writer.WriteElementString("vt", "lpstr", null, property.Text);
			break;
		case PropertyType.Int32:
			{
				string value = property.Int32.ToString();
				writer.WriteElementString("vt", "i4", null, value);
				break;
			}
		case PropertyType.Int:
			{
				string value2 = property.Integer.ToString();
				writer.WriteElementString("vt", "int", null, value2);
				break;
			}
		case PropertyType.Double:
			{
				// The invariant format keeps '.' as the decimal separator in any current culture.
				string value3 = property.Double.ToString(NumberFormatInfo.InvariantInfo);
				writer.WriteElementString("vt", "r8", null, value3);
				break;
			}
		case PropertyType.Bool:
			{
				bool flag = property.Boolean;
				string value4 = flag.ToString();
				// bool.ToString yields "True" or "False", which is lowercased to "true" or
				// "false".
				value4 = value4.ToLower(CultureInfo.InvariantCulture);
				writer.WriteElementString("vt", "bool", null, value4);
				break;
			}
		case PropertyType.DateTime:
			{
				DateTime dateTime = property.DateTime;
				string value5 = dateTime.ToUniversalTime().ToString("s");
				writer.WriteElementString("vt", "filetime", null, value5);
				break;
			}
		}
		writer.WriteEndElement();
	}

	private void WriteWorkbookViews(XmlWriter writer, List<Dictionary<string, string>> views)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// Only the first existing view receives activeTab and firstSheet, so a non-null list must
		// hold at least one dictionary. A null list starts from a fresh dictionary.
		Dictionary<string, string> view = (views == null) ? new Dictionary<string, string>() : views[0];
		SetOrRemoveEntry(view, "activeTab", workbook.ActiveSheetIndex);
		SetOrRemoveEntry(view, "firstSheet", workbook.DisplayedTab);
		// When there were no views, a list is built only if the dictionary ended up with entries.
		// Otherwise no bookViews element is written at all.
		if (views == null && view.Count != 0)
		{
			views = new List<Dictionary<string, string>>();
			views.Add(view);
		}
		if (views != null)
		{
			writer.WriteStartElement("bookViews");
			// Each dictionary is written as one element through WriteDictionaryElement, in list
			// order.
			foreach (Dictionary<string, string> item in views)
			{
				WriteDictionaryElement(writer, item);
			}
			writer.WriteEndElement();
		}
	}
}
