/*
 * Reads worksheet and document-property XML from a spreadsheet package into the in-memory workbook
 * model, using forward-only XmlReader passes. ReadSheetProperties copies attributes onto the
 * sheet, then walks the child elements and hands some of them to ReadThemeColor,
 * ReadOutlineProperties and ReadFitToPage, which set flags on the sheet's page setup.
 * ReadBackgroundImage resolves a relationship id through the sheet's data holder to a package
 * entry and decodes that entry as a bitmap. ReadCoreProperties and ReadExtendedProperties map
 * child element names to integer keys through lazily built shared dictionaries, then store each
 * element's text on the workbook's built-in or custom properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Spire.CompoundFile.XLS;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
/// <summary>
/// Attributes are handled first, then the child elements. On return the reader sits past this
/// element, either past its end tag or past the self-closing tag.
/// </summary>
void ReadSheetProperties(XmlReader reader, XlsWorksheetBase sheet)
{
	if (reader == null)
	{
		throw new ArgumentNullException(nameof(reader));
	}
	if (sheet == null)
	{
		throw new ArgumentNullException("sheetInfo");
	}
	while (reader.MoveToNextAttribute())
	{
		switch (reader.LocalName)
		{
		case "codeName":
			sheet.CodeName = reader.Value;
			break;
		case "transitionEvaluation":
			// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and throws
			// FormatException otherwise. Attributes with unlisted names are ignored.
			sheet.IsTransitionEvaluation = XmlConvert.ToBoolean(reader.Value);
			break;
		}
	}
	// This returns from the last attribute to the element. IsEmptyElement reports false while the
	// reader is positioned on an attribute.
	reader.MoveToElement();
	if (reader.IsEmptyElement)
	{
		// A self-closing element has no end tag, so one Read moves past it.
		reader.Read();
		return;
	}
	reader.Read();
	// The loop stops at this element's end tag, so every branch must advance the reader or the
	// loop would never end. Text, whitespace and comments are skipped.
	while (reader.NodeType != XmlNodeType.EndElement)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			continue;
		}
		string localName = reader.LocalName;
		if (localName == "tabColor")
		{
			this.ReadThemeColor(reader, sheet.TabColorObject);
			reader.Read();
		}
		else if (localName == "")
		{
			// If the page setup is not an IPageSetup, the `as` cast yields null and the callee
			// throws ArgumentNullException.
			this.ReadOutlineProperties(reader, sheet.PageSetupBase as IPageSetup);
		}
		else if (localName == "")
		{
			this.ReadFitToPage(reader, sheet.PageSetupBase as IPageSetup);
		}
		else
		{
			reader.Skip();
		}
	}
	// Consumes this element's end tag.
	reader.Read();
}

void ReadFitToPage(XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
{
	if (reader == null)
	{
		throw new ArgumentNullException(nameof(reader));
	}
	if (pageSetup == null)
	{
		throw new ArgumentNullException(nameof(pageSetup));
	}
	// An element with any other name raises XmlException before any attribute is read.
	if (reader.LocalName != "")
	{
		throw new XmlException();
	}
	while (reader.MoveToNextAttribute())
	{
		if (reader.LocalName == "fitToPage")
		{
			// If the attribute is absent, IsFitToPage keeps its previous value.
			pageSetup.IsFitToPage = XmlConvert.ToBoolean(reader.Value);
		}
	}
	// Reading from an attribute position moves to the node after the element's start tag. The
	// element is fully consumed only when it is self-closing.
	reader.Read();
}

void ReadOutlineProperties(XmlReader reader, MellaRio.Core.IPageSetup pageSetup)
{
	if (reader == null)
	{
		throw new ArgumentNullException(nameof(reader));
	}
	if (pageSetup == null)
	{
		throw new ArgumentNullException(nameof(pageSetup));
	}
	// Absent attributes leave the matching summary flags unchanged.
	while (reader.MoveToNextAttribute())
	{
		switch (reader.LocalName)
		{
		case "summaryBelow":
			pageSetup.IsSummaryRowBelow = XmlConvert.ToBoolean(reader.Value);
			break;
		case "summaryRight":
			pageSetup.IsSummaryColumnRight = XmlConvert.ToBoolean(reader.Value);
			break;
		}
	}
	reader.MoveToElement();
	// Skip from the element consumes it together with any children, leaving the reader on the next
	// sibling.
	reader.Skip();
}

void ReadBackgroundImage(XmlReader reader, XlsWorksheet sheet, string basePath)
{
	if (reader == null)
	{
		throw new ArgumentNullException(nameof(reader));
	}
	if (sheet == null)
	{
		throw new ArgumentNullException(nameof(sheet));
	}
	if (basePath == null)
	{
		throw new ArgumentNullException(nameof(basePath));
	}
	while (reader.MoveToNextAttribute())
	{
		// Only the first id attribute is used, because the break ends the attribute loop.
		if (reader.LocalName == "id")
		{
			string id = reader.Value;
			WorksheetDataHolder dataHolder = sheet.DataHolder;
			RelationsCollection relations = dataHolder.uxg();
			RelationEntry relation = relations[id];
			WorkbookSerializer package = dataHolder.uwz();
			ZipEntry entry = package.alme(relation, basePath);
			Stream memoryStream = new MemoryStream();
			// This cast throws InvalidCastException if the entry's stream is not a MemoryStream.
			MemoryStream ms = (MemoryStream)entry.DataStream();
			// WriteTo copies the whole buffer no matter what the source's Position is.
			ms.WriteTo(memoryStream);
			sheet.PageSetup.BackgoundImage = (Bitmap)Image.FromStream(memoryStream);
			// The relation is dropped from the sheet's relations collection once the image has
			// been loaded.
			relations.Remove(id);
			break;
		}
	}
	reader.Skip();
}

public void ReadCoreProperties(XmlReader reader)
{
	if (reader == null)
	{
		throw new ArgumentNullException(nameof(reader));
	}
	// Moves past the XML declaration, whitespace and other leading non-element nodes to reach the
	// root element.
	while (reader.NodeType != XmlNodeType.Element)
	{
		reader.Read();
	}
	if (reader.LocalName != "")
	{
		throw new XmlException(string.Concat("", reader.LocalName));
	}
	if (reader.IsEmptyElement)
	{
		// For an empty root, the method returns with the reader still on that element.
		return;
	}
	XlsBuiltInDocumentProperties properties = asmd.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
	reader.Read();
	while (reader.NodeType != XmlNodeType.EndElement)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			continue;
		}
		string localName = reader.LocalName;
		// The name-to-key table is built on the first element seen and kept in a shared static
		// field, so later calls reuse it.
		if (LookupTables2.bcxz == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add("Category", 0);
			dictionary.Add("CreatedTime", 1);
			dictionary.Add("Author", 2);
			dictionary.Add("Keywords", 3);
			dictionary.Add("LastAuthor", 4);
			dictionary.Add("LastSaveTime", 5);
			dictionary.Add("MarkAsFinal", 6);
			dictionary.Add("Paragraphs", 7);
			dictionary.Add("Subject", 8);
			dictionary.Add("Title", 9);
			LookupTables2.bcxz = dictionary;
		}
		int key;
		if (!LookupTables2.bcxz.TryGetValue(localName, out key))
		{
			// An unlisted element is skipped whole, including its children.
			reader.Skip();
			continue;
		}
		// Each key stores the element's text on one property. For example, an element named
		// Subject maps to 8 and sets properties.Subject.
		switch (key)
		{
		case 0:
			properties.Category = this.ReadElementValue(reader);
			break;
		case 1:
			// DateTime.Parse uses the current culture and throws FormatException on text it cannot
			// parse.
			properties.CreatedTime = DateTime.Parse(this.ReadElementValue(reader));
			break;
		case 2:
			properties.Author = this.ReadElementValue(reader);
			break;
		case 3:
			properties.Comments = this.ReadElementValue(reader);
			break;
		case 4:
			properties.Keywords = this.ReadElementValue(reader);
			break;
		case 5:
			properties.LastAuthor = this.ReadElementValue(reader);
			break;
		case 6:
			properties.LastPrinted = DateTime.Parse(this.ReadElementValue(reader));
			break;
		case 7:
			properties.LastSaveTime = DateTime.Parse(this.ReadElementValue(reader));
			break;
		case 8:
			properties.Subject = this.ReadElementValue(reader);
			break;
		case 9:
			properties.Title = this.ReadElementValue(reader);
			break;
		default:
			reader.Skip();
			break;
		}
	}
}

public void ReadExtendedProperties(XmlReader reader)
{
	if (reader == null)
	{
		throw new ArgumentNullException(nameof(reader));
	}
	while (reader.NodeType != XmlNodeType.Element)
	{
		reader.Read();
	}
	if (reader.LocalName != "")
	{
		throw new XmlException(string.Concat("", reader.LocalName));
	}
	if (reader.IsEmptyElement)
	{
		return;
	}
	XlsBuiltInDocumentProperties properties = asmd.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
	reader.Read();
	while (reader.NodeType != XmlNodeType.EndElement)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			continue;
		}
		string localName = reader.LocalName;
		// This is the same lazy, shared table pattern, with 15 names.
		if (LookupTables2.bcya == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
			dictionary.Add("Category", 0);
			dictionary.Add("CreatedTime", 1);
			dictionary.Add("Author", 2);
			dictionary.Add("Keywords", 3);
			dictionary.Add("LastAuthor", 4);
			dictionary.Add("LastSaveTime", 5);
			dictionary.Add("MarkAsFinal", 6);
			dictionary.Add("Paragraphs", 7);
			dictionary.Add("Subject", 8);
			dictionary.Add("Title", 9);
			dictionary.Add("Template", 10);
			dictionary.Add("Lines", 11);
			dictionary.Add("Pages", 12);
			dictionary.Add("Slides", 13);
			dictionary.Add("Words", 14);
			LookupTables2.bcya = dictionary;
		}
		int key;
		if (!LookupTables2.bcya.TryGetValue(localName, out key))
		{
			reader.Skip();
			continue;
		}
		switch (key)
		{
		case 0:
			properties.ApplicationName = this.ReadElementValue(reader);
			break;
		case 1:
			// XmlConvert.ToInt32 throws FormatException for non-integer text and OverflowException
			// for values outside the Int32 range.
			properties.Characters = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 2:
			properties.Company = this.ReadElementValue(reader);
			break;
		case 3:
			properties.LineCount = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 4:
			properties.Manager = this.ReadElementValue(reader);
			break;
		case 5:
			properties.MultimediaClipCount = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 6:
			properties.SlideCount = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 7:
			properties.PageCount = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 8:
			properties.ParagraphCount = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 9:
			properties.PresentationTarget = this.ReadElementValue(reader);
			break;
		case 10:
			properties.Template = this.ReadElementValue(reader);
			break;
		case 11:
			// The number is taken as minutes, so "90" becomes an EditTime of one hour and thirty
			// minutes.
			properties.EditTime = TimeSpan.FromMinutes(XmlConvert.ToInt32(this.ReadElementValue(reader)));
			break;
		case 12:
			properties.WordCount = XmlConvert.ToInt32(this.ReadElementValue(reader));
			break;
		case 13:
		{
			CustomPropertyCollection customProps = (CustomPropertyCollection)asmd.CustomDocumentProperties;
			XlsDocumentProperty xlsProperty = (XlsDocumentProperty)customProps.faz("_MarkAsFinal");
			// A fixed suffix is appended and the result is stored as UTF-16 bytes. For example,
			// "x" becomes "xMarkedAsFinal1", which is 15 characters and so 30 bytes.
			xlsProperty.Blob = Encoding.Unicode.GetBytes(string.Concat(this.ReadElementValue(reader), "MarkedAsFinal1"));
			break;
		}
		case 14:
		{
			// ReadElementContentAsDouble reads the element's text and advances past the element. A
			// value of 15 sets Version2010, while 14 or lower leaves the version unchanged.
			double version = reader.ReadElementContentAsDouble();
			if (version > 14d)
			{
				asmd.Version = MellaRio.ExcelVersion.Version2010;
			}
			break;
		}
		default:
			reader.Skip();
			break;
		}
	}
}
}
