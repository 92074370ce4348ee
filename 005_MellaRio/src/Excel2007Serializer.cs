using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class Excel2007Serializer
{
    /// <summary>
    /// Writes the external link part of the extern workbook and returns its relations.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="workbook">Extern workbook to write.</param>
    /// <returns><see cref="T:RelationsCollection"/> instance or null if
    /// nothing was written</returns>
    public RelationsCollection WriteExternalLink(XmlWriter writer,
        XlsExternWorkbook workbook)
    {
        if (workbook.IsAddInFunctions || workbook.IsInternalReference)
            return null;

        if (workbook.IsOleLink)
        {
            return (WriteOleLinkRelations(writer, workbook));
        }
        else
        {
            return(WriteExternalBookRelations(writer, workbook));
        }
    }


    /// <summary>
    /// Writes the externalBook entry and returns its relations collection.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="workbook">Extern workbook to write.</param>
    /// <returns><see cref="T:RelationsCollection"/> instance or null if
    /// the workbook is an internal reference or add-in functions</returns>
    /// <exception cref="T:ArgumentNullException">Raised when one of
    /// the arguments is null.</exception>
    public RelationsCollection WriteExternalBookRelations(XmlWriter writer,
        XlsExternWorkbook workbook)
    {
        RelationsCollection result = null;
        string relationId, url;
        bool isExistingFile, isRelativePath;

        if (writer == null)
            throw new ArgumentNullException("writer");
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        if (workbook.IsAddInFunctions || workbook.IsInternalReference)
            return null;

        result = new RelationsCollection();
        relationId = result.GenerateRelationId();
        url = NormalizeString(workbook.URL);
        isExistingFile = true;
        if (url.StartsWith("#") || url.StartsWith(""))
        {
            isRelativePath = false;
        }
        else
        {
            isRelativePath = url[0] != '/';
        }
        if (isRelativePath)
        {
            if (!url.Contains("") && !url.StartsWith(""))
                isExistingFile = File.Exists(url);
            if (isExistingFile)
                url = "file:///" + url;
        }
        string relationType = isExistingFile
            ? "http://schemas.openxmlformats.org"
                + "/officeDocument/2006/" +
                "relationships/externalLink"
            : "";
        result[relationId] = new Relation(
            url, relationType, true);

        writer.WriteStartElement("externalLink", "http://schemas.openxmlformats.org" +
            "/spreadsheetml/2006/main");
        writer.WriteStartElement("externalBook");
        writer.WriteAttributeString(
            "id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships",
            relationId);

        WriteSheetNames(writer, workbook);

        WriteExternalNames(writer, workbook);
        WriteWorksheetCaches(writer, workbook);

        writer.WriteEndElement();
        writer.WriteEndElement();

        return result;
    }


    /// <summary>
    /// Writes the OLE link entry and returns its relations collection.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="workbook">Extern workbook to write.</param>
    /// <returns><see cref="T:RelationsCollection"/> instance</returns>
    /// <exception cref="T:ArgumentNullException">Raised when one of
    /// the arguments is null.</exception>
    public RelationsCollection WriteOleLinkRelations
        (XmlWriter writer, XlsExternWorkbook workbook)
    {
        RelationsCollection result = null;
        string relationId, url;
        bool isExistingFile, isRelativePath;

        if (writer == null)
            throw new ArgumentNullException("writer");
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        result = new RelationsCollection();
        relationId = result.GenerateRelationId();
        url = NormalizeString(workbook.URL);
        isExistingFile = true;
        if (url.StartsWith("#") || url.StartsWith(""))
        {
            isRelativePath = false;
        }
        else
        {
            isRelativePath = url[0] != '/';
        }
        if (isRelativePath)
        {
            if (!url.Contains("") && !url.StartsWith(""))
                isExistingFile = File.Exists(url);
            if (isExistingFile)
                url = "file:///" + url;
        }
        string relationType = isExistingFile
            ? "http://schemas.openxmlformats.org/" +
                "officeDocument/2006/relationships/oleObject"
            : "";
        result[relationId] = new Relation(
            url, relationType, true);

        writer.WriteStartDocument(true);
        writer.WriteStartElement(
            "externalLink", "http://schemas.openxmlformats.org" +
            "/spreadsheetml/2006/main");

        writer.WriteStartElement("externalBook");
        writer.WriteAttributeString(
            "", "id", null,
            "http://schemas.openxmlformats.org" +
            "/officeDocument/2006/relationships");
        writer.WriteAttributeString(
            "id",
            "http://schemas.openxmlformats.org/" +
            "officeDocument/2006/relationships",
            relationId);
        writer.WriteAttributeString(
            "progId",
            workbook.ProgramId);

        writer.WriteStartElement(
            "oleLink");
        writer.WriteStartElement("oleItem");
        writer.WriteAttributeString("name", "Sheet1");
        writer.WriteAttributeString("icon", "false");
        writer.WriteAttributeString("dvAspect", "DVASPECT_CONTENT");
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();

        return result;
    }


    /// <summary>
    /// Writes the cached cell data of the extern worksheets.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="workbook">Extern workbook to write.</param>
    private void WriteWorksheetCaches(XmlWriter writer, XlsExternWorkbook workbook)
    {
        int sheetCount = workbook.Worksheets.Count;
        if (sheetCount <= 0)
            return;

        writer.WriteStartElement("sheetDataSet");
        for (int i = 0; i < sheetCount; ++i)
        {
            Dictionary<string, string> attributes;
            XlsExternWorksheet worksheet =
                workbook.Worksheets.Values[i];

            attributes = worksheet.AdditionalAttributes;
            if (attributes == null)
                attributes = new Dictionary<string, string>();
            attributes["sheetDataSet"] = worksheet.Index.ToString();
            WriteRows(writer, worksheet.CellRecords, null,
                "sheetDataSet", attributes, false);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the sheetNames entry.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="workbook">Extern workbook to write.</param>
    private void WriteSheetNames(XmlWriter writer, XlsExternWorkbook workbook)
    {
        int sheetCount = workbook.SheetNumber;
        if (sheetCount <= 0)
            return;

        writer.WriteStartElement("sheetNames");
        for (int i = 0; i < sheetCount; ++i)
        {
            string sheetName = workbook.GetSheetName(i);

            writer.WriteStartElement("sheetNames");
            writer.WriteAttributeString("sheetNames", sheetName);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the names defined in the extern workbook.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="workbook">Extern workbook to write.</param>
    /// <exception cref="T:ArgumentNullException">Raised when one of
    /// the arguments is null.</exception>
    private void WriteExternalNames(XmlWriter writer, XlsExternWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        ExternNameCollection names = workbook.ExternNames;
        int count = names.Count;
        if (count <= 0)
            return;

        writer.WriteStartElement("");
        for (int i = 0; i < count; ++i)
        {
            WriteDefinedName(writer, names.GetName(i));
        }
        writer.WriteEndElement();
    }


    /// <summary>
    /// Serializes the <paramref name="name"/> to
    /// <paramref name="writer"/>
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="name">Source extern name to write.</param>
    /// <exception cref="T:ArgumentNullException">Raised when one of
    /// the arguments is null.</exception>
    private void WriteDefinedName(XmlWriter writer, ExternName name)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (name == null)
            throw new ArgumentNullException("");

        ExternNameRange range = name.GetRange();

        writer.WriteStartElement("definedName");
        writer.WriteAttributeString("", name.GetName());
        int sheetId = range.GetSheetId();
        if (sheetId != 0)
            writer.WriteAttributeString("", sheetId.ToString());

        writer.WriteEndElement();
    }


    /// <summary>
    /// Writes the drawing entry of the worksheet.
    /// </summary>
    /// <param name="writer">Target xml stream.</param>
    /// <param name="sheet">Worksheet to write.</param>
    /// <exception cref="T:ArgumentNullException">Raised when one of
    /// the arguments is null.</exception>
    private void WriteWorksheetDrawing(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("drawing");
        if (sheet == null)
            throw new ArgumentNullException("");

        if (sheet.Shapes.Count -
            sheet.VmlShapesCount - sheet.AutoFilters.Count > 0
            || HasAlternateContentShapes(sheet.Shapes))
        {
            WorksheetDataHolder container = sheet.DataHolder;
            string target = container.DrawingRelationId;
            if (target == null)
            {
                container.DrawingRelationId = target = container.Relations.GenerateRelationId();
                container.Relations[target] = null;
            }
            writer.WriteStartElement("drawing");
            writer.WriteAttributeString("id",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships",
                target);
            writer.WriteEndElement();
        }
    }
}
