/*
 * Serializes the workbook's document properties into the XML parts of an Open XML package:
 * extended properties, core properties and custom properties, plus a CustomAttrs block carrying
 * the active and displayed sheet. Each public writer starts a standalone document, opens one
 * namespaced root element and fills it mostly through the WriteElementValue and
 * WriteAttributeValue helpers. Those helpers receive each value together with a second argument
 * (null, int.MinValue or string.Empty) that the callers pass for unset values. Dates are written
 * as UTC in the W3CDTF form yyyy-MM-ddTHH:mm:ssZ.
 */
using Spire.CompoundFile.XLS;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

internal partial class Excel2007Serializer
{
	public void WriteExtendedProperties(XmlWriter writer)
	{
		if (null != writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");
			// The built-in properties object is cast to the concrete XLS type because the
			// application, count and edit-time values used below are read from that type.
			XlsBuiltInDocumentProperties xlsBuiltInDocumentProperties = (this.workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties);
			this.WriteElementValue(writer, "Application", xlsBuiltInDocumentProperties.ApplicationName, null);
			this.WriteElementValue(writer, "Characters", xlsBuiltInDocumentProperties.Characters, int.MinValue);
			this.WriteElementValue(writer, "Company", xlsBuiltInDocumentProperties.Company, null);
			this.WriteElementValue(writer, "Lines", xlsBuiltInDocumentProperties.LineCount, int.MinValue);
			this.WriteElementValue(writer, "Manager", xlsBuiltInDocumentProperties.Manager, null);
			this.WriteElementValue(writer, "MMClips", xlsBuiltInDocumentProperties.MultimediaClipCount, int.MinValue);
			this.WriteElementValue(writer, "Slides", xlsBuiltInDocumentProperties.SlideCount, int.MinValue);
			this.WriteElementValue(writer, "Pages", xlsBuiltInDocumentProperties.PageCount, int.MinValue);
			this.WriteElementValue(writer, "Paragraphs", xlsBuiltInDocumentProperties.ParagraphCount, int.MinValue);
			this.WriteElementValue(writer, "PresentationFormat", xlsBuiltInDocumentProperties.PresentationTarget, null);
			this.WriteElementValue(writer, "Template", xlsBuiltInDocumentProperties.Template, null);
			TimeSpan editTime = xlsBuiltInDocumentProperties.EditTime;
			// TimeSpan.MinValue means no edit time is recorded, so TotalTime is left out.
			if (editTime != TimeSpan.MinValue)
			{
				// The cast truncates toward zero, so an edit time of 90.7 minutes is written as
				// 90.
				int num = (int)editTime.TotalMinutes;
				writer.WriteElementString("TotalTime", num.ToString());
			}
			this.WriteElementValue(writer, "", xlsBuiltInDocumentProperties.WordCount, int.MinValue);
			CustomPropertyCollection customProperties = (CustomPropertyCollection)this.workbook.CustomDocumentProperties;
			DocumentProperty documentProperty = customProperties.FindByName("") as DocumentProperty;
			if (documentProperty != null)
			{
				// The blob is decoded as UTF-16 and its final character is dropped, so a blob
				// holding "AB" followed by one zero UTF-16 unit yields "AB". An empty blob makes
				// Remove receive -1 and throw ArgumentOutOfRangeException.
				byte[] blob = documentProperty.Blob;
				string text = Encoding.Unicode.GetString(blob, 0, blob.Length);
				text = text.Remove(text.Length - 1);
				writer.WriteElementString("Company", text);
			}
			// This runs last, so elements added by an override appear after the standard ones and
			// still inside the root element.
			this.WriteDefaultProperties(writer);
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException("A_0");
	}

	/// <summary>
	/// Virtual so a derived serializer can add or replace the trailing elements of the
	/// extended-properties part.
	/// </summary>
	protected virtual void WriteDefaultProperties(XmlWriter writer)
	{
		this.WriteElementValue(writer, "HyperlinkBase", "a", null);
	}

	public void WriteCoreProperties(XmlWriter writer)
	{
		if (null != writer)
		{
			IBuiltInDocumentProperties builtInDocumentProperties = this.workbook.BuiltInDocumentProperties;
			// The dc, xsi and dcterms prefixes are declared on the root so that child elements and
			// the xsi:type attributes written by WriteDateElement resolve against them.
			writer.WriteStartDocument(true);
			writer.WriteStartElement("coreProperties", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
			writer.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
			writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
			writer.WriteAttributeString("xmlns", "dcterms", null, "http://purl.org/dc/terms/");
			writer.WriteAttributeString("", "", null, "");
			this.WriteElementValue(writer, "category", builtInDocumentProperties.Category, null, "");
			this.WriteElementValue(writer, "creator", builtInDocumentProperties.Author, null, "");
			this.WriteElementValue(writer, "description", builtInDocumentProperties.Comments, null, "");
			this.WriteElementValue(writer, "keywords", builtInDocumentProperties.Keywords, null, "");
			this.WriteElementValue(writer, "lastModifiedBy", builtInDocumentProperties.LastAuthor, null, "");
			// Unlike the other core values, the created and modified times come from the concrete
			// XLS type, so this cast must succeed for them to be read.
			this.WriteDateElement(writer, "created", (builtInDocumentProperties as XlsBuiltInDocumentProperties).CreatedTime);
			this.WriteDateElement(writer, "modified", (builtInDocumentProperties as XlsBuiltInDocumentProperties).LastSaveTime);
			this.WriteElementValue(writer, "subject", builtInDocumentProperties.Subject, null, "");
			DateTime lastPrinted = builtInDocumentProperties.LastPrinted;
			// DateTime.MinValue marks a workbook that was never printed, so the element is
			// skipped.
			if (lastPrinted != DateTime.MinValue)
			{
				writer.WriteElementString("", "Printed", null, lastPrinted.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"));
			}
			this.WriteElementValue(writer, "title", builtInDocumentProperties.Title, null, "");
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException("A_0");
	}

	private void WriteDateElement(XmlWriter writer, string name, DateTime value)
	{
		// Only the date part is compared, so any time on the first day of year 1 is treated as
		// unset.
		if (value.Date != DateTime.MinValue)
		{
			writer.WriteStartElement("", name, null);
			writer.WriteAttributeString("xsi", "type", null, "dcterms:W3CDTF");
			// WriteRaw does no escaping, which is acceptable here because the format yields only
			// digits, dashes, colons and the letters T and Z.
			string text = value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
			writer.WriteRaw(text);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one child per named custom property, numbering the children with consecutive ids.
	/// </summary>
	public void WriteCustomProperties(XmlWriter writer)
	{
		if (null != writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
			writer.WriteAttributeString("xmlns", "vt", null, "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
			CustomPropertyCollection customProperties = (CustomPropertyCollection)this.workbook.CustomDocumentProperties;
			// Open XML custom-property pids start at 2. The counter rises only when a property is
			// written, so skipped entries leave no gaps: if the second of three entries is
			// skipped, the others get ids 2 and 3.
			int num = 2;
			int i = 0;
			int count = customProperties.Count;
			while (i < count)
			{
				XlsDocumentProperty xlsDocumentProperty = customProperties[i];
				if (xlsDocumentProperty.Name != "")
				{
					this.WriteCustomProperty(writer, xlsDocumentProperty, num);
					num++;
				}
				i++;
			}
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException("A_0");
	}

	/// <summary>
	/// Maps the property's type onto the matching vt: variant element. For a type not listed in the
	/// switch, only the wrapper element and its attributes are written.
	/// </summary>
	private void WriteCustomProperty(XmlWriter writer, XlsDocumentProperty property, int id)
	{
		if (null != writer)
		{
			if (property == null)
			{
				throw new ArgumentNullException("");
			}
			writer.WriteStartElement("");
			this.WriteAttributeValue(writer, "", "", string.Empty);
			this.WriteAttributeValue(writer, "", id, int.MinValue);
			this.WriteAttributeValue(writer, "", property.Name, string.Empty);
			switch (property.PropertyType)
			{
			// The ASCII and Unicode string types share the lpwstr element, just as the two integer
			// types below share i4.
			case PropertyType.AsciiString:
				writer.WriteElementString("vt", "lpwstr", null, property.Text);
				break;
			case PropertyType.Int32:
			{
				int int32 = property.Int32;
				string value = int32.ToString();
				writer.WriteElementString("vt", "i4", null, value);
				break;
			}
			case PropertyType.String:
				writer.WriteElementString("vt", "lpwstr", null, property.Text);
				break;
			case PropertyType.Int:
			{
				int integer = property.Integer;
				string value2 = integer.ToString();
				writer.WriteElementString("vt", "i4", null, value2);
				break;
			}
			case PropertyType.Double:
			{
				double @double = property.Double;
				// The invariant format always uses a period as the decimal separator, whatever the
				// current culture.
				string value3 = @double.ToString(NumberFormatInfo.InvariantInfo);
				writer.WriteElementString("vt", "r8", null, value3);
				break;
			}
			case PropertyType.Bool:
			{
				bool boolean = property.Boolean;
				string text = boolean.ToString();
				// Boolean.ToString gives "True" or "False"; lowercasing produces the XML Schema
				// forms "true" and "false".
				text = text.ToLower(CultureInfo.InvariantCulture);
				writer.WriteElementString("vt", "bool", null, text);
				break;
			}
			case PropertyType.DateTime:
			{
				DateTime dateTime = property.DateTime;
				string text2 = dateTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
				writer.WriteElementString("vt", "filetime", null, text2);
				break;
			}
			}
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException("A_0");
	}

	/// <summary>
	/// Merges the active-sheet and displayed-tab indexes into the first attribute dictionary, then
	/// writes every dictionary inside a single CustomAttrs element.
	/// </summary>
	private void WriteConditionalFormats(XmlWriter writer, List<Dictionary<string, string>> attributes)
	{
		if (null != writer)
		{
			Dictionary<string, string> dictionary;
			if (attributes == null)
			{
				dictionary = new Dictionary<string, string>();
			}
			else
			{
				// A supplied list must hold at least one dictionary, or this indexer throws. The
				// first dictionary is the caller's own object, so the updates below change it in
				// place.
				dictionary = attributes[0];
			}
			this.SetOrRemoveEntry(dictionary, "activeTab", this.workbook.ActiveSheetIndex);
			this.SetOrRemoveEntry(dictionary, "displayedSheets", this.workbook.DisplayedTab);
			// Without a supplied list, a new one is built only if the two updates left entries. If
			// both were removed, nothing is written at all.
			if (attributes == null && dictionary.Count != 0)
			{
				attributes = new List<Dictionary<string, string>>();
				attributes.Add(dictionary);
			}
			if (null != attributes)
			{
				writer.WriteStartElement("CustomAttrs");
				using (List<Dictionary<string, string>>.Enumerator enumerator = attributes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Dictionary<string, string> dictionary2 = enumerator.Current;
						this.WriteEntries(writer, dictionary2);
					}
				}
				writer.WriteEndElement();
			}
			return;
		}
		throw new ArgumentNullException("");
	}
}
