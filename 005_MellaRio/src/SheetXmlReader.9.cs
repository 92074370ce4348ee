/*
 * Reads one sheet element from a forward-only XmlTextReader and writes its column widths, row
 * formats, cell styles, values, formulas, merges and text content into the sheet's CellGrid.
 * ReadSheet dispatches child elements by lowercased name to the column and row readers. Container
 * and group readers recurse into each other, and group readers raise outlineLevel for the elements
 * they enclose. currentRow and currentColumn hold the last index consumed, so elements are placed
 * by their order in the document. ParseFormulaReference and its static helpers rewrite formula
 * text, turning bracketed references into '!'-style references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Set by ReadSheet and shared by the element readers, which expect it on the start tag of
    /// their element and move it past that element.
    /// </summary>
    private XmlTextReader reader;
    private WorkbookContext3 context;
    /// <summary>
    /// The sheet being filled. Its bbnr member supplies the worksheet and the cell grid. It also
    /// supplies the column blocks, row entries and column style indexes used below, and the width
    /// that ReadColumn compares against.
    /// </summary>
    private CellStyle3 sheet;
    /// <summary>
    /// Depth of enclosing group elements. ReadColumnGroup and ReadRowGroup raise it on entry and
    /// lower it on exit, and its value when a column or row is read becomes that column's or row's
    /// outline level.
    /// </summary>
    private int outlineLevel;
    /// <summary>
    /// Zero-based index of the last row consumed. It is -1 before the first row, so the first row
    /// read lands at 0.
    /// </summary>
    private int currentRow;
    /// <summary>
    /// Zero-based index of the last column consumed, either by column definitions or by cells in
    /// the current row. ReadRow resets it to -1 before reading cells.
    /// </summary>
    private int currentColumn;
    /// <summary>
    /// Worksheet taken from sheet.bbnr. Its lns() value is passed to ParseFormulaReference as the
    /// sheet name, its lnl() supplies shapes, and it is handed to stringReader.sdc.
    /// </summary>
    private WorkbookContext worksheet;
    /// <summary>
    /// Grid returned by sheet.bbnr.lnm(). Cell, row and column records are written through it.
    /// </summary>
    private CellGrid cells;
    private SheetRecordParser recordParser;
    private SharedStringReader stringReader;

    /// <summary>
    /// Builds the helper parsers over the same context. The reader, sheet and grid stay unset until
    /// ReadSheet is called, so ReadSheet must run before any other reader method.
    /// </summary>
    internal SheetXmlReader(WorkbookContext3 context)
    {
        this.context = context;
        this.recordParser = new SheetRecordParser(context);
        this.stringReader = new SharedStringReader(context);
    }

    /// <summary>
    /// Called at the start of each ReadSheet so that a reused instance does not carry row, column
    /// or outline positions over from a previous sheet.
    /// </summary>
    private void ResetPosition()
    {
        this.currentRow = -1;
        this.currentColumn = -1;
        this.outlineLevel = 0;
    }

    /// <summary>
    /// Entry point. It binds the reader and sheet, resets the position, and reads child elements
    /// while ReaderHelper.mzb allows. Each known child goes to its reader, and unknown children are
    /// skipped with their subtrees.
    /// </summary>
    internal void ReadSheet(XmlTextReader reader, CellStyle3 sheet)
    {
        this.reader = reader;
        this.sheet = sheet;
        this.worksheet = sheet.bbnr;
        this.cells = sheet.bbnr.lnm();
        this.ResetPosition();
        // An empty element has no children, so Skip moves past it and the caller's loop continues
        // with the next sibling.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves from the start tag onto the first child node.
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string name = reader.LocalName.ToLower();
            // The name table is built on first use and kept in a static field of LookupTables2, so
            // later sheets and instances reuse it. It maps a lowercased local name to a case index
            // in the switch below.
            if (LookupTables2.bcpo == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add("", 0);
                dictionary.Add("", 1);
                dictionary.Add("", 2);
                dictionary.Add("", 3);
                dictionary.Add("", 4);
                dictionary.Add("", 5);
                LookupTables2.bcpo = dictionary;
            }
            int index;
            // Names that are not in the table are skipped together with their subtree, which keeps
            // the loop advancing.
            if (!LookupTables2.bcpo.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }
            // Cases 0 and 1 read a single column or row definition, cases 2 and 3 read row and
            // column containers, and cases 4 and 5 read column and row groups that raise the
            // outline level.
            switch (index)
            {
                case 0:
                    this.ReadColumn();
                    break;

                case 1:
                    this.ReadRow();
                    break;

                case 2:
                    this.ReadRows();
                    break;

                case 3:
                    this.ReadColumns();
                    break;

                case 4:
                    this.ReadColumnGroup();
                    break;

                case 5:
                    this.ReadRowGroup();
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a container of column definitions, recursing into nested containers and groups. Unlike
    /// ReadColumnGroup it leaves outlineLevel unchanged, so its columns keep the level of whatever
    /// encloses the container.
    /// </summary>
    private void ReadColumns()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "")
            {
                this.ReadColumn();
            }
            else if (name == "")
            {
                this.ReadColumns();
            }
            else if (name == "")
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Handles the same children as ReadColumns, but raises outlineLevel while they are read.
    /// Columns inside two nested groups therefore get level 2.
    /// </summary>
    private void ReadColumnGroup()
    {
        // The empty check comes before the increment, so an empty group leaves outlineLevel
        // balanced.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.outlineLevel++;
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "")
            {
                this.ReadColumn();
            }
            else if (name == "")
            {
                this.ReadColumns();
            }
            else if (name == "")
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        // Restores the level for the siblings that follow the group.
        this.outlineLevel--;
    }

    /// <summary>
    /// Converts a width into the value stored for a column. The width is scaled by context.aysg /
    /// 72 and truncated to whole pixels, and the character width and padding come from the metrics
    /// returned by context.aysh.afnx(). Example with pixels 64, characterWidth 7 and padding 5: 64
    /// &gt;= 12, so the result is (59 * 100 / 7) + 0.5 = 843.36, truncated to 843, which gives
    /// 8.43.
    /// </summary>
    private double ConvertWidth(double width)
    {
        int pixels = (int)(width * this.context.aysg / 72d);
        SheetContext3 metrics = this.context.aysh.afnx();
        int characterWidth = metrics.tbq();
        metrics.tco();
        int padding = metrics.tej();
        // The threshold is one character plus padding. At pixels 10 with 7 + 5, the narrow branch
        // returns 10 / 12 = 0.833 without rounding.
        if (pixels >= (characterWidth + padding))
        {
            // The 5 subtracted here is a fixed literal, not the padding read above, and the result
            // is rounded to two decimals.
            return ((int)((((double)(pixels - 5)) * 100.0) / ((double)characterWidth) + 0.5)) / 100.0;
        }
        return ((double)pixels) / ((double)(characterWidth + padding));
    }

    /// <summary>
    /// Reads one column definition from its attributes only. It then applies the definition to span
    /// consecutive columns after currentColumn and advances currentColumn by span. Columns that
    /// pass none of the checks below get no BlockInfo.
    /// </summary>
    private void ReadColumn()
    {
        // Null means there is no width attribute, which later selects the 64.8 default.
        string widthKey = null;
        int span = 1;
        bool visible = true;
        bool collapsed = false;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "")
                {
                    // The key is lowercased before it is used to index context.aysl.
                    widthKey = this.reader.Value.ToLower();
                }
                else if (name == "")
                {
                    // int.Parse throws on a non-numeric span, and nothing in this method catches
                    // it.
                    span = int.Parse(this.reader.Value);
                }
                else if (name == "")
                {
                    // A value that matches none of the three compared literals leaves visible and
                    // collapsed unchanged.
                    string value = this.reader.Value;
                    if (value == "")
                    {
                        visible = true;
                    }
                    else if (value == "")
                    {
                        visible = false;
                        collapsed = true;
                    }
                    else if (value == "")
                    {
                        visible = false;
                        collapsed = false;
                    }
                }
            }
        }
        // Skip moves past the column element together with any content, which is not read.
        this.reader.Skip();
        double width = 64.8;
        if (widthKey != null)
        {
            // The context.aysl entry for the key is cast to FontMetrics, and its afcg() supplies
            // the width in place of 64.8.
            FontMetrics metrics = (FontMetrics)this.context.aysl[widthKey];
            width = metrics.afcg();
        }
        // The grid's recorded level is raised here through RowOutlineLevel and SetRowOutlineLevel
        // when this column is nested deeper; it is only ever raised in this method.
        if (this.outlineLevel > this.cells.RowOutlineLevel())
        {
            this.cells.SetRowOutlineLevel((byte)this.outlineLevel);
        }
        for (int i = 0; i < span; i++)
        {
            // Column indexes start at currentColumn + 1. With currentColumn 1 and span 3, the loop
            // covers columns 2, 3 and 4, and currentColumn ends at 4.
            ColumnBlock2 column = this.sheet.bboa(this.currentColumn + i + 1);
            // pju on the column's ColumnBlock2 is used as its style index. Throughout this file,
            // 15 is the value treated as the default style index.
            int xfIndex = column.pju;
            // A record is written only when the column is hidden, grouped, differs from sheet.bbnw
            // by more than 0.0001, or has a style index other than 15.
            if (!visible || (this.outlineLevel != 0) || (Math.Abs(width - this.sheet.bbnw) > 0.0001) || (xfIndex != 15))
            {
                BlockInfo info = this.cells.Cells().arcy(this.currentColumn + i + 1);
                // The xvc overloads receive the converted width, the style index, the outline
                // level and the collapsed flag in turn. xva receives the hidden flag.
                info.xvc(this.ConvertWidth(width));
                info.xvc(xfIndex);
                info.xvc((byte)this.outlineLevel);
                info.xva(!visible);
                info.xvc(collapsed);
            }
        }
        // Advancing by span makes the next column definition start right after this one.
        this.currentColumn += span;
    }

    /// <summary>
    /// Reads a container of row definitions, recursing into nested containers and groups.
    /// outlineLevel is left as the enclosing group set it.
    /// </summary>
    private void ReadRows()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "")
            {
                this.ReadRow();
            }
            else if (name == "")
            {
                this.ReadRows();
            }
            else if (name == "")
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Raises outlineLevel while reading its rows, nested containers and groups, and restores it
    /// afterwards, mirroring ReadColumnGroup. An empty group is skipped before the increment.
    /// </summary>
    private void ReadRowGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.outlineLevel++;
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "")
            {
                this.ReadRow();
            }
            else if (name == "")
            {
                this.ReadRows();
            }
            else if (name == "")
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.outlineLevel--;
    }

    /// <summary>
    /// Reads one row. ReadRowAttributes writes the row formatting and returns the span and style
    /// index. Each cell child is then read into currentRow, with the span and style passed along so
    /// cells can be repeated down and compared against the row style.
    /// </summary>
    private void ReadRow()
    {
        int span;
        int xfIndex;
        // Attributes must be read before IsEmptyElement is checked, and ReadRowAttributes returns
        // the reader to the element for that check.
        this.ReadRowAttributes(out span, out xfIndex);
        // An empty row still occupies span rows, so currentRow advances by span without reading
        // any cells.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            this.currentRow += span;
            return;
        }
        // Cells in a new row start again at column 0, because ReadCell increments before use.
        this.currentColumn = -1;
        this.currentRow++;
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == "")
            {
                // The two child kinds differ only in ignoreStyle. The second passes true, so such
                // a cell without a type or formula writes no style records.
                this.ReadCell(span, xfIndex, false);
            }
            else if (name == "")
            {
                this.ReadCell(span, xfIndex, true);
            }
            else
            {
                this.reader.Skip();
            }
        }
        // Together with the increment above, this advances the row position by span. Example: with
        // currentRow 4 and span 3, the cells go on row 5, currentRow is left at 7, and the next
        // row lands on 8.
        this.currentRow += span - 1;
    }

    /// <summary>
    /// Parses a row element's attributes and writes a record for each of the span rows after
    /// currentRow, unless the row matches the defaults. span and xfIndex are returned even when
    /// nothing is written, because ReadRow and ReadCell need them.
    /// </summary>
    private void ReadRowAttributes(out int span, out int xfIndex)
    {
        // Unlike the column width key, this key is used without lowercasing.
        string heightKey = null;
        // Stays 15 unless the sheet's entry for the next row carries a Tag that context.aysi
        // knows.
        xfIndex = 15;
        span = 1;
        bool visible = true;
        bool collapsed = false;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "")
                {
                    heightKey = this.reader.Value;
                }
                else if (name == "")
                {
                    // int.Parse failures on the span are not caught here.
                    span = int.Parse(this.reader.Value);
                }
                else if (name == "")
                {
                    string value = this.reader.Value;
                    if (value == "")
                    {
                        visible = true;
                    }
                    else if (value == "")
                    {
                        visible = false;
                        collapsed = true;
                    }
                    else if (value == "")
                    {
                        visible = false;
                        collapsed = false;
                    }
                }
            }
            // Returns the reader from the last attribute to the element, so the caller's
            // IsEmptyElement and Read act on the element itself.
            this.reader.MoveToElement();
        }
        // These defaults are used when no height key is given, or when context.borderTable has no
        // entry for it.
        double height = 13.68;
        bool customHeight = true;
        if ((heightKey != null) && (heightKey != ""))
        {
            CellFormat9 format = (CellFormat9)this.context.borderTable[heightKey];
            if (format != null)
            {
                height = format.asgq();
                customHeight = format.asgr();
            }
        }
        // The row style comes from the sheet's entry for row currentRow + 1, the first row this
        // element covers. A null entry, a null Tag or an unknown Tag keeps 15.
        EntryInfo rowInfo = this.sheet.bbob(this.currentRow + 1);
        if ((rowInfo != null) && (rowInfo.Tag != null))
        {
            object index = this.context.aysi[rowInfo.Tag];
            if (index != null)
            {
                xfIndex = (int)index;
            }
        }
        // The grid's recorded level is raised through ColumnOutlineLevel and SetColumnOutlineLevel
        // when this row is nested deeper.
        if (this.outlineLevel > this.cells.ColumnOutlineLevel())
        {
            this.cells.SetColumnOutlineLevel((byte)this.outlineLevel);
        }
        // Default rows are not materialized: level 0, visible, style 15, and height times 20
        // within 1 of cells.agpj(). Example: 13.68 * 20 = 273.6, so an agpj() of 274 differs by
        // 0.4 and no record is written. The collapsed flag alone does not force a record.
        if ((this.outlineLevel == 0) && (Math.Abs(height * 20d - this.cells.agpj()) <= 1d) && (xfIndex == 15) && visible)
        {
            return;
        }
        for (int i = 0; i < span; i++)
        {
            // wch supplies the row record for each index from currentRow + 1 up to currentRow +
            // span.
            CellInfo4 row = this.cells.agpo().wch(this.currentRow + i + 1, false, false);
            row.akcn((byte)this.outlineLevel);
            row.akcx(xfIndex);
            // The height is stored times 20 and rounded by adding 0.5 before the ushort cast, so
            // 13.68 becomes 274.
            row.akcn((ushort)(height * 20d + 0.5));
            row.akcv(customHeight);
            row.akco(!visible);
            row.akcn(collapsed);
        }
    }

    /// <summary>
    /// Reads one cell. It parses the attributes, then stores a typed value or formula or else
    /// writes style-only records, and applies merging. It then reads child content such as text
    /// runs and shapes, and finally leaves currentColumn on the last column of its span.
    /// </summary>
    private void ReadCell(int rowSpan, int rowXfIndex, bool ignoreStyle)
    {
        CellValue8 cell = null;
        int columnSpan = 1;
        string styleId = null;
        string cellType = null;
        string data = null;
        string formula = null;
        int mergeRows = 1;
        int mergeColumns = 1;
        int formulaRow = -1;
        int formulaColumn = -1;
        bool isFormula = false;
        // Incremented first, so currentColumn is this cell's own index for the rest of the method.
        this.currentColumn++;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                // The attribute name table is built once and shared through LookupTables2, like
                // the element table in ReadSheet.
                if (LookupTables2.bcpp == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                    dictionary.Add("", 0);
                    dictionary.Add("", 1);
                    dictionary.Add("", 2);
                    dictionary.Add("", 3);
                    dictionary.Add("", 4);
                    dictionary.Add("", 5);
                    dictionary.Add("", 6);
                    dictionary.Add("", 7);
                    dictionary.Add("", 8);
                    dictionary.Add("", 9);
                    dictionary.Add("", 10);
                    dictionary.Add("", 11);
                    LookupTables2.bcpp = dictionary;
                }
                int index;
                if (!LookupTables2.bcpp.TryGetValue(name, out index))
                {
                    // Unknown attributes are ignored, and the loop moves on to the next one.
                    continue;
                }
                switch (index)
                {
                    case 0:
                        // Cases 0 and 1 set the coordinates for the three-argument uac call below,
                        // which is used only when both are present. int.Parse failures are not
                        // caught here.
                        formulaColumn = int.Parse(this.reader.Value);
                        break;

                    case 1:
                        formulaRow = int.Parse(this.reader.Value);
                        break;

                    case 2:
                        columnSpan = int.Parse(this.reader.Value);
                        break;

                    case 3:
                        // An empty style value counts as absent, so the column default from
                        // sheet.bbnz applies.
                        if ((this.reader.Value != null) && (this.reader.Value != ""))
                        {
                            styleId = this.reader.Value;
                        }
                        break;

                    case 4:
                        cellType = this.reader.Value;
                        break;

                    // Four attribute names feed the same data value. When several appear, the last
                    // one read wins.
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        data = this.reader.Value;
                        break;

                    case 9:
                        // Merge extents are counts that include the anchor cell, so 1 means no
                        // merge in that direction.
                        mergeColumns = int.Parse(this.reader.Value);
                        break;

                    case 10:
                        mergeRows = int.Parse(this.reader.Value);
                        break;

                    case 11:
                        formula = this.reader.Value;
                        break;
                }
            }
            this.reader.MoveToElement();
        }
        // A cell with a type or a formula gets a value. Otherwise only styling is considered, in
        // the branch further down.
        if ((cellType != null) || (formula != null))
        {
            int xfIndex = 15;
            // A styleId that is given but unknown to context.aysi keeps 15. Only a missing styleId
            // falls back to the column default from sheet.bbnz.
            if (styleId != null)
            {
                object value = this.context.aysi[styleId];
                if (value != null)
                {
                    xfIndex = (int)value;
                }
            }
            else
            {
                xfIndex = this.sheet.bbnz(this.currentColumn);
            }
            // agqe supplies the record at the current position. It stays in cell for the merge,
            // text and span steps below.
            cell = this.cells.agqe(this.currentRow, this.currentColumn, false);
            cell.SetStatus(xfIndex);
            isFormula = false;
            // isFormula is set to true only after the formula is stored. If anything in the try
            // throws, the exception is discarded, isFormula stays false, and the value below goes
            // through the typed overloads.
            try
            {
                if (formula == null)
                {
                    // With no formula attribute, a formula already on the cell still routes the
                    // value through the object overload of uac.
                    isFormula = cell.HasFormula();
                }
                else
                {
                    // With both coordinates present, the parsed text and the coordinates go to the
                    // three-argument uac. Otherwise ubk receives the text only when it is non-null
                    // and longer than one character.
                    if ((formulaRow != -1) && (formulaColumn != -1))
                    {
                        cell.uac(ParseFormulaReference(formula, this.worksheet.lns()), formulaRow, formulaColumn);
                    }
                    else
                    {
                        string text = ParseFormulaReference(formula, this.worksheet.lns());
                        if ((text != null) && (text.Length > 1))
                        {
                            cell.ubk(text);
                        }
                    }
                    isFormula = true;
                }
            }
            catch
            {
            }
            // The type string is matched exactly, without lowercasing, against the table built
            // below. An unknown type leaves the cell without a value.
            if (cellType != null)
            {
                if (LookupTables2.bcpq == null)
                {
                    Dictionary<string, int> dictionary2 = new Dictionary<string, int>(7);
                    dictionary2.Add("", 0);
                    dictionary2.Add("", 1);
                    dictionary2.Add("", 2);
                    dictionary2.Add("", 3);
                    dictionary2.Add("", 4);
                    dictionary2.Add("", 5);
                    dictionary2.Add("", 6);
                    LookupTables2.bcpq = dictionary2;
                }
                int typeIndex;
                if (LookupTables2.bcpq.TryGetValue(cellType, out typeIndex))
                {
                    switch (typeIndex)
                    {
                        // Each case passes the value through uac((object)...) for formula cells
                        // and through a typed overload otherwise.
                        case 0:
                            if (isFormula)
                            {
                                // The boolean is true when the lowercased data equals the compared
                                // literal.
                                cell.uac((object)(data.ToLower() == ""));
                            }
                            else
                            {
                                cell.uac(data.ToLower() == "");
                            }
                            break;

                        case 1:
                            try
                            {
                                if (isFormula)
                                {
                                    cell.uac((object)DateTime.Parse(data));
                                }
                                else
                                {
                                    // Only the non-formula path replaces 'T' with a space before
                                    // DateTime.Parse. Dates that fail to parse are discarded by
                                    // the empty catch, and the cell gets no value.
                                    data = data.Replace('T', ' ');
                                    cell.uab(DateTime.Parse(data));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case 2:
                            try
                            {
                                if (isFormula)
                                {
                                    // NumberFormatter.abxu parses this type. Failures are
                                    // swallowed, and the cell gets no value.
                                    cell.uac((object)NumberFormatter.abxu(data));
                                }
                                else
                                {
                                    cell.uac(NumberFormatter.abxu(data));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        // Three types share NumberFormatter.abxr, with the same swallowing of
                        // failures.
                        case 3:
                        case 4:
                        case 5:
                            try
                            {
                                if (isFormula)
                                {
                                    cell.uac((object)NumberFormatter.abxr(data));
                                }
                                else
                                {
                                    cell.uac(NumberFormatter.abxr(data));
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case 6:
                            // Text is stored only when a data attribute was present.
                            if (data != null)
                            {
                                if (isFormula)
                                {
                                    cell.uac((object)data);
                                }
                                else
                                {
                                    cell.uab(data);
                                }
                            }
                            break;
                    }
                }
            }
        }
        else if (!ignoreStyle)
        {
            int styleIndex = 15;
            // A styleId unknown to context.aysi leaves styleIndex at 15.
            if ((styleId != null) && (this.context.aysi[styleId] != null))
            {
                styleIndex = (int)this.context.aysi[styleId];
            }
            int[] columnStyles = new int[columnSpan];
            bool changed = false;
            for (int w = 0; w < columnSpan; w++)
            {
                columnStyles[w] = -1;
                if (styleId != null)
                {
                    // Under a default row style, the cell's style is compared with the column
                    // default from sheet.bbny. Under a styled row, it is compared with the row's
                    // style.
                    if (rowXfIndex == 15)
                    {
                        if (this.sheet.bbny(this.currentColumn + w) != styleIndex)
                        {
                            columnStyles[w] = styleIndex;
                            changed = true;
                        }
                    }
                    else if (rowXfIndex != styleIndex)
                    {
                        columnStyles[w] = styleIndex;
                        changed = true;
                    }
                }
                else if (rowXfIndex != 15)
                {
                    columnStyles[w] = styleIndex;
                    changed = true;
                }
            }
            if (changed)
            {
                // Records are created across rowSpan rows and the marked columns, each with
                // styleIndex. styleIndex equals every entry of columnStyles that is not -1.
                for (int x = 0; x < rowSpan; x++)
                {
                    for (int y = 0; y < columnSpan; y++)
                    {
                        if (columnStyles[y] == -1)
                        {
                            continue;
                        }
                        CellValue8 target = this.cells.agqe(this.currentRow + x, this.currentColumn + y, false);
                        target.SetStatus(styleIndex);
                        if ((y == 0) && (x == 0))
                        {
                            // The record at the cell's own position becomes cell. When its column
                            // was not marked, cell stays null, and the later null checks create a
                            // cell or skip the step.
                            cell = target;
                        }
                    }
                }
            }
        }
        bool merged = false;
        if ((mergeColumns != 1) || (mergeRows != 1))
        {
            merged = true;
            // agpt receives the anchor position and the row and column counts of the merged area.
            this.cells.agpt(this.currentRow, this.currentColumn, mergeRows, mergeColumns);
            // An anchor styled with neither -1 nor 15 spreads its style to the other merged cells
            // when LoadFirstCell().apbt() returns true. The condition i + j != 0 skips the anchor
            // itself.
            if ((cell != null) && (cell.GetStatus() != -1) && (cell.GetStatus() != 15))
            {
                CellStyle5 style = cell.LoadFirstCell();
                if (style.apbt())
                {
                    for (int i = 0; i < mergeRows; i++)
                    {
                        for (int j = 0; j < mergeColumns; j++)
                        {
                            if ((i + j) != 0)
                            {
                                this.cells.agqe(this.currentRow + i, this.currentColumn + j, false).SetStatus(cell.GetStatus());
                            }
                        }
                    }
                }
            }
        }
        // A cell with no content ends here, with the same column advance as at the end of the
        // method. Example: currentColumn 1 becomes 2 for this cell, a span of 3 covers columns 2
        // to 4, and adding 2 leaves 4, so the next cell lands on 5.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            this.currentColumn += columnSpan - 1;
            return;
        }
        // Text runs gathered from child elements. They are applied to the cell only after all
        // children are read.
        ArrayList runs = new ArrayList();
        this.reader.Read();
        while (ReaderHelper.mzb(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            // The child element table is built once and shared like the others.
            if (LookupTables2.bcpr == null)
            {
                Dictionary<string, int> dictionary3 = new Dictionary<string, int>(7);
                dictionary3.Add("", 0);
                dictionary3.Add("", 1);
                dictionary3.Add("", 2);
                dictionary3.Add("", 3);
                dictionary3.Add("", 4);
                dictionary3.Add("", 5);
                dictionary3.Add("", 6);
                LookupTables2.bcpr = dictionary3;
            }
            int childIndex;
            if (!LookupTables2.bcpr.TryGetValue(name, out childIndex))
            {
                this.reader.Skip();
                continue;
            }
            switch (childIndex)
            {
                case 0:
                    // This child kind passes mergeRows and mergeColumns as the row and column
                    // extents, while the case 5 path passes rowSpan and columnSpan.
                    this.ReadRichTextRuns(runs, null, cell, mergeRows, mergeColumns);
                    break;

                case 1:
                    // Cases 1 to 4 hand the element to stringReader.sdc with the worksheet and the
                    // current position. They differ only in the string argument, which is null for
                    // case 4.
                    this.stringReader.sdc(this.worksheet, "", this.currentRow, this.currentColumn, this.reader);
                    break;

                case 2:
                    this.stringReader.sdc(this.worksheet, "", this.currentRow, this.currentColumn, this.reader);
                    break;

                case 3:
                    this.stringReader.sdc(this.worksheet, "", this.currentRow, this.currentColumn, this.reader);
                    break;

                case 4:
                    this.stringReader.sdc(this.worksheet, (string)null, this.currentRow, this.currentColumn, this.reader);
                    break;

                case 5:
                    // Text content is read only when the cell has a null type or a type passing
                    // the literal check. Otherwise it is skipped, so the value set from the data
                    // attribute is not replaced by runs.
                    if ((cellType == null) || (cellType == ""))
                    {
                        this.ReadRichText(cell, runs, rowSpan, columnSpan);
                    }
                    else
                    {
                        this.reader.Skip();
                    }
                    break;

                case 6:
                {
                    // The shape anchored at the current cell is found through lnl().odw and odv.
                    // Its tiy() result, cast to ChartShape, is then filled by recordParser from
                    // the reader.
                    int shapeIndex = this.worksheet.lnl().odw(this.currentRow, this.currentColumn);
                    this.recordParser.ParseWorksheet((ChartShape)this.worksheet.lnl().odv(shapeIndex).tiy(), this.reader);
                    break;
                }
                default:
                    this.reader.Skip();
                    break;
            }
        }
        // Collected runs become the cell's value, and a cell is created here when the styling
        // steps left none.
        if (runs.Count != 0)
        {
            if (cell == null)
            {
                cell = this.cells.agqe(this.currentRow, this.currentColumn, false);
            }
            this.ApplyRichText(cell, runs);
        }
        else if ((cellType == "") && (data == null))
        {
            if (cell.HasFormula())
            {
                cell.ApplyValue("", (byte)0);
            }
            else if (cell.uag())
            {
                cell.uab("");
            }
        }
        // A column span without a merge copies the finished cell into each following column of the
        // span through ubk(source). Merged spans are handled by the merge step above instead.
        if ((cell != null) && (columnSpan > 1) && !merged)
        {
            CellValue8 source = cell;
            for (int column = 1; column < columnSpan; column++)
            {
                // cell is reused for each copy, so only source keeps the original.
                cell = this.cells.agpo().wch(this.currentRow, this.currentColumn + column, false, false, false);
                cell.ubk(source);
            }
        }
        // Leaves currentColumn on the last spanned column, so the next ReadCell's increment moves
        // past the span.
        this.currentColumn += columnSpan - 1;
    }

    /// <summary>
    /// Stores collected runs on a cell; ReadCell calls it only with a non-empty list. A single run
    /// becomes a plain string, through uac(object) on formula cells and through uab otherwise.
    /// Several runs are concatenated, and each gets a GridCell with its start offset and length.
    /// Example: runs "ab" and "cde" give the text "abcde" with pieces (0, 2) and (2, 3).
    /// </summary>
    private void ApplyRichText(CellValue8 cell, ArrayList runs)
    {
        if (runs.Count == 1)
        {
            if (cell.HasFormula())
            {
                cell.uac((object)((TextRun)runs[0]).yte);
            }
            else
            {
                cell.uab(((TextRun)runs[0]).yte);
            }
            return;
        }
        StringBuilder builder = new StringBuilder();
        ArrayList items = new ArrayList();
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun run = (TextRun)runs[i];
            GridCell item = new GridCell(builder.Length, run.yte.Length, this.context.aysh.afnx(), false);
            items.Add(item);
            builder.Append(run.yte);
            // A run without its own format gets the format from cell.LoadFirstCell().apcl()
            // instead.
            if (run.ytf != null)
            {
                item.GetEntry().xqd(run.ytf);
            }
            else
            {
                item.GetEntry().xqd(cell.LoadFirstCell().apcl());
            }
        }
        // SetFormulaTokens receives the whole text and the per-run pieces in order.
        cell.SetFormulaTokens(builder.ToString(), items);
    }

    /// <summary>
    /// Reads a text element's mixed content into runs. Whitespace and text nodes become runs,
    /// nested run elements go to ReadRichTextRuns, and the other recognized element goes to
    /// ReadFormulaCell. ReadEndElement then consumes the closing tag. cell, row and column are only
    /// forwarded.
    /// </summary>
    internal void ReadRichText(CellValue8 cell, ArrayList runs, int row, int column)
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // If runs were already collected by an earlier element, a fixed string is appended to the
        // last run's text to separate the two, and the run is stored back in the list.
        if (runs.Count != 0)
        {
            TextRun last = (TextRun)runs[runs.Count - 1];
            last.yte = last.yte + "";
            runs[runs.Count - 1] = last;
        }
        this.reader.Read();
        // Stops at this element's end tag. The nested readers consume their own end tags, so the
        // loop sees the nodes that follow them.
        while (this.reader.NodeType != XmlNodeType.EndElement)
        {
            // A whitespace node becomes a run holding a fixed literal rather than the whitespace
            // itself.
            if (this.reader.NodeType == XmlNodeType.Whitespace)
            {
                TextRun blank = new TextRun();
                blank.yte = "";
                runs.Add(blank);
                this.reader.Skip();
                continue;
            }
            // MoveToContent skips comments and processing instructions, so only element and text
            // nodes are examined below.
            this.reader.MoveToContent();
            if (this.reader.NodeType == XmlNodeType.Element)
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "")
                {
                    this.ReadRichTextRuns(runs, null, cell, row, column);
                    // No Skip is needed here, because the called reader has already moved past the
                    // child element.
                    continue;
                }
                if (name == "")
                {
                    this.ReadFormulaCell(cell, null, row, column);
                    continue;
                }
                this.reader.Skip();
            }
            else
            {
                // Text nodes become runs with no format. Other node kinds are just skipped.
                if (this.reader.NodeType == XmlNodeType.Text)
                {
                    TextRun run = new TextRun();
                    run.yte = this.reader.Value;
                    runs.Add(run);
                }
                this.reader.Skip();
            }
        }
        this.reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a formatted run element. An attribute selects a format from context.aysm into run.ytf,
    /// and the run's text is added to runs. Nested run elements recurse and pass this run's format
    /// down, and the other recognized element goes to ReadFormulaCell with that format. An empty
    /// element adds nothing.
    /// </summary>
    internal void ReadRichTextRuns(ArrayList runs, CellData3 format, CellValue8 cell, int row, int column)
    {
        TextRun run = new TextRun();
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                // The attribute name is compared without lowercasing, unlike the element names.
                string name = this.reader.LocalName;
                if (name == "")
                {
                    run.ytf = (CellData3)this.context.aysm[this.reader.Value];
                }
            }
            this.reader.MoveToElement();
        }
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (this.reader.NodeType != XmlNodeType.EndElement)
        {
            // A whitespace node stores a fixed literal as this run's text and adds the run.
            if (this.reader.NodeType == XmlNodeType.Whitespace)
            {
                run.yte = "";
                runs.Add(run);
                this.reader.Skip();
                continue;
            }
            this.reader.MoveToContent();
            if (this.reader.NodeType == XmlNodeType.Element)
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "")
                {
                    this.ReadRichTextRuns(runs, run.ytf, cell, row, column);
                    continue;
                }
                if (name == "")
                {
                    this.ReadFormulaCell(cell, run.ytf, row, column);
                    continue;
                }
                this.reader.Skip();
            }
            else
            {
                if (this.reader.NodeType == XmlNodeType.Text)
                {
                    // The run's text is taken from the text node, and the run is added to runs.
                    run.yte = this.reader.Value;
                    runs.Add(run);
                }
                this.reader.Skip();
            }
        }
        this.reader.ReadEndElement();
    }

    /// <summary>
    /// Reads an element whose text becomes the cell's string value. A non-empty reference attribute
    /// is registered, together with the text, with the BoundsTracker from sheet.bbnr.loz(). A
    /// non-null format is applied to the cell's style.
    /// </summary>
    internal void ReadFormulaCell(CellValue8 cell, CellData3 format, int row, int column)
    {
        string reference = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == "")
                {
                    reference = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        // ReadElementString returns the text content and moves past the end tag. It throws
        // XmlException when the element has child elements.
        string text = this.reader.ReadElementString();
        if ((reference != null) && (reference != ""))
        {
            BoundsTracker tracker = this.sheet.bbnr.loz();
            // A leading '#' is removed. Dots are then turned into '!'. When there is no dot and
            // context.aysh.afnx().tby finds an object for the name, a literal and that object's
            // lqr() are appended instead.
            if (reference[0] == '#')
            {
                reference = reference.Substring(1);
                if (reference.IndexOf('.') != -1)
                {
                    reference = reference.Replace('.', '!');
                }
                else if (this.context.aysh.afnx().tby(reference) != null)
                {
                    reference = reference + "" + this.context.aysh.afnx().tby(reference).lqr();
                }
            }
            // attv receives the current cell position, the row and column extents passed in, and
            // the rewritten reference. The entry at the index it returns receives the text through
            // axbd.
            int index = tracker.attv(this.currentRow, this.currentColumn, row, column, reference);
            tracker.attu(index).axbd(text);
        }
        cell.uab(text);
        if (format != null)
        {
            // The format is merged into the style from ube() through apcl().xqd, and the style is
            // assigned back with Locate.
            CellStyle5 style = cell.ube();
            style.apcl().xqd(format);
            cell.Locate(style);
        }
    }

    /// <summary>
    /// Rewrites formula text. A formula starting with the first prefix literal is returned with
    /// only that prefix removed. Otherwise a 5- or 3-character prefix is skipped when another
    /// literal matches, and '=' is prepended unless already present. Characters are then copied
    /// with double-quoted strings kept verbatim, ';' outside quotes becomes ',', and bracketed
    /// references are rewritten by AppendReference or AppendRange.
    /// </summary>
    internal static string ParseFormulaReference(string formula, string sheetName)
    {
        if (formula.StartsWith(""))
        {
            return formula.Substring("".Length);
        }
        StringBuilder builder = new StringBuilder();
        int index = 0;
        if (formula.StartsWith(""))
        {
            index = 5;
        }
        else if (formula.StartsWith(""))
        {
            index = 3;
        }
        // A formula that is empty or only its prefix yields null, which the ubk path in ReadCell
        // drops.
        if (formula.Length <= index)
        {
            return null;
        }
        if (formula[index] != '=')
        {
            builder.Append('=');
        }
        while (index < formula.Length)
        {
            char c = formula[index];
            // A quoted string is copied through its closing quote. The inner loop stops on that
            // quote without advancing, so the increment at the end of the outer loop moves past
            // it. An unterminated quote copies the rest of the formula.
            if (c == '"')
            {
                builder.Append(c);
                index++;
                while (index < formula.Length)
                {
                    c = formula[index];
                    builder.Append(c);
                    if (c == '"')
                    {
                        break;
                    }
                    index++;
                }
            }
            else if (c == ';')
            {
                builder.Append(',');
            }
            else if (c != '[')
            {
                builder.Append(c);
            }
            else
            {
                // The matching ']' is searched for outside quotes, so a bracket inside a quoted
                // name does not end the reference. If there is no match, the '[' is copied
                // literally.
                int end = FindUnquoted(']', formula, index + 1);
                if (end == -1)
                {
                    builder.Append(c);
                }
                else
                {
                    string reference = formula.Substring(index + 1, end - (index + 1));
                    // A reference containing the compared literal is replaced by a fixed string
                    // rather than parsed.
                    if (reference.IndexOf("") != -1)
                    {
                        builder.Append("");
                    }
                    else
                    {
                        // A colon outside quotes marks a range. Example, assuming no prefix or
                        // special literal matches: [.A1];[.B2] becomes =A1,B2, because
                        // AppendReference drops each leading dot and ';' becomes ','.
                        int colon = FindUnquoted(':', reference, 0);
                        if (colon == -1)
                        {
                            AppendReference(builder, reference);
                        }
                        else
                        {
                            AppendRange(builder, sheetName, reference.Substring(0, colon), reference.Substring(colon + 1));
                        }
                    }
                    // Points at the ']', so the increment below resumes after it.
                    index = end;
                }
            }
            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Splits at the first unquoted separator into at most two parts. A separator at position 0
    /// gives an empty first part, which AppendRange treats as no sheet name. Example: 'a.b'.C3
    /// splits into 'a.b' and C3.
    /// </summary>
    private static string[] SplitUnquoted(char separator, string text)
    {
        int index = FindUnquoted(separator, text, 0);
        if (index == -1)
        {
            return new string[] { text };
        }
        if (index == 0)
        {
            return new string[] { "", text.Substring(1) };
        }
        return new string[] { text.Substring(0, index), text.Substring(index + 1) };
    }

    /// <summary>
    /// Returns the index of the first separator at or after start that lies outside double or
    /// single quotes, or -1. Quoted spans are jumped over to their closing quote. An unterminated
    /// quote runs to the end and returns -1.
    /// </summary>
    private static int FindUnquoted(char separator, string text, int start)
    {
        while (start < text.Length)
        {
            char ch = text[start];
            if (ch == '"')
            {
                start++;
                while ((start < text.Length) && (text[start] != '"'))
                {
                    start++;
                }
            }
            else if (ch == '\'')
            {
                start++;
                while ((start < text.Length) && (text[start] != '\''))
                {
                    start++;
                }
            }
            else if (ch == separator)
            {
                return start;
            }
            start++;
        }
        return -1;
    }

    /// <summary>
    /// Writes a range reference. Each sheet part is stripped of a leading '$' and of surrounding
    /// single quotes, and NameValidator2.bbjm decides whether the sheet text is quoted. The output
    /// is the sheet text and '!' when a sheet is present, then startCell:endCell. Example: start
    /// .A1 and end .B2 carry no sheet names and give A1:B2.
    /// </summary>
    private static void AppendRange(StringBuilder builder, string sheetName, string start, string end)
    {
        string[] parts = SplitUnquoted('.', start);
        // A single part and an empty sheet part both mean no sheet name.
        string startSheet = ((parts.Length == 1) || (parts[0] == "")) ? null : parts[0];
        bool needsQuotes = false;
        if (startSheet != null)
        {
            if (startSheet[0] == '$')
            {
                startSheet = startSheet.Substring(1);
            }
            if (startSheet[0] == '\'')
            {
                // Quote removal drops the first and last characters of the name.
                startSheet = startSheet.Substring(1, startSheet.Length - 2);
            }
            needsQuotes = NameValidator2.bbjm(startSheet);
        }
        string startCell = (parts.Length == 1) ? start : parts[1];
        // The end half is split with String.Split on each '.', which does not honor quotes, and
        // only its first two pieces are used.
        parts = end.Split(new char[] { '.' });
        string endSheet = ((parts.Length == 1) || (parts[0] == "")) ? null : parts[0];
        if (endSheet != null)
        {
            if (endSheet[0] == '$')
            {
                endSheet = endSheet.Substring(1);
            }
            if (endSheet[0] == '\'')
            {
                endSheet = endSheet.Substring(1, endSheet.Length - 2);
            }
            // One pair of quotes wraps the whole sheet text, so a name needing quotes on either
            // side quotes both names.
            if (!needsQuotes)
            {
                needsQuotes = NameValidator2.bbjm(endSheet);
            }
        }
        string endCell = (parts.Length == 1) ? end : parts[1];
        if ((startSheet != null) || (endSheet != null))
        {
            if (needsQuotes)
            {
                builder.Append('\'');
            }
            // With only an end sheet, sheetName is written alone when it equals endSheet, and as
            // sheetName:endSheet otherwise. A start sheet alone, or two equal sheets, write a
            // single name.
            if (startSheet == null)
            {
                if (endSheet == sheetName)
                {
                    builder.Append(endSheet);
                }
                else
                {
                    builder.Append(sheetName);
                    builder.Append(':');
                    builder.Append(endSheet);
                }
            }
            else if ((endSheet == null) || (startSheet == endSheet))
            {
                builder.Append(startSheet);
            }
            else
            {
                builder.Append(startSheet);
                builder.Append(':');
                builder.Append(endSheet);
            }
            if (needsQuotes)
            {
                builder.Append('\'');
            }
            builder.Append('!');
        }
        builder.Append(startCell);
        builder.Append(':');
        builder.Append(endCell);
    }

    /// <summary>
    /// Writes a single cell reference with its sheet part in '!' form. A reference with no unquoted
    /// dot is copied unchanged, and a leading dot is dropped. Otherwise the sheet part loses a
    /// leading '$' and is quoted as needed before '!' and the cell part.
    /// </summary>
    private static void AppendReference(StringBuilder builder, string reference)
    {
        // A reference containing the compared literal is replaced by a fixed string.
        if (reference.IndexOf("") != -1)
        {
            builder.Append("");
            return;
        }
        int index = FindUnquoted('.', reference, 0);
        if (index == -1)
        {
            builder.Append(reference);
            return;
        }
        if (index == 0)
        {
            builder.Append(reference.Substring(1));
            return;
        }
        string[] parts = new string[] { reference.Substring(0, index), reference.Substring(index + 1) };
        if (parts[0][0] == '$')
        {
            parts[0] = parts[0].Substring(1);
        }
        // A sheet part that starts and ends with single quotes is written with its quotes.
        if (parts[0][0] == '\'')
        {
            if (parts[0][parts[0].Length - 1] == '\'')
            {
                builder.Append(parts[0]);
            }
            else
            {
                // A quoted part with trailing text after its last quote is rebuilt as a quote, the
                // bracketed inner text, the rest, and a closing quote. Example: 'x'$S has its last
                // quote at 2 followed by '$', so it becomes '[x]S'. Without a '$' after the quote,
                // three characters starting at the quote are dropped instead of two.
                index = parts[0].LastIndexOf('\'');
                if (index == -1)
                {
                    builder.Append(parts[0]);
                }
                else
                {
                    builder.Append('\'');
                    builder.Append('[');
                    builder.Append(parts[0].Substring(1, index - 1));
                    builder.Append(']');
                    if (parts[0][index + 1] == '$')
                    {
                        builder.Append(parts[0].Substring(index + 2));
                    }
                    else
                    {
                        builder.Append(parts[0].Substring(index + 3));
                    }
                    builder.Append('\'');
                }
            }
        }
        else if (NameValidator2.bbjm(parts[0]))
        {
            builder.Append('\'');
            builder.Append(parts[0]);
            builder.Append('\'');
        }
        else
        {
            builder.Append(parts[0]);
        }
        builder.Append('!');
        builder.Append(parts[1]);
    }
}
