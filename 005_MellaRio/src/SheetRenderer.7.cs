/*
 * Applies cell styles from the workbook's label factory to the sheet's cell grid in a fixed
 * sequence. A run of writer calls first renders every section, each with its own freshly built
 * style. Then tagged passes restyle selected ranges: row blocks bounded by row tags in atra,
 * columns whose labels in columnLabels carry level or position lists, and sub-header blocks. Each
 * pass reads the same context bounds (BaseIndex, BaseRow, ColumnOffset, EndRow) and the fields
 * atri and atrh as its row and column limits, and copies cells through
 * FormulaMerger.CopyCellFormulaIndexed.
 */
using System;
using System.Collections;

internal partial class SheetRenderer {
    private void ProcessRows() {
        // This key is passed unchanged to every RecordTableEnumerator.b call below, so the
        // prefixes and markers it yields all depend on it.
        int stringKey = 16;
        // One workbook instance is resolved up front and handed to every LabelFactory call, so all
        // styles built here belong to the same workbook.
        Workbook2 workbook = context.Book.tkz.lof().afos();
        CellStyle2 rowColumnStyle = LabelFactory.BuildTripleLabelSize7Plain(workbook);
        // Each section writer runs only after its style is built, and the writers run in this
        // fixed order before any tag-driven restyling below.
        WriteRowAndColumnCells(rowColumnStyle);
        CellStyle2 gridColumnStyle = LabelFactory.BuildSingleLabelSize12(workbook);
        WriteGridColumns(gridColumnStyle);
        CellStyle2 totalStyle = LabelFactory.BuildTripleLabelSize5(workbook);
        WriteTotalCells(totalStyle);
        CellStyle2 columnRecordStyle = LabelFactory.atff(workbook);
        WriteColumnRecords2(columnRecordStyle);
        CellStyle2 columnSectionStyle = LabelFactory.atfg(workbook);
        WriteColumnSection(columnSectionStyle);
        CellStyle2 rowSectionStyle = LabelFactory.atfh(workbook);
        WriteRowSection(rowSectionStyle);
        CellStyle2 recordStyle = LabelFactory.atfi(workbook);
        WriteRecords(recordStyle, recordStyle, recordStyle);
        CellStyle2 dataStyle = LabelFactory.atfj(workbook);
        WriteDataCells(dataStyle);
        CellStyle2 rowLabelStyle = LabelFactory.atfk(workbook);
        CellStyle2 labeledRecordStyle = LabelFactory.atfl(workbook);
        WriteRowLabeledRecords(rowLabelStyle, labeledRecordStyle, labeledRecordStyle);
        CellStyle2 rowRecordStyle = LabelFactory.CreateTyped(workbook);
        WriteRowRecords(rowRecordStyle);
        CellStyle2 rowNameStyle = LabelFactory.CreateFlagged(workbook);
        WriteRowNames(rowNameStyle);
        CellStyle2 namedRecordStyle = LabelFactory.CreateFlagged(workbook);
        WriteNamedRecords(namedRecordStyle);
        CellStyle2 regionStyle = LabelFactory.atfq(workbook);
        RenderRegion(regionStyle);
        CellStyle2 spanStyle = LabelFactory.atfv(workbook);
        RenderSpans(spanStyle);
        CellStyle2 rowItemStyle = LabelFactory.atfu(workbook);
        WriteRowItems(rowItemStyle, false);

        // Column offset into the data area: columnLabels is indexed by column - dataStart, so data
        // columns run from dataStart up to atrh.
        int dataStart = context.BaseIndex - context.BaseRow;

        // Row-block pass, needing at least two header levels; atra is indexed by row - firstRow,
        // so rows from firstRow to atri are scanned. start and end are equal at the top of each
        // iteration.
        if (context.Headers().aqtq() >= 2) {
            int firstRow = context.ColumnOffset - context.EndRow;
            int start = firstRow;
            int end = firstRow;
            // Toggles between blocks: a level-1 tag found while opening is true starts a styled
            // block, and the next level-1 tag met by this outer scan only resets the toggle, so
            // styled blocks alternate with unstyled ones.
            bool opening = true;
            while (start < atri) {
                string tag = (string)atra[start - firstRow];
                if (tag != null && tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("4r9XccoZYMZqdQa7dcD2vtLwvvaa6e2Yy3aY52/lkAvzV0WHh+RYWoB+4MNu/bQmpphaDpjDqB4PlkNNWE/TnA==", stringKey))) {
                    // The text after the prefix is split on '+' and handed to ParseInts; only the
                    // first value is checked for level 1.
                    int[] flags = ParseInts(tag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("VUWB/DHL7zALWyoi1+8AW0TIkscwWnunKNkWsu0DGojAWd7NQ+0KVSrwEdB8RYXQbOG0YV/FxoD/RX0tEs7hkA==", stringKey).Length).Split('+'));
                    if (flags[0] == 1) {
                        if (opening) {
                            opening = false;
                            end = start + 1;
                            // Scans forward for the block's end, stopping at the terminator tag or
                            // at the next tag whose first value is also 1; end is left pointing at
                            // that row.
                            while (end < atri) {
                                tag = (string)atra[end - firstRow];
                                if (tag != null) {
                                    if (tag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Xg5VlIzLD0u6KIcr8bYWq28kyEWxTVydUYI+Lq0gCpMTet6RtUFYgpO5Oit5qL4k41/PsCkr9jWgpkoCCHqc1A==", stringKey)) {
                                        break;
                                    }
                                    if (tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("y5z4g9mRrGwxuqKWETV7qlEZCd1RMovU+2RlIj0X9xa5Xxq/ivkhmHNQTMgCM5tnaz8kFUh1bN0Nx1d+aYmweA==", stringKey))) {
                                        flags = ParseInts(tag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Xg5VlIzLD0u6KIcr8bYWq28kyEWxTVydUYI+Lq0gCpMTet6RtUFYgpO5Oit5qL4k41/PsCkr9jWgpkoCCHqc1A==", stringKey).Length).Split('+'));
                                        if (flags[0] == 1) {
                                            break;
                                        }
                                    }
                                }
                                end++;
                            }
                            // With no terminator found, end is pulled back to atri - 1, so the
                            // styling loop stops before that row; after end++ below, start becomes
                            // atri and the outer loop exits.
                            if (end == atri) {
                                end = atri - 1;
                            }
                            CellStyle2 headerStyle = LabelFactory.atfm(workbook);
                            CellStyle2 markedStyle = LabelFactory.atfn(workbook);
                            CellStyle2 plainStyle = LabelFactory.atfo(workbook);
                            // Rows start to end - 1 are styled; the closing row at end is not. One
                            // record per row is shared by the header cell in column 1 and that
                            // row's data cells.
                            for (int row = start; row < end; row++) {
                                CellRecord4 record = new CellRecord4();
                                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[1, row], headerStyle, record, 3, cellTags[1, row]);
                                dataStart = context.BaseIndex - context.BaseRow;
                                tag = (string)atra[row - firstRow];
                                CellStyle2 rowStyle;
                                // Within a block, rows whose own tag has this prefix get
                                // markedStyle and all others plainStyle.
                                if (tag != null && tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Uz7Ab4aArqkVaAM11oHUKcrWMtN4FuaC3D06WlyG1IorYcyA7W6GPoyI01L7vpsog/vuhf+AyH942aa0bB/TEg==", stringKey))) {
                                    rowStyle = markedStyle;
                                } else {
                                    rowStyle = plainStyle;
                                }
                                for (int column = dataStart; column < atrh; column++) {
                                    string label = (string)columnLabels[column - dataStart];
                                    // The test only skips columns whose label equals this exact
                                    // string; null labels are still styled.
                                    if (label == null || label != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("rNxAhekGLFkQ+MhQsIRbFSmUUCQDdeVkaWLnmyKQNCqhv5LAFTvXp7q0iZpSbL9qAePJcb+utLYPTkmqxqzCmGQuftyje6pI3pQoUDx0I04=", stringKey)) {
                                        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[column, row], rowStyle, record, 3, cellTags[column, row]);
                                    }
                                }
                            }
                        } else {
                            opening = true;
                        }
                    }
                }
                // Moves past the closing row of a block, or by one row when the current row was
                // not a block start, keeping start == end.
                end++;
                start = end;
            }
        }

        // Column pass over labeled data columns: labels without this prefix are skipped, and the
        // rest are parsed into a list of levels.
        dataStart = context.BaseIndex - context.BaseRow;
        for (int column = dataStart; column < atrh; column++) {
            string label = (string)columnLabels[column - dataStart];
            if (label == null || !label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2qlDoP4DXyDC83Six4VI5jKXy11YNayUeynfDniqMhDKv93H8ESJHjHRJsf7W/Qnlz2uNA57jCCk9gFcqBVFXg==", stringKey))) {
                continue;
            }
            int[] levels = ParseInts(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("OXW7AiFYAJ7ohsVb1uK9u4K8sgdaAjRBkA1+nVaBG8lFFkrSR9LLE7w9CHEYwGu7FvJQn19AhqsL6q3ukaukTA==", stringKey).Length).Split('+'));
            // A first level of 1 styles the whole column from row 0 to atri - 1, with tmd set on
            // each record before copying.
            if (levels[0] == 1) {
                CellStyle2 columnStyle = LabelFactory.atfr(workbook);
                for (int row = 0; row < atri; row++) {
                    CellRecord4 record = new CellRecord4();
                    record.tmd = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[column, row], columnStyle, record, atrb, cellTags[column, row]);
                }
            }
            // When the last listed level equals the footer level count, rows from firstRow to atri
            // - 1 are styled; ApplyStyleFlags gets the row with both bounds so it can set flags
            // per row position.
            if (levels[levels.Length - 1] == context.Footers().aqtq()) {
                CellStyle2 lastLevelStyle = LabelFactory.atfs(workbook);
                for (int row = context.ColumnOffset - context.EndRow; row < atri; row++) {
                    CellRecord4 record = new CellRecord4();
                    ApplyStyleFlags(record, row, context.ColumnOffset - context.EndRow, atri - 1);
                    record.tme = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[column, row], lastLevelStyle, record, 0, cellTags[column, row]);
                }
            }
        }

        // Sub-header pass, needing at least three header levels; a tag starts a block when its
        // first or second value is 2. Unlike the first pass there is no toggle, so every matching
        // tag opens a block.
        if (context.Headers().aqtq() >= 3) {
            int firstRow = context.ColumnOffset - context.EndRow;
            int start = firstRow;
            int end = firstRow;
            while (start < atri) {
                string tag = (string)atra[start - firstRow];
                if (tag != null && tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("TfOe2k2m7YQfH1joekLlWo3MvRWIogj/FmmU0RQ5rs6HblBZCEWezsf70f7OQUQ7GF/oZgTvZ3OT6fhFNgBj8A==", stringKey))) {
                    int[] flags = ParseInts(tag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("zYF2wQ22YofiDeQ2CV5AjOydkOalNXhR7EIVt4KiZiH+0O5iOOQswHJdcwsR8HaFMH+Ipi1KnGCtI8xylhHCoQ==", stringKey).Length).Split('+'));
                    // The flags.Length check guards flags[1]; a tag with a single value such as
                    // "2" still matches through flags[0].
                    if (flags[0] == 2 || (flags.Length >= 2 && flags[1] == 2)) {
                        end = start + 1;
                        while (end < atri) {
                            tag = (string)atra[end - firstRow];
                            if (tag != null) {
                                if (tag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("FQ8HD/+NooTXv1qV7pElAPrdu5kdP4VeRaWe/F3F2go7v8NDXBPDMwLCj5Vf984+QdwufBPR2b1MNATuEmeDQk6u2K051P9HSgALMGB6LlI=", stringKey)) {
                                    break;
                                }
                                if (tag.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("orN6tyZk9l64UbzGlWwqmtBnMV5Hyz58b9riqkDscq2qGGlUF4Rb3vQf9G+gaCig4AAHRQdLTEitOj6T1i7w8g==", stringKey))) {
                                    flags = ParseInts(tag.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("jnVFWQ2Q1xq9aCoOgvzGLIQdvTrM+Snvb7GOA2uiW0I9eQwq5kgpqlj5K7oExZiRkHQyLnsPm7YE8k6L3sbsfg==", stringKey).Length).Split('+'));
                                    if (flags[0] == 2 || (flags.Length >= 2 && flags[1] == 2)) {
                                        break;
                                    }
                                }
                            }
                            end++;
                        }
                        // Same clamping as in the first pass: a block running to the end of the
                        // rows leaves out row atri - 1.
                        if (end == atri) {
                            end = atri - 1;
                        }
                        CellStyle2 subHeaderStyle = LabelFactory.atfp(workbook);
                        for (int row = start; row < end; row++) {
                            CellRecord4 record = new CellRecord4();
                            record.tmf = true;
                            // Each block row gets tmf set on its record, and column 2 plus every
                            // data column are copied with the sub-header style.
                            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[2, row], subHeaderStyle, record, atrb, cellTags[1, row]);
                            dataStart = context.BaseIndex - context.BaseRow;
                            for (int column = dataStart; column < atrh; column++) {
                                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[column, row], subHeaderStyle, record, atrb, cellTags[column, row]);
                            }
                        }
                    }
                }
                end++;
                start = end;
            }
        }

        // Position highlighting needs at least three footer levels.
        if (context.Footers().aqtq() < 3) {
            return;
        }
        // Builds the odd positions 1, 3, 5, and so on, (levels - 1) / 2 of them; for example 6
        // levels give 2 entries, {1, 3}, and 3 levels give {1}.
        int oddCount = (context.Footers().aqtq() - 1) / 2;
        ArrayList oddPositions = new ArrayList();
        int position = -1;
        for (int index = 0; index < oddCount; index++) {
            position += 2;
            oddPositions.Add(position);
        }
        // dataStart here is the value set before the column pass, recomputed the same way inside
        // the sub-header pass.
        for (int column = dataStart; column < atrh; column++) {
            string label = (string)columnLabels[column - dataStart];
            if (label == null || !label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("5olNFv6olb3DMJPcnhdDgvJOiu5C/oaAt1YsGsiGCf/qXASOBze7Jbk0Il1yaKa1zSOgWLrRcr/LPpvwGB9CwQ==", stringKey))) {
                continue;
            }
            int[] positions = ParseInts(label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("4fJd9lFOa7yeXXC74fa8t0rARjn4J+O+39PQa3QSX7zS/hIwmY0q1JwuMebyQpujvacQ/HOdAuFBHbCG/c/T7Q==", stringKey).Length).Split('+'));
            for (int index = 0; index < positions.Length; index++) {
                // Listed positions are one-based and become grid rows directly, without the
                // firstRow offset; for example, "1+4" yields rows 0 and 3.
                int row = positions[index] - 1;
                bool highlight = false;
                if (row == 0) {
                    highlight = true;
                }
                // The list holds boxed ints and Contains compares them by value. Rows are
                // highlighted when they are row 0 or in the odd list; with 6 levels, rows 0 and 3
                // from the example above both qualify.
                if (oddPositions.Contains(row)) {
                    highlight = true;
                }
                if (highlight) {
                    // A new position style and record are built for each highlighted cell, and tmf
                    // is set before copying.
                    CellStyle2 positionStyle = LabelFactory.atft(workbook);
                    CellRecord4 record = new CellRecord4();
                    record.tmf = true;
                    FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[column, row], positionStyle, record, atrb, cellTags[column, row]);
                }
            }
        }
    }
}
