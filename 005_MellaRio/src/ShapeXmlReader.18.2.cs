/*
 * Reads parts of a spreadsheet package into the shared workbook, and copies border settings onto a
 * border writer. ReadRelation fills a RelationsCollection from relationship elements, and that
 * collection must be filled before ReadWorkbookElement runs, because each sheet element is
 * resolved through it and a missing id throws. ReadWorkbookElement clears the workbook's object,
 * worksheet and chart lists and rebuilds them, one ReadWorksheet call per sheet element. Each
 * relation a sheet claims is removed from the collection, so later code sees only relations no
 * sheet used. ApplyBorders and ReadAttributes stand apart from this path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Copies each present edge and diagonal onto the writer. Once UseBorder is true, every later
    /// border is copied without checking whether it differs.
    /// </summary>
    private void ApplyBorders(XlsBordersCollection borders, BorderWriter b)
    {
        IBorder border;

        if(borders == null)
            throw new ArgumentNullException("");
        if(b == null)
            throw new ArgumentNullException("");

        #region edges
        border = borders[BordersLineType.EdgeLeft];
        // Example: if the left edge equals the writer's current left colour and style, UseBorder
        // stays false and nothing is copied. If the right edge then differs, UseBorder becomes
        // true, and the top and bottom edges are copied even when they match.
        if(border != null && (b.UseBorder || IsBorderDifferent(border, b.LeftColor, b.LeftLineStyle)))
        {
            b.UseBorder = true;
            b.LeftColor.CopyFrom(border.OColor, true);
            b.LeftLineStyle = border.LineStyle;
        }

        border = borders[BordersLineType.EdgeRight];
        if(border != null && (b.UseBorder || IsBorderDifferent(border, b.RightColor, b.RightLineStyle)))
        {
            b.UseBorder = true;
            b.RightColor.CopyFrom(border.OColor, true);
            b.RightLineStyle = border.LineStyle;
        }

        border = borders[BordersLineType.EdgeTop];
        if(border != null && (b.UseBorder || IsBorderDifferent(border, b.TopColor, b.TopLineStyle)))
        {
            b.UseBorder = true;
            b.TopColor.CopyFrom(border.OColor, true);
            b.TopLineStyle = border.LineStyle;
        }

        border = borders[BordersLineType.EdgeBottom];
        if(border != null && (b.UseBorder || IsBorderDifferent(border, b.BottomColor, b.BottomLineStyle)))
        {
            b.UseBorder = true;
            b.BottomColor.CopyFrom(border.OColor, true);
            b.BottomLineStyle = border.LineStyle;
        }
        #endregion

        #region diaglines

        // Both diagonals share DiagonalColor, and the up line is handled after the down line, so
        // the up line's colour wins when both are copied.
        border = borders[BordersLineType.DiagonalDown];
        if(border != null)
        {
            if(b.UseBorder || IsBorderDifferent(border, b.DiagonalColor, b.DownLineStyle))
            {
                b.UseBorder = true;
                b.DiagonalColor.CopyFrom(border.OColor, true);
                b.DownLineStyle = border.LineStyle;
            }
            // The show flag is taken from any present diagonal, even when its colour and style
            // were not copied.
            b.ShowDiagonalDown = border.ShowDiagonalLine;
        }

        border = borders[BordersLineType.DiagonalUp];
        if(border != null)
        {
            if(b.UseBorder || IsBorderDifferent(border, b.DiagonalColor, b.UpLineStyle))
            {
                b.UseBorder = true;
                b.DiagonalColor.CopyFrom(border.OColor, true);
                b.UpLineStyle = border.LineStyle;
            }
            b.ShowDiagonalUp = border.ShowDiagonalLine;
        }

        #endregion
    }

    /// <summary>
    /// Returns true when the colour type, the colour value or the line style differs.
    /// </summary>
    private static bool IsBorderDifferent(IBorder border, OColor color,
        LineStyleType lineStyle)
    {
        return border.OColor.ColorType != color.ColorType
            || border.OColor.Value != color.Value
            || border.LineStyle != lineStyle;
    }

    /// <summary>
    /// Missing attributes leave their values null, and the entry is still built and stored under
    /// the Id value.
    /// </summary>
    private static void ReadRelation(XmlReader xmlReader, RelationsCollection relations)
    {
        String relationId = null, target = null, filter = null;
        bool isfilter = false;
        String fileDesc = "filter";
        RelationEntry relFile;

        if(xmlReader == null)
            throw new ArgumentNullException("");
        if(relations == null)
            throw new ArgumentNullException("");

        if(xmlReader.MoveToAttribute("Id"))
            relationId = xmlReader.Value;
        if(xmlReader.MoveToAttribute("Type"))
            target = xmlReader.Value;
        if(xmlReader.MoveToAttribute("Target"))
        {
            filter = xmlReader.Value;
            // Any Target that contains "filter", in any letter case, collapses to the literal
            // "filter"; for example "../Filters/Filter1.xml" becomes "filter".
            if(filter.ToLower().Contains(fileDesc))
                filter = fileDesc;
        }
        if(xmlReader.MoveToAttribute(""))
            isfilter = (xmlReader.Value == "");

        // The Target-derived value is passed first and the Type value second.
        relFile = new RelationEntry(filter, target, isfilter);

        relations[relationId] = relFile;
    }

    /// <summary>
    /// Expects the reader to be on the workbook element, and leaves it just past that element's end
    /// tag.
    /// </summary>
    private void ReadWorkbookElement(XmlReader xmlReader, RelationsCollection relations, RelationResolver provider,
        String fullFilePath)
    {
        if(xmlReader == null)
            throw new ArgumentNullException("");
        if(relations == null)
            throw new ArgumentNullException("");

        if(xmlReader.LocalName != "workbook")
            throw new XmlException("" + xmlReader.Name);

        // Clearing first means the workbook holds only the sheets found in this element.
        this.workbook.Objects.Clear();
        this.workbook.InnerWorksheets.Clear();
        this.workbook.InnerCharts.Clear();

        xmlReader.Read();

        while(xmlReader.NodeType != XmlNodeType.EndElement)
        {
            // After ReadWorksheet has moved onto one of a sheet's attributes, this branch reads
            // past it to reach the next sibling.
            if(xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
                continue;
            }

            if(xmlReader.LocalName == "sheet")
            {
                ReadWorksheet(xmlReader, relations, provider, fullFilePath);
            }
            else
            {
                // Any child element other than sheet stops the load.
                throw new XmlException("" + xmlReader.Value);
            }
        }

        xmlReader.Read();
    }

    /// <summary>
    /// Resolves the sheet's relation by its id and adds a worksheet or chart according to the
    /// relation's Type.
    /// </summary>
    private void ReadWorksheet
        (XmlReader xmlReader, RelationsCollection relations, RelationResolver provider, String fullFilePath)
    {
        String sheetId = null, Id = null, sheetname = null, state = null;
        XlsWorksheetBase sheet = null;
        RelationEntry file = null;
        String relationType;

        if(xmlReader == null)
            throw new ArgumentNullException("");
        if(relations == null)
            throw new ArgumentNullException("");

        if(xmlReader.MoveToAttribute("name"))
            sheetname = xmlReader.Value;
        if(xmlReader.MoveToAttribute("state"))
            state = xmlReader.Value;
        if(xmlReader.MoveToAttribute("id", ""))
            Id = xmlReader.Value;
        if(xmlReader.MoveToAttribute(""))
            sheetId = xmlReader.Value;

        if("".Equals(state) && string.IsNullOrEmpty(Id))
            return;

        file = relations[Id];
        // A sheet whose id has no relation entry is treated as malformed XML.
        if(file == null)
            throw new XmlException("");
        if(file.Type == "")
            return;

        relationType = file.Type;
        if(relationType == "")
        {
            sheet = (XlsWorksheetBase)this.workbook.InnerWorksheets.Add(sheetname);
        }
        else
            if(relationType == "")
            {
                sheet = (XlsWorksheetBase)this.workbook.InnerCharts.Add(sheetname);
            }
            else
            {
                throw new XmlException("" + file.Type);
            }

        // The data holder keeps the provider, the relation entry and the package path, so the
        // sheet's content is reached through them rather than read here.
        sheet.DataHolder = new WorksheetDataHolder(provider, file, fullFilePath);

        sheet.BoundSheet.SetRelationId(Id);
        sheet.BoundSheet.SetSheetId(sheetId);

        sheet.IsSaved = true;
        this.SetSheetVisibility(sheet, state);

        // Removing the claimed relation leaves only unclaimed relations in the collection.
        relations.Remove(Id);
    }

    /// <summary>
    /// A null state keeps the sheet's current visibility. Matching is case-sensitive, so "Hidden"
    /// throws like any other unknown value.
    /// </summary>
    private void SetSheetVisibility(XlsWorksheetBase sheet, String state)
    {
        if(state == null)
            return;

        switch(state)
        {
            case "hidden":
            {
                sheet.Visibility = WorksheetVisibility.Hidden;
                break;
            }

            case "veryHidden":
            {
                sheet.Visibility = WorksheetVisibility.StrongHidden;
                break;
            }

            case "visible":
            {
                sheet.Visibility = WorksheetVisibility.Visible;
                break;
            }

            default:
                throw new ArgumentException("");
        }
    }

    /// <summary>
    /// Both named attributes are required, and a missing one throws ParseFailureException. Add
    /// throws when the key is already present, so a repeated key fails rather than overwriting.
    /// </summary>
    private void ReadAttributes(XmlReader xmlReader, IDictionary<string, string> values, string keyAttribute,
        string valueAttribute)
    {
        string key = null, value = null;

        if(xmlReader.MoveToAttribute(keyAttribute))
            key = xmlReader.Value;
        if(xmlReader.MoveToAttribute(valueAttribute))
            value = xmlReader.Value;

        if(key == null || value == null)
            throw new ParseFailureException("");

        if(key.Equals("") || key.Equals("") || key.Equals("") || key.Equals("")
            || key.Equals("") || key.Equals("") || key.Equals(""))
            key = key.ToLower();

        values.Add(key, value);
    }
}
