/*
 * Serializes a worksheet to XML. WriteWorksheet opens the document and root element, writes
 * comment authors first so that their name-to-index map can be passed to the element writer, then
 * closes the root. Ignored-error entries become child elements, each with a space-separated range
 * list and one attribute per flag set in its error-type mask. Custom properties each get a
 * relationship and archive entry from the workbook serializer, which receives the value text and a
 * content-type override keyed by the entry name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using Spire.License;
using System.Xml;
using System.Collections;
using MellaRio;
using MellaRio.Core;
using LanvoDex;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter
{
	public void WriteWorksheet(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		writer.WriteStartDocument(true);
		writer.WriteStartElement("worksheet", "http://schemas.microsoft.com/office/excel/2006/sheetInterchange");
		// The author map must exist before WriteElements runs, since it is handed straight to it.
		IDictionary<string, int> sharedNames = this.WriteCommentAuthors(writer, worksheet);
		this.WriteElements(writer, worksheet, sharedNames);
		writer.WriteEndElement();
		ChartDataHolder dataHolder = worksheet.DataHolder;
		string sharedStringsId = dataHolder.GetSharedStringsId();
		// A new relation id replaces the shared strings id only when one is already set; a null id
		// is left untouched.
		if (sharedStringsId != null)
		{
			dataHolder.SetSharedStringsId(dataHolder.GetRelations().GenerateRelationId());
		}
	}

	private void WriteIgnoredErrors(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		IgnoredErrorCollection errorIndicators = worksheet.ErrorIndicators;
		if (errorIndicators != null && errorIndicators.Count != 0)
		{
			// If every entry has error type 0, the method returns without writing an empty
			// IgnoredErrors wrapper. WriteIgnoreError skips those zero entries too.
			bool hasErrors = false;
			for (int j = 0, total = errorIndicators.Count; j < total; j++)
			{
				if (errorIndicators[j].GetErrorType() != 0)
				{
					hasErrors = true;
					break;
				}
			}
			if (!hasErrors)
			{
				return;
			}
			writer.WriteStartElement("IgnoredErrors");
			int i = 0;
			for (int Count = errorIndicators.Count; i < Count; i++)
			{
				IgnoreErrorEntry entry = errorIndicators[i];
				this.WriteIgnoreError(writer, entry);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteCustomProperties(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		IWorksheetCustomProperties properties = worksheet.InnerCustomProperties;
		if (properties != null && properties.Count != 0)
		{
			writer.WriteStartElement("CustomProps");
			int i = 0;
			for (int Count = properties.Count; i < Count; i++)
			{
				WriteCustomProperty(writer, worksheet, properties[i]);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteCustomProperty(XmlWriter writer, XlsWorksheet worksheet, ICustomProperty property)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (property == null)
		{
			throw new ArgumentNullException("property");
		}
		ChartDataHolder dataHolder = worksheet.DataHolder;
		WorkbookSerializer serializer = dataHolder.GetSerializer();
		RelationsCollection relations = dataHolder.GetRelations();
		writer.WriteStartElement("CustomProp");
		writer.WriteAttributeString("Name", property.Name);
		int num = 0;
		ArchiveEntry entry;
		// The returned string becomes this element's r:id attribute, and the out entry is the
		// archive entry whose stream receives the property value below.
		string sValue = serializer.AddImageRelationship("", "", "", relations, "", ref num, out entry);
		writer.WriteAttributeString("r:id", "", sValue);
		WriteCustomPropertyValue(worksheet, entry, property);
		writer.WriteEndElement();
		// The override is registered under the entry's own name, so each property entry gets its
		// own content-type record.
		serializer.GetContentTypeOverrides()["" + entry.GetName()] = "";
	}

	private void WriteCustomPropertyValue(XlsWorksheet worksheet, ArchiveEntry entry, ICustomProperty property)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}
		if (property == null)
		{
			throw new ArgumentNullException("property");
		}
		// Encoding.Unicode produces UTF-16 little-endian bytes with no byte-order mark. Writing
		// starts at the stream's current position.
		byte[] bytes = Encoding.Unicode.GetBytes(property.Value);
		Stream stream = entry.GetStream();
		stream.Write(bytes, 0, bytes.Length);
	}

	private void WriteIgnoreError(XmlWriter writer, IgnoreErrorEntry entry)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}
		if (entry.GetErrorType() == 0)
		{
			return;
		}
		writer.WriteStartElement("x:ig");
		string range = GetRangeAddress(entry);
		writer.WriteAttributeString("sqref", range);
		WriteIgnoreErrorTypes(writer, entry.GetErrorType());
		writer.WriteEndElement();
	}

	private void WriteIgnoreErrorTypes(XmlWriter writer, IgnoreErrorType errorType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		int i = 0;
		// aibb and aibe are read as parallel arrays. For each flag aibb[i] found in the mask, the
		// attribute named aibe[i] is written with value "1". A mask matching indexes 0 and 2
		// yields two attributes, in array order.
		for (int j = aibb.Length; i < j; i++)
		{
			if ((errorType & aibb[i]) != 0)
			{
				writer.WriteAttributeString(aibe[i], "1");
			}
		}
	}

	private string GetRangeAddress(IgnoreErrorEntry entry)
	{
		if (entry == null)
		{
			throw new ArgumentNullException("entry");
		}
		List<Rectangle> list = entry.GetRanges();
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			Rectangle rectangle = list[i];
			// Rectangle coordinates are zero-based while GetCellName takes one-based column then
			// row, so Left=0, Top=0 becomes (1, 1). A single-cell rectangle yields one name, and a
			// larger one yields "first:last".
			string value2 = CellAddressFormatter.GetCellName(rectangle.Left + 1, rectangle.Top + 1);
			stringBuilder.Append(value2);
			if (rectangle.Left != rectangle.Right || rectangle.Top != rectangle.Bottom)
			{
				stringBuilder.Append(':');
				string value = CellAddressFormatter.GetCellName(rectangle.Right + 1, rectangle.Bottom + 1);
				stringBuilder.Append(value);
			}
			// Ranges are separated by single spaces, with no separator after the last one. An
			// empty range list returns an empty string.
			if (i != count - 1)
			{
				stringBuilder.Append(' ');
			}
		}
		return stringBuilder.ToString();
	}

	private Stream GetDefaultStream(int index)
	{
		Stream result = null;
		// Returns null when aibm is null or the index is at or beyond its count, rather than
		// throwing.
		if (aibm != null && index < aibm.Count)
		{
			result = aibm[index];
		}
		return result;
	}
}
