/*
 * Serializes an external workbook reference into spreadsheet XML and builds the package
 * relationship that the written part points at. WriteExternalLink sends a book to the OLE-link
 * writer or the general external writer, or returns null for add-in functions and internal
 * references. Both writers turn the book's URL into a relationship target and type, store it in a
 * new RelationsCollection under a generated ID, write that ID into the XML and return the
 * collection. The external writer fills its body from sheet names, extern names and per-sheet cell
 * records. WriteWorksheetData reserves a sheet-level relationship ID when a sheet has shapes
 * beyond its VML shapes and autofilters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class OpenXmlSerializer
{
	/// <summary>
	/// A null return means no part or relationship is produced; book is dereferenced here before
	/// any null check, so callers must pass one.
	/// </summary>
	public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteExternalLink(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook book)
	{
		if (book.IsAddInFunctions)
		{
			return null;
		}
		if (book.IsInternalReference)
		{
			return null;
		}
		// The OLE-link test comes after both null cases, so a book flagged as an OLE link and an
		// internal reference still yields null.
		if (book.IsOleLink)
		{
			return WriteOleLinkRelations(writer, book);
		}
		return WriteExternalRelations(writer, book);
	}

	public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteExternalRelations(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook book)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		// These guards repeat the dispatcher's exclusions, so a direct call with an add-in or
		// internal book also writes nothing.
		if (book.IsInternalReference)
		{
			return null;
		}
		if (book.IsAddInFunctions)
		{
			return null;
		}
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = new MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection();
		// The same ID string is the collection key and the attribute value written below.
		string relationId = relations.GenerateRelationId();
		string url = NormalizeText(book.URL);
		bool exists = true;
		bool isRelative;
		// A URL starting with either prefix is absolute; otherwise it is relative unless its first
		// character is '/', so "/data/a.xlsx" is absolute and "a.xlsx" is relative.
		if (url.StartsWith(RecordTableEnumerator.b("", 0)) || url.StartsWith(RecordTableEnumerator.b("", 0)))
		{
			isRelative = false;
		}
		else
		{
			isRelative = !(url[0] == '/');
		}
		if (isRelative)
		{
			// Only relative paths matching neither test are probed; File.Exists resolves them
			// against the current directory and returns false on a bad path, while unprobed paths
			// keep exists true.
			if (!url.Contains(RecordTableEnumerator.b("", 0)) && !url.StartsWith(RecordTableEnumerator.b("", 0)))
			{
				exists = File.Exists(url);
			}
			if (exists)
			{
				// A missing relative file keeps its bare text and selects the second relationship
				// type below.
				url = RecordTableEnumerator.b("", 0) + url;
			}
		}
		string relationType;
		if (exists)
		{
			relationType = RecordTableEnumerator.b("", 0);
		}
		else
		{
			relationType = RecordTableEnumerator.b("", 0);
		}
		relations[relationId] = new PackageRelationship2(url, relationType, true);
		// Sheet names, extern names and worksheets are written inside the inner element in that
		// order; each helper writes nothing when its count is zero.
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), relationId);
		WriteSheetNames(writer, book);
		WriteExternNames(writer, book);
		WriteWorksheets(writer, book);
		writer.WriteEndElement();
		writer.WriteEndElement();
		return relations;
	}

	/// <summary>
	/// Uses the same URL resolution as WriteExternalRelations but has no add-in or
	/// internal-reference guards.
	/// </summary>
	public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection WriteOleLinkRelations(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook book)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = new MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection();
		string relationId = relations.GenerateRelationId();
		string url = NormalizeText(book.URL);
		bool exists = true;
		bool isRelative;
		if (url.StartsWith(RecordTableEnumerator.b("", 9)) || url.StartsWith(RecordTableEnumerator.b("", 9)))
		{
			isRelative = false;
		}
		else
		{
			isRelative = !(url[0] == '/');
		}
		if (isRelative)
		{
			if (!url.Contains(RecordTableEnumerator.b("", 9)) && !url.StartsWith(RecordTableEnumerator.b("", 9)))
			{
				exists = File.Exists(url);
			}
			if (exists)
			{
				url = RecordTableEnumerator.b("", 9) + url;
			}
		}
		string relationType;
		if (exists)
		{
			relationType = RecordTableEnumerator.b("", 9);
		}
		else
		{
			relationType = RecordTableEnumerator.b("", 9);
		}
		relations[relationId] = new PackageRelationship2(url, relationType, true);
		// WriteStartDocument(true) emits a declaration with standalone="yes", which XmlWriter
		// accepts only before any other content, so the writer must be unused here.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		writer.WriteStartElement(RecordTableEnumerator.b("", 9));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("", 9));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), relationId);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), book.ProgramId);
		writer.WriteStartElement(RecordTableEnumerator.b("", 9));
		writer.WriteStartElement(RecordTableEnumerator.b("", 9));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		// These four calls close, innermost first, the element holding the three fixed attributes
		// and the three elements opened before it.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		return relations;
	}

	private void WriteWorksheets(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook book)
	{
		int count = book.Worksheets.Count;
		if (count <= 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 16));
		for (int i = 0; i < count; i++)
		{
			MellaRio.Core.Spreadsheet.XlsExternWorksheet sheet = book.Worksheets.Values[i];
			// An existing dictionary is the sheet's own, so the index entry stays on the sheet
			// after this call; only a null one is replaced by a local dictionary.
			Dictionary<string, string> attributes = sheet.AdditionalAttributes;
			if (attributes == null)
			{
				attributes = new Dictionary<string, string>();
			}
			attributes[RecordTableEnumerator.b("", 16)] = sheet.Index.ToString();
			// Each sheet becomes one child of the element opened above.
			WriteCellRecords(writer, sheet.CellRecords, null, RecordTableEnumerator.b("", 16), attributes, false);
		}
		writer.WriteEndElement();
	}

	private void WriteSheetNames(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook book)
	{
		// SheetNumber bounds the loop, so GetSheetName is asked for indexes 0 through SheetNumber
		// minus 1.
		int sheetNumber = book.SheetNumber;
		if (sheetNumber <= 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		for (int i = 0; i < sheetNumber; i++)
		{
			string sheetName = book.GetSheetName(i);
			writer.WriteStartElement(RecordTableEnumerator.b("", 4));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), sheetName);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteExternNames(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsExternWorkbook book)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		ExternNameCollection externNames = book.ExternNames;
		int count = externNames.Count;
		if (count <= 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 12));
		for (int i = 0; i < count; i++)
		{
			WriteExternNameItem(writer, externNames.GetItem(i));
		}
		writer.WriteEndElement();
	}

	private void WriteExternNameItem(System.Xml.XmlWriter writer, ExternName externName)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (externName == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		BiffRecord35 record = externName.GetRecord();
		writer.WriteStartElement(RecordTableEnumerator.b("", 7));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 7), externName.GetName());
		// A sheet ID of 0 omits the attribute: ID 3 writes "3", ID 0 writes only the name.
		int sheetId = record.GetSheetId();
		if (sheetId != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), sheetId.ToString());
		}
		writer.WriteEndElement();
	}

	private void WriteWorksheetData(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// With 5 shapes, 3 VML and 2 autofilters the difference is 0, so the element is written
		// only if HasAlternateContent is true; 6 shapes give 1 and write it.
		if (sheet.Shapes.Count - sheet.VmlShapesCount - sheet.AutoFilters.Count > 0 || HasAlternateContent(sheet.Shapes))
		{
			WorksheetDataHolder dataHolder = sheet.DataHolder;
			string relationId = dataHolder.ChartPartName;
			// The ID is cached in ChartPartName and reserved in SheetRelations with a null target,
			// so later calls reuse it.
			if (relationId == null)
			{
				relationId = dataHolder.SheetRelations.GenerateRelationId();
				dataHolder.ChartPartName = relationId;
				dataHolder.SheetRelations[relationId] = null;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), relationId);
			writer.WriteEndElement();
		}
	}
}
