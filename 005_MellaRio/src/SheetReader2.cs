/*
 * Reads view and workbook settings from one XML part of a PackageArchive and applies them to the
 * workbook's sheets and its settings object. ReadSheet opens the part with XmlReaderFactory2,
 * checks the first nested element by name and attribute, and hands off to ReadRootElement.
 * ReadRootElement sends each child either to ReadWorkbookSetting or to ReadExtendedSection. When
 * its attribute enables it, ReadExtendedSection passes settings elements back to
 * ReadWorkbookSetting and option lists through ReadSheetOptionsList to ReadSheetOptions. All of
 * them share the one reader field and apply elements in document order, mapping key strings to
 * switch indexes through dictionaries cached in LookupTables2.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetReader2
{
    /// <summary>
    /// Used only to reach aysh in the constructor; the methods below work through
    /// evaluationContext.
    /// </summary>
    private WorkbookContext3 workbookContext;

    /// <summary>
    /// Source of the sheet collection (afnx) and the settings object (afnp) that the apply steps
    /// write to.
    /// </summary>
    private EvaluationContext evaluationContext;

    /// <summary>
    /// Created by ReadSheet, so the private methods can only run after ReadSheet has set it.
    /// </summary>
    private XmlTextReader reader;

    internal SheetReader2(WorkbookContext3 A_0)
    {
        this.workbookContext = A_0;
        this.evaluationContext = this.workbookContext.aysh;
    }

    internal void ReadSheet(PackageArchive A_0)
    {
        // A result of -1 from gnf ends the read before any reader is created, leaving the workbook
        // untouched.
        if (A_0.gnf(RecordTableEnumerator.b("", 18), true) == -1)
        {
            return;
        }
        this.reader = XmlReaderFactory2.ahus(A_0, RecordTableEnumerator.b("", 18));
        // An empty document element has no children to search, so it is skipped.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Three Read calls move to the node that must carry the expected name, and the method
        // returns with nothing read if mzb returns false after any of them. The counter counts
        // calls, not nesting levels.
        int depth = 0;
        while (depth < 3)
        {
            this.reader.Read();
            if (!ReaderHelper.mzb(this.reader))
            {
                return;
            }
            depth++;
        }
        // Lowercased, so this name check ignores case, unlike the child-name checks in the later
        // methods.
        string name = this.reader.LocalName.ToLower();
        if (name != RecordTableEnumerator.b("", 18))
        {
            this.reader.Skip();
            return;
        }
        // Stays null unless the attribute is present; if the attribute appears more than once, the
        // last value wins.
        string value = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == RecordTableEnumerator.b("", 18))
                {
                    value = this.reader.Value;
                }
            }
            // Returns from the attribute nodes to the element, which Skip and the IsEmptyElement
            // checks need.
            this.reader.MoveToElement();
        }
        if (value == null)
        {
            this.reader.Skip();
            return;
        }
        // After a prefix match the first four characters are dropped, so the comparison below sees
        // the value without them.
        if (value.StartsWith(RecordTableEnumerator.b("", 18)))
        {
            value = value.Substring(4);
        }
        // Only this value leads to ReadRootElement; any other value skips the element.
        if (value == RecordTableEnumerator.b("", 18))
        {
            this.ReadRootElement();
            return;
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Dispatches each child of the matched element by exact local name, and skips unknown children
    /// whole so the loop moves on.
    /// </summary>
    private void ReadRootElement()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName;
            if (name == RecordTableEnumerator.b("", 3))
            {
                this.ReadWorkbookSetting();
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                this.ReadExtendedSection();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadExtendedSection()
    {
        // Stays false when the attribute is absent, so a section without it is skipped like a
        // disabled one.
        bool enabled = false;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == RecordTableEnumerator.b("", 10))
                {
                    enabled = this.reader.Value == RecordTableEnumerator.b("", 10);
                }
            }
            this.reader.MoveToElement();
        }
        if (!enabled || this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        if (!ReaderHelper.mzb(this.reader))
        {
            return;
        }
        // A different first child is skipped, and ReadEndElement then requires the section's
        // closing tag to come next, so nothing is read from such a section.
        if (this.reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            this.reader.Skip();
            this.reader.ReadEndElement();
            return;
        }
        // Steps inside the wrapper, whose children are dispatched as in ReadRootElement except
        // that the second name leads to per-sheet option lists.
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName;
            if (name == RecordTableEnumerator.b("", 10))
            {
                this.ReadWorkbookSetting();
            }
            else if (name == RecordTableEnumerator.b("", 10))
            {
                this.ReadSheetOptionsList();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadSheetOptionsList()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            if (this.reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                this.ReadSheetOptions();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Collects one sheet's view values from key/text child elements, then applies zoom, view mode
    /// and pane layout to the sheet named by the element's attribute.
    /// </summary>
    private void ReadSheetOptions()
    {
        // Looked up by name through tby; stays null when the attribute is missing.
        WorkbookContext sheet = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 9))
                {
                    sheet = this.evaluationContext.afnx().tby(this.reader.Value);
                }
            }
            this.reader.MoveToElement();
        }
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        string key = null;
        string text = null;
        // Defaults used when a key is absent: active pane 2, zoom 100, page-break zoom 60,
        // everything else 0.
        int activeColumn = 0;
        int activeRow = 0;
        int splitMode = 0;
        int freezeMode = 0;
        int paneColumn = 0;
        int paneRow = 0;
        int activePane = 2;
        int viewMode = 0;
        int zoom = 100;
        int pageBreakZoom = 60;
        int leftColumn = 0;
        int bottomRow = 0;
        int topRow = 0;
        int rightColumn = 0;
        // -1 marks that the flag element was not seen, so lnx is called only when one was.
        int flagState = -1;
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            // An empty child returns from the whole method, so none of the values gathered so far
            // reaches the sheet.
            if (this.reader.IsEmptyElement)
            {
                this.reader.Skip();
                return;
            }
            if (this.reader.LocalName != RecordTableEnumerator.b("", 9))
            {
                this.reader.Skip();
                continue;
            }
            // key is not reset per child, so a child without the attribute is handled with the
            // previous child's key.
            if (this.reader.HasAttributes)
            {
                while (this.reader.MoveToNextAttribute())
                {
                    if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 9))
                    {
                        key = this.reader.Value;
                    }
                }
                this.reader.MoveToElement();
            }
            // Consumes the text-only element and moves past its end tag, which advances the loop.
            text = this.reader.ReadElementString();
            if (key == null)
            {
                continue;
            }
            // Built on first use and cached in a static field, so every reader shares one table
            // mapping key strings to the switch indexes below.
            if (LookupTables2.bdbg == null)
            {
                LookupTables2.bdbg = new Dictionary<string, int>(15)
                {
                    { RecordTableEnumerator.b("", 9), 0 },
                    { RecordTableEnumerator.b("", 9), 1 },
                    { RecordTableEnumerator.b("", 9), 2 },
                    { RecordTableEnumerator.b("", 9), 3 },
                    { RecordTableEnumerator.b("", 9), 4 },
                    { RecordTableEnumerator.b("", 9), 5 },
                    { RecordTableEnumerator.b("", 9), 6 },
                    { RecordTableEnumerator.b("", 9), 7 },
                    { RecordTableEnumerator.b("", 9), 8 },
                    { RecordTableEnumerator.b("", 9), 9 },
                    { RecordTableEnumerator.b("", 9), 10 },
                    { RecordTableEnumerator.b("", 9), 11 },
                    { RecordTableEnumerator.b("", 9), 12 },
                    { RecordTableEnumerator.b("", 9), 13 },
                    { RecordTableEnumerator.b("", 9), 14 }
                };
            }
            int index;
            if (!LookupTables2.bdbg.TryGetValue(key, out index))
            {
                continue;
            }
            // int.Parse throws on non-integer text, ending the read with an exception.
            switch (index)
            {
                case 0:
                    freezeMode = int.Parse(text);
                    break;
                case 1:
                    splitMode = int.Parse(text);
                    break;
                case 2:
                    activeColumn = int.Parse(text);
                    break;
                case 3:
                    activeRow = int.Parse(text);
                    break;
                case 4:
                    activePane = int.Parse(text);
                    break;
                case 5:
                    paneRow = int.Parse(text);
                    break;
                case 6:
                    paneColumn = int.Parse(text);
                    break;
                case 7:
                    leftColumn = int.Parse(text);
                    break;
                case 8:
                    bottomRow = int.Parse(text);
                    break;
                case 9:
                    bottomRow = int.Parse(text);
                    break;
                case 10:
                    rightColumn = int.Parse(text);
                    break;
                case 11:
                    viewMode = int.Parse(text);
                    break;
                case 12:
                    zoom = int.Parse(text);
                    break;
                case 13:
                    // Copies the current zoom instead of parsing the text, so the result depends
                    // on whether a zoom element came earlier; with none yet it is 100.
                    pageBreakZoom = zoom;
                    break;
                case 14:
                    // Exactly this text gives 1, and any other text gives 0.
                    if (text == RecordTableEnumerator.b("", 9))
                    {
                        flagState = 1;
                    }
                    else
                    {
                        flagState = 0;
                    }
                    break;
            }
        }
        if (flagState != -1)
        {
            sheet.lnx(flagState == 1);
        }
        // View mode 0 applies zoom; any other mode sets lnt(true) and applies page-break zoom, so
        // mode 1 with no zoom keys gives 60.
        if (viewMode == 0)
        {
            sheet.lnf(zoom);
        }
        else
        {
            sheet.lnt(true);
            sheet.lnf(pageBreakZoom);
        }
        // With neither split nor freeze, no pane is created; only the active cell (row and column
        // combined by avft), rightColumn and leftColumn are set, in that order.
        if (splitMode == 0 && freezeMode == 0)
        {
            sheet.lof(DateConverter.avft(activeRow, activeColumn));
            sheet.lpm(rightColumn);
            sheet.lof(leftColumn);
            return;
        }
        // frozen is true when either mode is 1, and lnq receives its inverse.
        bool frozen = freezeMode == 1 || splitMode == 1;
        sheet.lnq(!frozen);
        CellWriter2 pane = sheet.lng();
        // freezeMode 0 here means splitMode is nonzero, giving a column-only division in which
        // frozen is true exactly when splitMode is 1.
        if (freezeMode == 0)
        {
            if (frozen)
            {
                // The frozen form scales the pane column by 15, so paneColumn 4 gives 60, and
                // passes rightColumn unscaled.
                pane.lvu(paneColumn * 15, 0, rightColumn, 0);
            }
            else
            {
                // Counts columns inclusively, so paneColumn 5 and leftColumn 2 give 4.
                int width = paneColumn - leftColumn + 1;
                pane.lvs(paneColumn, 0, width, 0);
            }
            pane.lvx();
            // Only active panes 2 and 3 lead to an lvr call, with 3 and 1; other values make no
            // call.
            switch (activePane)
            {
                case 2:
                    pane.lvr(3);
                    break;
                case 3:
                    pane.lvr(1);
                    break;
            }
        }
        else if (splitMode == 0)
        {
            // Row-only division: freezeMode is nonzero and splitMode is 0, and the frozen form
            // scales paneRow by 15.
            if (frozen)
            {
                pane.lvu(0, paneRow * 15, 0, bottomRow);
            }
            else
            {
                // topRow is never assigned from input, so height is paneRow + 1; paneRow 3 gives
                // 4.
                int height = paneRow - topRow + 1;
                pane.lvs(0, paneRow, 0, height);
            }
            pane.lvx();
            // Pane 0 maps to 3 and pane 2 maps to 2; pane 1 and any other value make no lvr call.
            switch (activePane)
            {
                case 0:
                    pane.lvr(3);
                    break;
                case 1:
                    break;
                case 2:
                    pane.lvr(2);
                    break;
            }
        }
        else
        {
            // Both modes nonzero divide both axes, with both offsets scaled by 15 in the frozen
            // form.
            if (frozen)
            {
                pane.lvu(paneColumn * 15, paneRow * 15, rightColumn, bottomRow);
            }
            else
            {
                // Unlike the single-axis branches, these spans exclude the pane column and row, so
                // paneColumn 5 and leftColumn 2 give 3.
                int width = paneColumn - leftColumn;
                int height = paneRow - topRow;
                pane.lvs(paneColumn, paneRow, width, height);
            }
            pane.lvx();
            // Panes 0 to 3 map to lvr values 3, 1, 2 and 0 in turn.
            switch (activePane)
            {
                case 0:
                    pane.lvr(3);
                    break;
                case 1:
                    pane.lvr(1);
                    break;
                case 2:
                    pane.lvr(2);
                    break;
                case 3:
                    pane.lvr(0);
                    break;
            }
        }
        // Reached only on the split or freeze paths; the no-pane path has already set the active
        // cell through lof.
        sheet.lpt().aabr(DateConverter.avft(activeRow, activeColumn));
    }

    /// <summary>
    /// Applies one key/text setting element either to the settings object from afnp or to every
    /// sheet; indexes 2 to 5 reach the default case and change nothing.
    /// </summary>
    private void ReadWorkbookSetting()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        string key = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 19))
                {
                    key = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        // Read before the key check, so the element is consumed even when it has no key or an
        // unknown one.
        string text = this.reader.ReadElementString();
        if (key == null)
        {
            return;
        }
        if (LookupTables2.bdbh == null)
        {
            LookupTables2.bdbh = new Dictionary<string, int>(14)
            {
                { RecordTableEnumerator.b("", 19), 0 },
                { RecordTableEnumerator.b("", 19), 1 },
                { RecordTableEnumerator.b("", 19), 2 },
                { RecordTableEnumerator.b("", 19), 3 },
                { RecordTableEnumerator.b("", 19), 4 },
                { RecordTableEnumerator.b("", 19), 5 },
                { RecordTableEnumerator.b("", 19), 6 },
                { RecordTableEnumerator.b("", 19), 7 },
                { RecordTableEnumerator.b("", 19), 8 },
                { RecordTableEnumerator.b("", 19), 9 },
                { RecordTableEnumerator.b("", 19), 10 },
                { RecordTableEnumerator.b("", 19), 11 },
                { RecordTableEnumerator.b("", 19), 12 },
                { RecordTableEnumerator.b("", 19), 13 }
            };
        }
        int index;
        if (!LookupTables2.bdbh.TryGetValue(key, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                // Exactly this text leaves the sheets as they are, and any other text turns lod
                // off on each sheet. Cases 11 to 13 follow the same pattern for lnz, loa and lnx.
                if (text == RecordTableEnumerator.b("", 19))
                {
                    return;
                }
                for (int i = 0; i < this.evaluationContext.afnx().Count; i++)
                {
                    this.evaluationContext.afnx().tco(i).lod(false);
                }
                return;
            case 1:
                CalendarContext settings = this.evaluationContext.afnp();
                // Exactly this text shows all objects, and any other value hides them.
                if (text == RecordTableEnumerator.b("", 19))
                {
                    settings.zqr(ObjectKind.ShowAll);
                }
                else
                {
                    settings.zqr(ObjectKind.HideAll);
                }
                return;
            case 6:
                // The text is a sheet name whose lpx value goes to tbm; an unknown name is
                // ignored.
                WorkbookContext sheet = this.evaluationContext.afnx().tby(text);
                if (sheet != null)
                {
                    this.evaluationContext.afnx().tbm(sheet.lpx());
                }
                return;
            case 7:
                // Only the matching text calls zrg(false); any other text changes nothing.
                if (text == RecordTableEnumerator.b("", 19))
                {
                    this.evaluationContext.afnp().zrg(false);
                }
                return;
            case 8:
                // The matching text turns zqq off; any other text must parse as an integer for
                // zqg.
                if (text == RecordTableEnumerator.b("", 19))
                {
                    this.evaluationContext.afnp().zqq(false);
                }
                else
                {
                    this.evaluationContext.afnp().zqg(int.Parse(text));
                }
                return;
            case 9:
                // 0 is ignored. Any other value is read as packed ARGB and applied to every sheet;
                // 255, for example, gives alpha 0 and blue 255.
                int colorValue = int.Parse(text);
                if (colorValue == 0)
                {
                    return;
                }
                Color color = Color.FromArgb(colorValue);
                for (int i = 0; i < this.evaluationContext.afnx().Count; i++)
                {
                    this.evaluationContext.afnx().tco(i).lnf(color);
                }
                return;
            case 10:
                // Inverted test: any text other than the expected one calls zre(false).
                if (text != RecordTableEnumerator.b("", 19))
                {
                    this.evaluationContext.afnp().zre(false);
                }
                return;
            case 11:
                if (text == RecordTableEnumerator.b("", 19))
                {
                    return;
                }
                for (int i = 0; i < this.evaluationContext.afnx().Count; i++)
                {
                    this.evaluationContext.afnx().tco(i).lnz(false);
                }
                return;
            case 12:
                if (text == RecordTableEnumerator.b("", 19))
                {
                    return;
                }
                for (int i = 0; i < this.evaluationContext.afnx().Count; i++)
                {
                    this.evaluationContext.afnx().tco(i).loa(false);
                }
                return;
            case 13:
                if (text == RecordTableEnumerator.b("", 19))
                {
                    return;
                }
                for (int i = 0; i < this.evaluationContext.afnx().Count; i++)
                {
                    // ReadSheetOptions also sets lnx per sheet, so for a given sheet whichever
                    // element comes later in the document wins.
                    this.evaluationContext.afnx().tco(i).lnx(false);
                }
                return;
            default:
                return;
        }
    }
}
