/*
 * Reads workbook XML: relationship entries become RelationsItem objects keyed by id, then each
 * sheet entry of the sheets element is matched to its relation and becomes a worksheet or a chart
 * in the shared workbook field. Relations must be read before the sheets element, because
 * ReadSheet looks each sheet's relation up and then removes it. Visibility codes, attribute pairs
 * and merged ranges are applied from single elements. Font lists are read by turning each child
 * element into a font added to the workbook and collecting the resulting indices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Each of the four attributes is optional: a missing one leaves id, type or target null and
    /// keep false. Keep is true only when its attribute equals the token exactly.
    /// </summary>
    private static void ReadRelation(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null )
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );
        if (relations == null)
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );

        string id = null;
        string type = null;
        string target = null;
        bool keep = false;

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            id = reader.Value;

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            type = reader.Value;

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            target = reader.Value;

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            keep = ( reader.Value == XLS_TOKEN.t_xlsFile );

        // The constructor takes target first and type second, which is not the order the
        // attributes are read in.
        RelationsItem item = new RelationsItem( target, type, keep );
        relations[id] = item;
    }

    /// <summary>
    /// The reader must be on the container element, or an XmlException is thrown.
    /// </summary>
    private void ReadWorkbookElements(XmlReader reader, RelationsCollection relations, ChartContext helper, string filePath)
    {
        if (reader == null )
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );
        if (relations == null)
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );
        if (reader.LocalName != XLS_TOKEN.t_xlsFile)
            throw new XmlException( XLS_TOKEN.t_xlsFile + reader.Name);

        // Objects, worksheets and charts are cleared first, so reading again rebuilds the sheet
        // lists from this element alone instead of appending to them.
        workbook.Objects.Clear();
        workbook.InnerWorksheets.Clear();
        workbook.InnerCharts.Clear();
        reader.Read();

        // Whitespace and other non-element nodes are stepped over. ReadSheet itself never calls
        // Read; once it has moved onto an attribute, the next pass takes the non-element branch,
        // and that Read moves past the sheet element.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            if (reader.LocalName != XLS_TOKEN.t_xlsFile)
                throw new XmlException( XLS_TOKEN.t_xlsFile + reader.Value);
            ReadSheet(reader, relations, helper, filePath);
        }
        // Consumes the container's end element so the caller resumes after it.
        reader.Read();
    }

    private void ReadSheet(XmlReader reader, RelationsCollection relations, ChartContext helper, string filePath)
    {
        string name = null;
        string relID = null;
        string sheetId = null;
        string hidden = null;
        RelationsItem item = null;
        XlsWorksheetBase sheet = null;

        if (reader == null )
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );
        if (relations == null)
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            name = ( reader.Value );

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            hidden = ( reader.Value );

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile, XLS_TOKEN.t_xlsFile))
            relID = ( reader.Value );

        if (reader.MoveToAttribute( XLS_TOKEN.t_xlsFile ))
            sheetId = ( reader.Value );

        // A sheet whose relation id is not in the collection throws, so the relation entries must
        // already be loaded.
        item = relations[relID];
        if (item == null)
            throw new XmlException( XLS_TOKEN.t_xlsFile );

        // The relation's type decides whether the sheet goes into the worksheet collection or the
        // chart collection; any other type throws.
        string relationType = item.GetRelationType();
        if (relationType == XLS_TOKEN.t_xlsFile)
        {
            sheet = (XlsWorksheetBase)workbook.InnerWorksheets.Add( name );
        }
        else if (relationType == XLS_TOKEN.t_xlsFile)
        {
            sheet = (XlsWorksheetBase)workbook.InnerCharts.Add( name );
        }
        else
        {
            throw new XmlException( XLS_TOKEN.t_xlsFile + item.GetRelationType());
        }

        sheet.DataHolder = new WorksheetDataHolder(helper, item, filePath);
        sheet.SheetInfo.SetRelationId(relID);
        sheet.SheetInfo.SetSheetId(sheetId);
        // The freshly built sheet is marked as saved.
        sheet.IsSaved = true;

        ApplyVisibility(sheet, hidden);
        // Removing the consumed relation means that, after all sheets are read, the collection
        // holds only entries that no sheet claimed.
        relations.Remove(relID);
    }

    /// <summary>
    /// A missing attribute (null) keeps the sheet's existing visibility. "0", "1" and "2" map to
    /// Visible, Hidden and StrongHidden; any other text throws.
    /// </summary>
    private void ApplyVisibility(XlsWorksheetBase sheet, string hidden)
    {
        if (hidden == null)
            return;

        switch ( hidden )
        {
            case "1":
                sheet.Visibility = WorksheetVisibility.Hidden;
                break;
            case "2":
                sheet.Visibility = WorksheetVisibility.StrongHidden;
                break;
            case "0":
                sheet.Visibility = WorksheetVisibility.Visible;
                break;
            default :
                throw new ArgumentException( XLS_TOKEN.t_xlsFile );
        }
    }

    /// <summary>
    /// Both attributes must be present or ParseFailureException is thrown. IDictionary.Add also
    /// throws if the key is already in props.
    /// </summary>
    private void ReadAttributePair(XmlReader reader, IDictionary<string, string> props, string keyName, string valueName)
    {
        string key = null, val = null;

        if (reader.MoveToAttribute( keyName ))
        {
            key = ( reader.Value );
        }

        if (reader.MoveToAttribute( valueName ))
        {
            val = ( reader.Value );
        }

        if (key == null || val == null)
        {
            throw new ParseFailureException( XLS_TOKEN.t_xlsFile );
        }

        props.Add( key, val );
    }

    private void ReadMergedCell( XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null )
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );
        if (sheet == null)
            throw new ArgumentNullException( XLS_TOKEN.t_xlsFile );
        // Other elements return without moving the reader.
        if ( reader.LocalName != XLS_TOKEN.t_xlsFile)
            return;

        // A merge element without its range attribute throws InvalidDataException.
        if (!reader.MoveToAttribute( XLS_TOKEN.t_xlsFile))
            throw new InvalidDataException();
        string rangeName = ( reader.Value );
        sheet.AllocatedRange[rangeName].Merge();
        reader.Skip();
    }

    /// <summary>
    /// Returns an empty list when the reader is not on the expected element. Otherwise each child
    /// element becomes one font, and its index is appended in document order.
    /// </summary>
    private List<int> ReadIdList(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(XLS_TOKEN.t_xlsFile);

        List<int> list = new List<int>();

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != XLS_TOKEN.t_xlsFile)
            return list;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // The returned index is ignored here, because ReadFontIndex already appends it to
                // list.
                this.ReadFontIndex(reader, list);
            }
            reader.Read();
        }
        return list;
    }

    private int ReadFontIndex(XmlReader reader, List<int> indexList)
    {
        XlsFont font;

        if (reader == null)
            throw new ArgumentNullException(XLS_TOKEN.t_xlsFile);

        // The theme colour, when ThemeIndex has a value, is set before ReadFont fills the font, so
        // colour data read from the element can still replace it.
        font = (XlsFont)this.workbook.CreateFont(null, false);

        reader.Read();
        if (ThemeIndex.HasValue)
        {
            font.OColor.SetTheme(ThemeIndex.Value, this.workbook);
        }
        ReadFont(reader, font);
        // The font returned by InnerFonts.Add, not the one just built, supplies the index that is
        // returned.
        font = (XlsFont)this.workbook.InnerFonts.Add(font);

        if (null != indexList)
        {
            indexList.Add(font.Index);
        }

        return font.Index;
    }

    /// <summary>
    /// Unlike ReadFontIndex, this builds a standalone font and does not add it to the workbook's
    /// font collection.
    /// </summary>
    private XlsFont ReadFont(XmlReader reader)
    {
        XlsFont font;

        if (reader == null)
            throw new ArgumentNullException(XLS_TOKEN.t_xlsFile);

        font = new XlsFont((ApplicationImplementation)this.workbook.AppImplementation, this.workbook);

        reader.Read();
        ReadFont(reader, font);

        return font;
    }
}
