/*
 * Applies workbook and sheet view options, read from one XML record, to an already loaded
 * document: calculation settings, the active sheet, and each sheet's zoom, gridlines, headers, tab
 * colour and split or frozen panes. ReadRecord opens a reader over the named record, checks the
 * root element and one of its attribute values, then hands off to ReadWorkbook. ReadWorkbook sends
 * each child to ReadOption or ReadWorksheet, and ReadWorksheet descends through
 * ReadWorksheetOptions to ReadWindowOptions. All methods share the single m_reader cursor, so each
 * handler must leave it past the element it handled (by Skip or ReadElementString) for the
 * caller's loop to move on.
 */
using System;
using System.Xml;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

partial class SheetXmlReader2
{
    #region Fields

    private WorkbookContext4 m_owner;
    private WorkbookContext3 m_document;
    /// <summary>
    /// Created by ReadRecord; every other method assumes it already sits on the start tag of the
    /// element it is meant to handle.
    /// </summary>
    private XmlTextReader m_reader;

    #endregion

    /// <summary>
    /// The owner's Document is cached once here, so all later lookups go through m_document rather
    /// than back through the owner.
    /// </summary>
    internal SheetXmlReader2(WorkbookContext4 owner)
    {
        m_owner = owner;
        m_document = m_owner.Document;
    }

    /// <summary>
    /// Returns without reading anything when the collection has no record under the looked-up name
    /// (IndexOf gives -1).
    /// </summary>
    internal void ReadRecord(RecordCollection4 records)
    {
        int rCount = 0;
        string strValue = null, strLocal = null;

        if (records.IndexOf(RecordTableEnumerator.GetString("", 15), true) == -1)
            return;

        m_reader = DocumentLoader.CreateReader(records, RecordTableEnumerator.GetString("", 15));

        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        // Advances three nodes, each of which must pass LoadXmlFlag; if any fails the method
        // stops, and the element checked below is the node reached after the third read.
        while (rCount < 3)
        {
            m_reader.Read();
            if (!XmlSerializationHelper.LoadXmlFlag(m_reader))
                return;
            rCount++;
        }

        strLocal = m_reader.LocalName.ToLower();
        if (strLocal != RecordTableEnumerator.GetString("", 15))
        {
            m_reader.Skip();
            return;
        }

        if (m_reader.HasAttributes)
        {
            // When several attributes match, the last one read wins.
            while (m_reader.MoveToNextAttribute())
            {
                if (m_reader.LocalName == RecordTableEnumerator.GetString("", 15))
                    strValue = m_reader.Value;
            }

            // Moves the cursor back from the attributes to the element, so the IsEmptyElement,
            // Skip and Read calls that follow act on the element itself.
            m_reader.MoveToElement();
        }

        if (strValue == null)
        {
            m_reader.Skip();
            return;
        }

        // Drops the first four characters whenever the value starts with the looked-up prefix,
        // whatever that prefix's length is.
        if (strValue.StartsWith(RecordTableEnumerator.GetString("", 15)))
            strValue = strValue.Substring(4);

        if (strValue == RecordTableEnumerator.GetString("", 15))
        {
            ReadWorkbook();
            return;
        }

        m_reader.Skip();
    }

    /// <summary>
    /// Loops over the children while LoadXmlFlag holds; each branch consumes its own child, and
    /// unknown children are skipped, so the loop always advances.
    /// </summary>
    void ReadWorkbook()
    {
        string strLocal;

        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        m_reader.Read();

        while (XmlSerializationHelper.LoadXmlFlag(m_reader))
        {
            strLocal = m_reader.LocalName;

            if (strLocal == RecordTableEnumerator.GetString("", 18))
                ReadOption();
            else if (strLocal == RecordTableEnumerator.GetString("", 18))
                ReadWorksheet();
            else
                m_reader.Skip();
        }
    }

    /// <summary>
    /// Handles the element only when its matching attribute equals the expected value; otherwise
    /// the whole element, children included, is skipped.
    /// </summary>
    void ReadWorksheet()
    {
        bool isTarget = false;
        string strLocal;

        if (m_reader.HasAttributes)
        {
            while (m_reader.MoveToNextAttribute())
            {
                if (m_reader.LocalName == RecordTableEnumerator.GetString("", 1))
                    isTarget = m_reader.Value == RecordTableEnumerator.GetString("", 1);
            }

            m_reader.MoveToElement();
        }

        if (!isTarget || m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        m_reader.Read();

        if (!XmlSerializationHelper.LoadXmlFlag(m_reader))
            return;

        // If the first child is not the expected one, it is skipped and ReadEndElement then
        // consumes the worksheet's closing tag.
        if (m_reader.LocalName != RecordTableEnumerator.GetString("", 1))
        {
            m_reader.Skip();
            m_reader.ReadEndElement();
            return;
        }

        m_reader.Read();

        while (XmlSerializationHelper.LoadXmlFlag(m_reader))
        {
            strLocal = m_reader.LocalName;

            if (strLocal == RecordTableEnumerator.GetString("", 1))
                ReadOption();
            else if (strLocal == RecordTableEnumerator.GetString("", 1))
                ReadWorksheetOptions();
            else
                m_reader.Skip();
        }
    }

    void ReadWorksheetOptions()
    {
        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        m_reader.Read();

        // Only the matching child goes to ReadWindowOptions; every other child is skipped whole.
        while (XmlSerializationHelper.LoadXmlFlag(m_reader))
        {
            if (m_reader.LocalName == RecordTableEnumerator.GetString("", 2))
                ReadWindowOptions();
            else
                m_reader.Skip();
        }
    }

    /// <summary>
    /// Finds the target sheet from an attribute, collects named values from child elements into
    /// locals, and applies them to that sheet once the children run out. The starting values act as
    /// defaults: active pane 2, zoom 100, page-break zoom 60, and gridlines -1, meaning the option
    /// never appeared.
    /// </summary>
    void ReadWindowOptions()
    {
        Worksheet2 sheet = null;

        if (m_reader.HasAttributes)
        {
            while (m_reader.MoveToNextAttribute())
            {
                if (m_reader.LocalName.ToLower() == RecordTableEnumerator.GetString("", 15))
                    sheet = m_document.GetWorksheets().FindByName(m_reader.Value);
            }

            m_reader.MoveToElement();
        }

        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        string strName = null, strValue = null;
        int activeColumn = 0, activeRow = 0;
        int verticalSplit = 0, horizontalSplit = 0;
        int splitColumn = 0, splitRow = 0;
        int activePane = 2;
        int viewMode = 0;
        int zoom = 100, pageBreakZoom = 60;
        int firstColumn = 0, firstRow = 0;
        int topRow = 0, leftColumn = 0;
        int gridlines = -1;

        m_reader.Read();

        while (XmlSerializationHelper.LoadXmlFlag(m_reader))
        {
            // An empty child ends the method at once, and none of the values collected so far are
            // applied.
            if (m_reader.IsEmptyElement)
            {
                m_reader.Skip();
                return;
            }

            if (m_reader.LocalName != RecordTableEnumerator.GetString("", 15))
            {
                m_reader.Skip();
                continue;
            }

            if (m_reader.HasAttributes)
            {
                while (m_reader.MoveToNextAttribute())
                {
                    if (m_reader.LocalName.ToLower() == RecordTableEnumerator.GetString("", 15))
                        strName = m_reader.Value;
                }

                m_reader.MoveToElement();
            }

            // ReadElementString returns the child's text and moves the cursor past its end tag,
            // which is what advances the loop.
            strValue = m_reader.ReadElementString();

            if (strName == null)
                continue;

            // Numeric options go through int.Parse, so text that is not an integer throws
            // FormatException out of the whole read.
            if (strName == RecordTableEnumerator.GetString("", 15))
                horizontalSplit = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                verticalSplit = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                activeColumn = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                activeRow = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                activePane = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                splitRow = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                splitColumn = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                firstColumn = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                topRow = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                topRow = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                leftColumn = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                viewMode = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                zoom = int.Parse(strValue);
            else if (strName == RecordTableEnumerator.GetString("", 15))
                pageBreakZoom = zoom;
            else if (strName == RecordTableEnumerator.GetString("", 15))
                gridlines = strValue == RecordTableEnumerator.GetString("", 15) ? 1 : 0;
        }

        // Gridlines are changed only when their option appeared; the value is 1 when the text
        // matched the looked-up string, otherwise 0.
        if (gridlines != -1)
            sheet.SetGridlinesVisible(gridlines == 1);

        // A view mode of 0 keeps the normal view with zoom; any other value turns on page-break
        // preview and uses pageBreakZoom instead.
        if (viewMode == 0)
        {
            sheet.SetZoom(zoom);
        }
        else
        {
            sheet.SetPageBreakPreview(true);
            sheet.SetZoom(pageBreakZoom);
        }

        // With no split in either direction, only the top-left cell and the column offsets are
        // set; the early return also skips setting the active cell at the end.
        if (verticalSplit == 0 && horizontalSplit == 0)
        {
            sheet.SetTopLeftCell(DateConverter.ToCellName(activeRow, activeColumn));
            sheet.SetLeftColumn(leftColumn);
            sheet.SetFirstColumn(firstColumn);
            return;
        }

        // A split flag of exactly 1 means frozen panes, while any other nonzero value means
        // movable split panes. For example, horizontalSplit 2 with verticalSplit 0 gives frozen
        // false, so SetSplitPanes(true).
        bool frozen = horizontalSplit == 1 || verticalSplit == 1;
        sheet.SetSplitPanes(!frozen);
        Bounds3 pane = sheet.GetPane();

        if (horizontalSplit != 0 && verticalSplit != 0)
        {
            // Split example: splitColumn 5, splitRow 10, firstColumn 2, firstRow 0 gives
            // SetPanes(5, 10, 3, 10). The frozen branch scales by 15, so splitColumn 3 becomes 45.
            if (!frozen)
                pane.SetPanes(splitColumn, splitRow, splitColumn - firstColumn, splitRow - firstRow);
            else
                pane.SetPanePositions(splitColumn * 15, splitRow * 15, leftColumn, topRow);

            pane.Refresh();

            // Input pane numbers are remapped 0→3, 1→1, 2→2, 3→0; any other value leaves the
            // pane's active setting as it was.
            switch (activePane)
            {
                case 0:
                    pane.SetActivePane(3);
                    break;
                case 1:
                    pane.SetActivePane(1);
                    break;
                case 2:
                    pane.SetActivePane(2);
                    break;
                case 3:
                    pane.SetActivePane(0);
                    break;
            }
        }
        else if (horizontalSplit != 0)
        {
            // Rows-only example: splitRow 4 and firstRow 0 give SetPanes(0, 4, 0, 5), because this
            // branch adds 1 to the count.
            if (!frozen)
                pane.SetPanes(0, splitRow, 0, splitRow - firstRow + 1);
            else
                pane.SetPanePositions(0, splitRow * 15, 0, topRow);

            pane.Refresh();

            // Only inputs 0 and 2 are remapped when split by rows alone.
            switch (activePane)
            {
                case 0:
                    pane.SetActivePane(3);
                    break;
                case 2:
                    pane.SetActivePane(2);
                    break;
            }
        }
        else
        {
            // Columns-only case: splitColumn 4 and firstColumn 1 give SetPanes(4, 0, 4, 0). Only
            // inputs 2→3 and 3→1 are remapped.
            if (!frozen)
                pane.SetPanes(splitColumn, 0, splitColumn - firstColumn + 1, 0);
            else
                pane.SetPanePositions(splitColumn * 15, 0, leftColumn, 0);

            pane.Refresh();

            switch (activePane)
            {
                case 2:
                    pane.SetActivePane(3);
                    break;
                case 3:
                    pane.SetActivePane(1);
                    break;
            }
        }

        // Reached only when the panes are split or frozen; the row and column are turned into a
        // cell name.
        sheet.GetSelection().SetActiveCell(DateConverter.ToCellName(activeRow, activeColumn));
    }

    /// <summary>
    /// Reads one named option element and applies it to the whole document. Several options act
    /// only when the value differs from a looked-up string, so any other value leaves the current
    /// state alone. Per-sheet toggles are applied to every sheet in the collection.
    /// </summary>
    void ReadOption()
    {
        string strName = null, strValue = null;

        if (m_reader.IsEmptyElement)
        {
            m_reader.Skip();
            return;
        }

        if (m_reader.HasAttributes)
        {
            while (m_reader.MoveToNextAttribute())
            {
                if (m_reader.LocalName.ToLower() == RecordTableEnumerator.GetString("", 1))
                    strName = m_reader.Value;
            }

            m_reader.MoveToElement();
        }

        // The element is consumed here, before the name is checked, so the early return below
        // still leaves the cursor past it.
        strValue = m_reader.ReadElementString();

        if (strName == null)
            return;

        var sheets = m_document.GetWorksheets();

        if (strName == RecordTableEnumerator.GetString("", 1))
        {
            if (strValue != RecordTableEnumerator.GetString("", 1))
            {
                for (int i = 0; i < sheets.Count; i++)
                    sheets.GetByIndex(i).SetHeadersVisible(false);
            }
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            EvaluationContext settings = m_document.GetSettings();
            if (strValue == RecordTableEnumerator.GetString("", 1))
                settings.SetCalculationMode(FlagState.Manual);
            else
                settings.SetCalculationMode(FlagState.Automatic);
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            // A sheet name that is not found is ignored and the active sheet stays as it was.
            Worksheet2 sheet = sheets.FindByName(strValue);
            if (sheet != null)
                sheets.SetActive(sheet.GetIndex());
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            if (strValue == RecordTableEnumerator.GetString("", 1))
                m_document.GetSettings().SetFullPrecision(false);
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            // One value turns the limit off; any other value must parse as an integer and becomes
            // the limit.
            if (strValue == RecordTableEnumerator.GetString("", 1))
                m_document.GetSettings().SetLimitEnabled(false);
            else
                m_document.GetSettings().SetLimit(int.Parse(strValue));
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            // A value of 0 leaves the tab colours alone. Color.FromArgb(int) reads the top byte as
            // alpha, so 0x00FF0000 gives alpha 0 and red 255.
            int colorValue = int.Parse(strValue);
            if (colorValue != 0)
            {
                Color tabColor = Color.FromArgb(colorValue);
                for (int i = 0; i < sheets.Count; i++)
                    sheets.GetByIndex(i).SetTabColor(tabColor);
            }
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            if (strValue != RecordTableEnumerator.GetString("", 1))
                m_document.GetSettings().SetRecalculateOnSave(false);
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            if (strValue != RecordTableEnumerator.GetString("", 1))
            {
                for (int i = 0; i < sheets.Count; i++)
                    sheets.GetByIndex(i).SetZerosVisible(false);
            }
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            if (strValue != RecordTableEnumerator.GetString("", 1))
            {
                for (int i = 0; i < sheets.Count; i++)
                    sheets.GetByIndex(i).SetOutlineVisible(false);
            }
        }
        else if (strName == RecordTableEnumerator.GetString("", 1))
        {
            if (strValue != RecordTableEnumerator.GetString("", 1))
            {
                for (int i = 0; i < sheets.Count; i++)
                    sheets.GetByIndex(i).SetGridlinesVisible(false);
            }
        }
    }
}
