/// <summary>
/// Reads one worksheet element from an XmlTextReader and fills a SheetData with column definitions,
/// per-column style tallies and row style references. ReadWorksheet resolves the target worksheet
/// and then dispatches child elements, through a name-to-kind table, to the column, row and
/// grouping readers. Those readers recurse through nested groups and share the running rowIndex and
/// columnIndex cursors. Column and row readers count how many columns or rows use each non-default
/// style, and ApplyDefaults runs once at the end to turn the most-used style into the sheet's
/// default column width and row height.
/// </summary>
internal class WorksheetLoader {
    /// <summary>
    /// Set by ReadWorksheet and used by every private reader; each reader leaves it positioned
    /// after the element it consumed.
    /// </summary>
    private System.Xml.XmlTextReader reader;
    private WorkbookContext4 context;
    private Worksheet2 worksheet;
    private SheetData sheetData;
    /// <summary>
    /// Header ranges are zero-based, with -1 meaning none; the first bound is set on entering the
    /// first header group and the last bound on leaving each one.
    /// </summary>
    private int firstHeaderRow;
    private int lastHeaderRow;
    private int firstHeaderColumn;
    private int lastHeaderColumn;
    /// <summary>
    /// Zero-based index of the last row consumed, -1 before any row; it advances by each row's
    /// repeat count.
    /// </summary>
    private int rowIndex;
    /// <summary>
    /// Zero-based index of the last column consumed; it is reset to -1 at each non-empty row so
    /// that it then counts cells.
    /// </summary>
    private int columnIndex;
    /// <summary>
    /// Maps a row style name to the number of rows using it; styles whose height matches 13.68 are
    /// counted in defaultRowCount instead.
    /// </summary>
    private System.Collections.Hashtable rowStyleCounts;
    /// <summary>
    /// Maps a column style name to the number of columns using it; styles whose width matches 64.8
    /// go to defaultColumnCount instead.
    /// </summary>
    private System.Collections.Hashtable columnStyleCounts;
    private int defaultColumnCount;
    private int defaultRowCount;
    /// <summary>
    /// columnIndex as captured when the first row is read, i.e. the last column index covered by
    /// column definitions.
    /// </summary>
    private int lastDefinedColumn;
    /// <summary>
    /// Upper column index used in the row-fill arithmetic; it widens to 1023 once any row passes
    /// 255 and is never narrowed.
    /// </summary>
    private int maxColumn = 255;
    internal WorksheetLoader(WorkbookContext4 context) {
        this.context = context;
    }
    /// <summary>
    /// The cursors start at -1 so that the first column or row becomes index 0 through the +1
    /// steps; the default counters and maxColumn are not cleared here and carry across calls on the
    /// same instance.
    /// </summary>
    private void Reset() {
        rowIndex = columnIndex = -1;
        firstHeaderRow = lastHeaderRow = -1;
        firstHeaderColumn = lastHeaderColumn = -1;
        columnStyleCounts = new System.Collections.Hashtable();
        rowStyleCounts = new System.Collections.Hashtable();
    }
    private void ApplyDefaults() {
        // No worksheet is resolved when the element had no attributes on a fresh loader, so
        // nothing is written.
        if (worksheet == null) {
            return;
        }
        // Both ends are shifted to one-based numbers and concatenated into the range text, so
        // header rows 0 through 1 become 1 and 2.
        if (lastHeaderRow != -1) {
            CellFormat11 format = worksheet.lpz();
            string range = "" + (firstHeaderRow + 1) + "" + (lastHeaderRow + 1);
            format.whe(range);
        }
        if (lastHeaderColumn != -1) {
            worksheet.lpz().whc("" + DateConverter.avgp(firstHeaderColumn) + "" + DateConverter.avgp(lastHeaderColumn));
        }
        // A column style replaces the default width only if it covers more than defaultRowCount +
        // 255 - lastDefinedColumn columns; with 0 default rows and lastDefinedColumn 9, the
        // threshold is 246.
        int maxCount = defaultRowCount + 255 - lastDefinedColumn;
        double width = 64.8;
        System.Collections.IEnumerator columnStyles = columnStyleCounts.Keys.GetEnumerator();
        while (columnStyles.MoveNext()) {
            string style = (string)columnStyles.Current;
            int count = (int)columnStyleCounts[style];
            // The comparison is strict, so on a tie the style met first in Hashtable enumeration
            // wins, and that order is not defined.
            if (count > maxCount) {
                maxCount = count;
                // maxCount is raised before the lookup, so a style with no FormatInfo still raises
                // the bar without changing the width.
                FormatInfo format = (FormatInfo)context.aytg[style];
                if (format != null) {
                    width = format.afdb();
                }
            }
        }
        sheetData.bbor = width;
        // The width is kept as is in bbor and is divided by 72 before it is passed to agqc.
        sheetData.bbom.loi().agqc(width / 72d);
        // Receives the final rowIndex, which is -1 when no row was read.
        sheetData.bbos(rowIndex);
        double height = 13.68;
        // A row style must cover more rows than all default rows together; unlike the column loop,
        // maxCount rises only when a ColumnFormat is found.
        maxCount = defaultRowCount;
        System.Collections.IEnumerator rowStyles = rowStyleCounts.Keys.GetEnumerator();
        while (rowStyles.MoveNext()) {
            string style = (string)rowStyles.Current;
            int count = (int)rowStyleCounts[style];
            if (count <= maxCount) {
                continue;
            }
            ColumnFormat format = (ColumnFormat)context.ayte[style];
            if (format == null) {
                continue;
            }

            height = format.ashl();
            maxCount = count;
        }
        // The height is scaled by 20 and rounded half up before truncation, so 13.68 gives 273.6 +
        // 0.5 and stores 274.
        sheetData.bbom.loi().agpl = (ushort)(height * 20d + 0.5);
    }
    private void SetPrintArea(string area) {
        // Strips the text from worksheet.loo() followed by "!" and turns spaces into commas, so
        // "S!A1:B2 S!D1:E2" becomes "A1:B2,D1:E2" for a sheet named S.
        area = area.Replace(worksheet.loo() + "!", "");
        area = area.Replace(' ', ',');
        area = area.Replace(":", ":");
        worksheet.lpz().wgx(area);
    }
    /// <summary>
    /// The reader must be on the worksheet element, and it ends up past that element.
    /// </summary>
    internal void ReadWorksheet(System.Xml.XmlTextReader xmlReader) {
        reader = xmlReader;
        Reset();
        string itemKey = null;
        string printRange = null;
        // Attribute names are lowercased before comparison: "r_id" gives the RecordItem key and
        // "b" gives the print range.
        if (xmlReader.HasAttributes) {
            string sheetName = null;
            while (xmlReader.MoveToNextAttribute()) {
                string name = xmlReader.LocalName.ToLower();
                if (name == "name") {
                    sheetName = xmlReader.Value;
                }
                else if (name == "r_id") {
                    itemKey = xmlReader.Value;
                }
                else if (name == "b") {
                    printRange = xmlReader.Value;
                }
            }
            // Without a name the sheet is taken at the index tdy() returns; with a name the index
            // comes from tdd.
            if (sheetName == null) {
                int index = context.aytc.afos().tdy();
                worksheet = context.aytc.afos().tdj(index);
            }
            else {
                int index = context.aytc.afos().tdd(sheetName);
                worksheet = context.aytc.afos().tdj(index);
            }
            // Returns the reader from the last attribute to the element, so IsEmptyElement and
            // Read act on the element itself.
            xmlReader.MoveToElement();
        }

        // Created and registered before the children are read because the column and row readers
        // add to its lists.
        sheetData = new SheetData(context, worksheet);
        context.ayto.Add((object)sheetData);
        RecordItem item = (RecordItem)context.aytn[itemKey];
        if (!item.GetFlag()) {
            worksheet.lod(false, false);
        }
        if (item.GetTitle() != null) {
            TableSection section = (TableSection)context.aytm[item.GetTitle()];
            if (section != null) {
                section.WriteSections(worksheet.lpz(), context);
            }
        }
        if (printRange != null) {
            SetPrintArea(printRange);
        }

        // An empty element returns here without ApplyDefaults.
        if (xmlReader.IsEmptyElement) {
            xmlReader.Skip();
            return;
        }
        xmlReader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(xmlReader)) {
            string name = xmlReader.LocalName.ToLower();
            // The name table is built once on first use and cached in LookupTables.bctf for later
            // calls.
            if (LookupTables.bctf == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
                table.Add("workbook", 0);
                table.Add("sheet", 1);
                table.Add("sheetdata", 2);
                table.Add("row", 3);
                table.Add("cols", 4);
                table.Add("c", 5);
                LookupTables.bctf = table;
            }
            int kind;
            // Unknown element names are skipped together with their whole subtree.
            if (!LookupTables.bctf.TryGetValue(name, out kind)) {
                xmlReader.Skip();
                continue;
            }
            // Kinds map as follows: workbook to ReadColumn, sheet to ReadRow, sheetdata to
            // ReadHeaderRows, row to ReadHeaderColumns, cols to ReadColumnGroup, and c to
            // ReadRowGroup.
            switch (kind) {
            case 0:
                ReadColumn();
                break;
            case 1:
                ReadRow();
                break;
            case 2:
                ReadHeaderRows();
                break;
            case 3:
                ReadHeaderColumns();
                break;
            case 4:
                ReadColumnGroup();
                break;
            case 5:
                ReadRowGroup();
                break;
            default:
                xmlReader.Skip();
                break;
            }
        }

        // Runs after all children so that the style tallies are complete.
        ApplyDefaults();
    }
    private void ReadHeaderColumns() {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Only the first header group sets the start; nested groups leave it alone.
        if (firstHeaderColumn == -1) {
            firstHeaderColumn = columnIndex + 1;
        }
        reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(reader)) {
            string name = reader.LocalName.ToLower();
            if (name == "workbook") {
                ReadColumn();
            }
            else if (name == "row") {
                ReadHeaderColumns();
            }
            else if (name == "cols") {
                ReadColumnGroup();
            }
            else {
                reader.Skip();
            }
        }
        // Set on every exit, so the outermost group's exit wins; a group with no columns leaves
        // the end one below the start.
        lastHeaderColumn = columnIndex;
    }
    /// <summary>
    /// Accepts the same children as ReadHeaderColumns but records no header range.
    /// </summary>
    private void ReadColumnGroup() {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(reader)) {
            string name = reader.LocalName.ToLower();
            if (name == "workbook") {
                ReadColumn();
            }
            else if (name == "row") {
                ReadHeaderColumns();
            }
            else if (name == "cols") {
                ReadColumnGroup();
            }
            else {
                reader.Skip();
            }
        }
    }
    private void ReadColumn() {
        string styleName = null;
        int repeat = 1;
        string cellStyle = null;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                string name = reader.LocalName.ToLower();
                if (name == "s") {
                    styleName = reader.Value;
                }
                else if (name == "x14ac:dyDescent") {
                    repeat = int.Parse(reader.Value);
                }
                else if (name == "r") {
                    cellStyle = reader.Value;
                }
            }
        }
        // Skip consumes the element and any content before the counts are updated.
        reader.Skip();
        if (styleName == null) {
            defaultColumnCount += repeat;
        }
        else {
            FormatInfo format = (FormatInfo)context.aytg[styleName];
            // An unknown style, or a width within 0.0001 of 64.8, counts as default.
            if (format == null || System.Math.Abs(format.afdb() - 64.8) < 0.0001) {
                defaultColumnCount += repeat;
            }
            else if (columnStyleCounts[styleName] == null) {
                columnStyleCounts.Add(styleName, repeat);
            }
            else {
                int count = (int)columnStyleCounts[styleName];
                columnStyleCounts[styleName] = count + repeat;
            }
        }
        CellInfo column = new CellInfo();
        // With a cell style, pkn holds its index from aytd, remapped through aazj(style, index)
        // when the style's apcg is non-empty; without one, the column gets aytq and index 15.
        if (cellStyle != null) {
            column.pkm = cellStyle;
            object styleIndex = context.aytd[cellStyle];
            if (styleIndex != null) {
                CellStyle2 style = context.aytc.afos().tev().aazj((int)styleIndex);
                if (style.apcg() != null && style.apcg() != "") {
                    column.pkn = context.aytc.afos().tev().aazj(style, (int)styleIndex);
                }
                else {
                    column.pkn = (int)styleIndex;
                }
            }
        }
        else {
            column.pkm = context.aytq;
            column.pkn = 15;
        }
        // pkj is the zero-based first column of this definition: after columns 0 through 2, a
        // definition with repeat 4 gets pkj 3 and pki 4, and columnIndex moves to 6.
        column.pkj = columnIndex + 1;
        column.pki = repeat;
        columnIndex += repeat;
        sheetData.bboo.Add((object)column);
    }
    /// <summary>
    /// Mirrors ReadHeaderColumns for rows: the start is set once, and the end is rewritten on each
    /// exit as the last row consumed.
    /// </summary>
    private void ReadHeaderRows() {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        if (firstHeaderRow == -1) {
            firstHeaderRow = rowIndex + 1;
        }
        reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(reader)) {
            string name = reader.LocalName.ToLower();
            if (name == "sheet") {
                ReadRow();
            }
            else if (name == "sheetdata") {
                ReadHeaderRows();
            }
            else if (name == "c") {
                ReadRowGroup();
            }
            else {
                reader.Skip();
            }
        }
        lastHeaderRow = rowIndex;
    }
    /// <summary>
    /// Walks nested row groups without recording any range.
    /// </summary>
    private void ReadRowGroup() {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(reader)) {
            string name = reader.LocalName.ToLower();
            if (name == "sheet") {
                ReadRow();
            }
            else if (name == "sheetdata") {
                ReadHeaderRows();
            }
            else if (name == "c") {
                ReadRowGroup();
            }
            else {
                reader.Skip();
            }
        }
    }
    private void ReadRow() {
        // Read first so the row style is tallied and the repeat count is known for both the empty
        // and non-empty paths.
        int repeat = ReadRowAttributes();

        // An empty row adds repeat uses of the default style aytq to every known column's tally.
        if (reader.IsEmptyElement) {
            reader.Skip();
            string defaultStyle = context.aytq;
            for (int index = 0; index < sheetData.bboo.Count; index++) {
                CellInfo column = (CellInfo)sheetData.bboo[index];
                System.Collections.Hashtable counts = column.pko;
                if (counts[defaultStyle] == null) {
                    counts.Add(defaultStyle, repeat);
                }
                else {
                    int count = (int)counts[defaultStyle];
                    counts[defaultStyle] = count + repeat;
                }
            }
            rowIndex += repeat;
            return;
        }

        columnIndex = -1;
        System.Collections.Hashtable cellStyleCounts = new System.Collections.Hashtable();
        reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(reader)) {
            string name = reader.LocalName.ToLower();
            // Both element names are handled as cells.
            if (name == "workbook") {
                ReadCell(cellStyleCounts, repeat);
            }
            else if (name == "sheet") {
                ReadCell(cellStyleCounts, repeat);
            }
            else {
                reader.Skip();
            }
        }

        if (columnIndex > maxColumn) {
            maxColumn = 1023;
        }
        // A row with no cells adds no row reference.
        if (cellStyleCounts.Count == 0) {
            rowIndex += repeat;
            return;
        }

        string rowStyle = null;
        int maxCount = 0;
        bool hasDefault = false;
        // Unused columns up to maxColumn are counted as default cells, e.g. cells ending at index
        // 9 with maxColumn 255 add 246.
        if (columnIndex < maxColumn) {
            if (cellStyleCounts["x14ac:dyDescent"] == null) {
                cellStyleCounts.Add("x14ac:dyDescent", maxColumn - columnIndex);
            }
            else {
                int count = (int)cellStyleCounts["x14ac:dyDescent"];
                count += maxColumn - columnIndex;
                cellStyleCounts["x14ac:dyDescent"] = count;
            }
        }
        System.Collections.IEnumerator styles = cellStyleCounts.Keys.GetEnumerator();
        while (styles.MoveNext()) {
            string style = (string)styles.Current;
            int count = (int)cellStyleCounts[style];
            if (style.ToLower() == "x14ac:dyDescent") {
                if (columnIndex < lastDefinedColumn) {
                    count += lastDefinedColumn - columnIndex + 1;
                }
                hasDefault = true;
            }
            // Picks the most frequent key; the comparison is strict, so ties keep the earlier key
            // in enumeration order.
            if (count > maxCount) {
                maxCount = count;
                rowStyle = style;
            }
        }
        // Clears the choice when no default key was seen and the winner covers no more than
        // maxColumn - columnIndex + 1 cells.
        if (!hasDefault && columnIndex <= maxColumn && maxCount <= maxColumn - columnIndex + 1) {
            rowStyle = null;
        }

        // Records the one-based start row, the repeat count and the winning style for a
        // non-default winner.
        if (rowStyle != null && rowStyle.ToLower() != "x14ac:dyDescent") {
            CellReference5 reference = new CellReference5();
            reference.anna = rowIndex + 1;
            reference.annb = repeat;
            reference.annc = rowStyle;
            sheetData.bbop.Add((object)reference);
        }
        rowIndex += repeat;
    }
    private int ReadRowAttributes() {
        // Before the first row advances rowIndex, columnIndex still holds the last defined column.
        if (rowIndex == -1) {
            lastDefinedColumn = columnIndex;
        }
        string styleName = null;
        int repeat = 1;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                string name = reader.LocalName.ToLower();
                // "snm" gives the row style and "w" the repeat count; int.Parse throws on
                // non-numeric text.
                if (name == "snm") {
                    styleName = reader.Value;
                }
                else if (name == "w") {
                    repeat = int.Parse(reader.Value);
                }
            }
            // Moves back to the element so the caller's IsEmptyElement check sees the row, not an
            // attribute.
            reader.MoveToElement();
        }
        if (styleName == null) {
            defaultRowCount += repeat;
            return repeat;
        }
        ColumnFormat format = (ColumnFormat)context.ayte[styleName];
        // An unknown style, or a height within 0.0001 of 13.68, counts as default.
        if (format == null || System.Math.Abs(format.ashl() - 13.68) < 0.0001) {
            defaultRowCount += repeat;
        }
        else if (rowStyleCounts[styleName] == null) {
            rowStyleCounts.Add(styleName, repeat);
        }
        else {
            int count = (int)rowStyleCounts[styleName];
            rowStyleCounts[styleName] = count + repeat;
        }
        return repeat;
    }

    private void ReadCell(System.Collections.Hashtable cellStyleCounts, int rowRepeat) {
        int repeat = 1;
        string styleName = null;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                string name = reader.LocalName.ToLower();
                // "a" gives the cell repeat count and "b" the cell style.
                if (name == "a") {
                    repeat = int.Parse(reader.Value);
                }
                else if (name == "b") {
                    styleName = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();

        string key = styleName;
        // A missing style, or one equal to the default key ignoring case, is tallied under the
        // default key.
        if (styleName == null || string.Compare(styleName, "x14ac:dyDescent", true) == 0) {
            key = "x14ac:dyDescent";
        }
        if (cellStyleCounts[key] == null) {
            cellStyleCounts.Add(key, repeat);
        }
        else {
            int count = (int)cellStyleCounts[key];
            cellStyleCounts[key] = count + repeat;
        }

        for (int offset = 0; offset < repeat; offset++) {
            int column = columnIndex + offset + 1;
            string style = styleName;
            // An unstyled cell inherits its column's pkm, or aytq when the column has none.
            if (styleName == null) {
                CellInfo columnInfo = sheetData.bbov(column);
                if (columnInfo != null && columnInfo.pkm != null) {
                    style = columnInfo.pkm;
                }
                else {
                    style = context.aytq;
                }
            }
            // The tally gets rowRepeat because every repeated row shares this cell's style.
            CellInfo info = sheetData.bbow(column, repeat - offset);
            System.Collections.Hashtable counts = info.pko;
            if (counts[style] == null) {
                counts.Add(style, rowRepeat);
            }
            else {
                int count = (int)counts[style];
                counts[style] = count + rowRepeat;
            }
            // Jumps past every column the returned CellInfo spans, so each span is counted once:
            // with repeat 5 and a span of 3, offset goes from 0 to 2 and the loop resumes at 3.
            offset += info.pki - 1;
        }
        // columnIndex advances by the full cell repeat whatever spans were visited.
        columnIndex += repeat;
    }
}
