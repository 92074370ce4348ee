/*
 * Writes styled cell records for a sheet from the state in context and the renderer's fields. The
 * three Process methods each fetch a Workbook2 from context.Book, ask LabelFactory for one
 * CellStyle2 per section, and pass it to a writer, so the order of those calls fixes the order in
 * which sections are written. Label-driven writers scan atra or columnLabels for text starting
 * with a prefix from RecordTableEnumerator.b, split the rest on '+', parse it with ParseInts and
 * use the numbers to pick cells. Each write goes through FormulaMerger.CopyCellFormulaIndexed with
 * a new CellRecord4, so flags set for one cell never carry over to the next. LinkCellRecords
 * separately reconciles the borders that neighbouring cells share.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    private void ProcessRecords()
    {
        int length = 7;
        Workbook2 book = context.Book.tkz.lof().afos();
        CellStyle2 range2 = LabelFactory.atkg(book);
        WriteGridColumns(range2);
        WriteGridRows(range2);
        CellStyle2 range3 = LabelFactory.atkh(book);
        WriteColumnRecords2(range3);
        CellStyle2 range4 = LabelFactory.atki(book);
        WriteColumnSection(range4);
        CellStyle2 range5 = LabelFactory.atkj(book);
        WriteRowSection(range5);
        CellStyle2 s = LabelFactory.atkk(book);
        // num3 is the first second-grid index for the header passes. The loop at 70 walks the same
        // range and reads atra at num2 - num3, so atra's entry 0 belongs to index num3.
        int num3 = context.ColumnOffset - context.EndRow;
        // Header row selector: with no headers the copy below uses grid row 0, otherwise row 1.
        int num4 = 0;
        if (context.Headers().Count() > 0)
        {
            num4 = 1;
        }
        for (int num = num3; num < atri; num++)
        {
            CellRecord4 brush = new CellRecord4();
            // This pass passes the constant 22 where the other writers pass atrb.
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num4, num], s, brush, 22, cellTags[num4, num]);
        }
        CellStyle2 range6 = LabelFactory.atkl(book);
        WriteRecords(range6, range6, range6);
        CellStyle2 range7 = LabelFactory.atkm(book);
        WriteColumnLabeledRecords(range7);
        CellStyle2 range8 = LabelFactory.atkn(book);
        WriteSubtotals(range8);
        CellStyle2 range9 = LabelFactory.atko(book);
        WriteLabeledRecords(range9, range9, range9);
        int baseRow = context.BaseIndex - context.BaseRow;
        CellStyle2 range = LabelFactory.atkp(book);
        // The same range style fills from column baseRow twice: once at index num3 and once at
        // index 0.
        FillRecordRange(range, baseRow, num3, true);
        FillRecordRange(range, baseRow, 0, true);
        CellStyle2 range10 = LabelFactory.atkq(book);
        CellStyle2 range11 = LabelFactory.atkr(book);
        WriteRowLabeledRecords(range10, range11, range11);
        // flag chooses the variant LabelFactory.atks returns and whether the formula cells are
        // written as well.
        bool flag = HasAllCells(context.Footers());
        CellStyle2 range12 = LabelFactory.atks(book, flag);
        WriteBlockRecords(range12, range12, range12);
        if (flag)
        {
            CellStyle2 range13 = LabelFactory.atlj(book);
            WriteFormulaCells(range13);
        }
        CellStyle2 range14 = LabelFactory.CreateTyped(book);
        WriteRowRecords(range14);
        CellStyle2 range15 = LabelFactory.atkt(book);
        RenderRegion(range15);
        CellStyle2 range16 = LabelFactory.atku(book);
        RenderSpans(range16);
        // With zero or one header the label-driven pass below is skipped.
        if (context.Headers().Count() <= 1)
        {
            return;
        }
        range = LabelFactory.atkp(book);
        CellStyle2 spr4 = LabelFactory.atkv(book);
        CellStyle2 spr5 = LabelFactory.atkw(book);
        num4 = context.BaseIndex - context.BaseRow;
        for (int num2 = num3; num2 < atri; num2++)
        {
            // An entry is used only if it is non-null and starts with the prefix. For example,
            // prefix followed by "1+2" parses to [1, 2]: it fills from column 1 at that index, and
            // with at least three headers it also copies grid row 2 with spr4.
            string str = (string)atra[num2 - num3];
            if (str == null)
            {
                continue;
            }
            if (!str.StartsWith(RecordTableEnumerator.b("", length)))
            {
                continue;
            }
            // Which array elements are read depends on the header count. numArray[1] is read only
            // when there are at least three headers, and numArray[2] only when there are at least
            // four; && short-circuits before the index is used.
            int[] numArray = ParseInts(str.Substring(RecordTableEnumerator.b("", length).Length).Split(new char[] { '+' }));
            if (numArray[0] == 1)
            {
                FillRecordRange(range, 1, num2, true);
            }
            if (context.Headers().Count() >= 3 && numArray[1] == 2)
            {
                CellRecord4 brush = new CellRecord4();
                brush.tmf = true;
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[2, num2], spr4, brush, atrb, cellTags[2, num2]);
            }
            if (context.Headers().Count() >= 4 && (numArray[2] == 3 || numArray[1] == 3))
            {
                CellRecord4 brush = new CellRecord4();
                brush.tmf = true;
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[3, num2], spr5, brush, atrb, cellTags[3, num2]);
            }
            // A first number of 2 or 3 copies that header row's cell and also fills the row from
            // column num4 onward with the same style.
            if (context.Headers().Count() >= 3 && numArray[0] == 2)
            {
                CellRecord4 brush = new CellRecord4();
                brush.tmf = true;
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[2, num2], spr4, brush, atrb, cellTags[2, num2]);
                FillRecordRange(spr4, num4, num2, true);
            }
            if (context.Headers().Count() >= 4 && numArray[0] == 3)
            {
                CellRecord4 brush = new CellRecord4();
                brush.tmf = true;
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[3, num2], spr5, brush, atrb, cellTags[3, num2]);
                FillRecordRange(spr5, num4, num2, true);
            }
        }
    }

    private void ProcessRowRecords()
    {
        // Runs the same kind of section pipeline as ProcessRecords but with different LabelFactory
        // styles. Its label-driven step is limited to ParseRowRange at the end.
        Workbook2 spr5 = context.Book.tkz.lof().afos();
        CellStyle2 range = LabelFactory.atky(spr5);
        WriteRowAndColumnCells(range);
        CellStyle2 range2 = LabelFactory.atkz(spr5);
        WriteGridColumns(range2);
        CellStyle2 s = LabelFactory.atla(spr5);
        WriteColumnRecords2(s);
        CellStyle2 range3 = LabelFactory.CreateQuadBlackTen(spr5);
        WriteRowRecords2(range3);
        CellStyle2 range4 = LabelFactory.CreateQuadBlackOne(spr5);
        WriteTotalCells(range4);
        CellStyle2 s2 = LabelFactory.atlb(spr5);
        WriteColumnSection(s2);
        CellStyle2 range5 = LabelFactory.atlc(spr5);
        WriteRowSection(range5);
        CellStyle2 range6 = LabelFactory.atld(spr5);
        WriteRecords(range6, range6, range6);
        CellStyle2 range7 = LabelFactory.atle(spr5);
        WriteColumnLabeledRecords(range7);
        CellStyle2 range8 = LabelFactory.atlf(spr5);
        WriteLabeledRecords(range8, range8, range8);
        CellStyle2 range9 = LabelFactory.atlg(spr5);
        WriteRowLabeledRecords(range9, range9, range9);
        bool hasAllCells = HasAllCells(context.Footers());
        // hasAllCells chooses the atdf style variant and gates the formula-cell write, matching
        // the atks/atlj pairing in ProcessRecords.
        CellStyle2 xrange = LabelFactory.atdf(spr5, hasAllCells);
        WriteBlockRecords(xrange, xrange, xrange);
        if (hasAllCells)
        {
            CellStyle2 formulaRange = LabelFactory.atlj(spr5);
            WriteFormulaCells(formulaRange);
        }
        CellStyle2 s3 = LabelFactory.atlh(spr5);
        RenderRegion(s3);
        CellStyle2 range10 = LabelFactory.atli(spr5);
        RenderSpans(range10);
        CellStyle2 s4 = LabelFactory.CreateSingleCellFifteen(spr5);
        ParseRowRange(s4);
    }

    private void ProcessHeader()
    {
        Workbook2 arange = context.Book.tkz.lof().afos();
        // One style serves both grid columns and grid rows here.
        CellStyle2 range = LabelFactory.atlm(arange);
        WriteGridColumns(range);
        WriteGridRows(range);
    }

    private void ParseRowRange(CellStyle2 rng)
    {
        // Uses a different prefix length from ProcessRecords. It only fills ranges from column 1
        // for entries whose first number is 1, with no per-header copies.
        int length = 4;
        if (context.Headers().Count() <= 1)
        {
            return;
        }
        int num = context.ColumnOffset - context.EndRow;
        for (int num2 = num; num2 < atri; num2++)
        {
            string str = (string)atra[num2 - num];
            if (str == null)
            {
                continue;
            }
            if (!str.StartsWith(RecordTableEnumerator.b("", length)))
            {
                continue;
            }
            int[] numArray = ParseInts(str.Substring(RecordTableEnumerator.b("", length).Length).Split(new char[] { '+' }));
            if (numArray[0] != 1)
            {
                continue;
            }
            FillRecordRange(rng, 1, num2, true);
        }
    }

    private void WriteCellRecords(CellStyle2 rng)
    {
        for (int num = 0; num < atri; num++)
        {
            CellRecord4 spr = new CellRecord4();
            // ApplyStyleFlags runs before tmd and tme are set, so those two flags end true
            // whatever it decided. Its last two arguments bound the run from 0 to atri - 1.
            ApplyStyleFlags(spr, num, 0, atri - 1);
            spr.tmd = true;
            spr.tme = true;
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[0, num], rng, spr, atrb, cellTags[0, num]);
        }
    }

    private void WriteLastRecord(CellStyle2 rng)
    {
        CellRecord4 brush = new CellRecord4();
        brush.tmd = true;
        brush.tme = true;
        brush.tmf = true;
        brush.tmg = true;
        // Writes only the single cell at index atri - 1 of grid row 0, with all four flags set.
        FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[0, atri - 1], rng, brush, atrb, cellTags[0, atri - 1]);
    }

    private void WriteNamedRecords(CellStyle2 rng)
    {
        int length = 2;
        if (context.Footers().Count() <= 0)
        {
            return;
        }
        // num is a fixed second index one less than the ColumnOffset - EndRow start used by the
        // other writers.
        int num = context.ColumnOffset - 1 - context.EndRow;
        int num2 = context.BaseIndex - context.BaseRow;
        for (int num3 = num2; num3 < atri; num3++)
        {
            string str = (string)columnLabels[num3 - num2];
            if (str == null)
            {
                continue;
            }
            if (!str.StartsWith(RecordTableEnumerator.b("", length)))
            {
                continue;
            }
            int[] numArray = ParseInts(str.Substring(RecordTableEnumerator.b("", length).Length).Split(new char[] { '+' }));
            // Only the last parsed number is compared, against the footer count. For example, with
            // two footers a suffix "1+2" gives [1, 2], whose last element is 2, so the cell is
            // written; "2+1" is skipped.
            if (numArray[numArray.Length - 1] != context.Footers().Count())
            {
                continue;
            }
            CellRecord4 brush = new CellRecord4();
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num3, num], rng, brush, atrb, cellTags[num3, num]);
        }
    }

    private void WriteColumnRecords(CellStyle2 rng)
    {
        int length = 0x10;
        if (context.Footers().Count() <= 1)
        {
            return;
        }
        int num = context.BaseIndex - context.BaseRow;
        // Label text is read at num3 - num, so columnLabels entry 0 belongs to first index num.
        // Each matching label with first number 1 copies the whole span 0..atri-1 of that first
        // index with tmd set.
        for (int num3 = num; num3 < atrh; num3++)
        {
            string str = (string)columnLabels[num3 - num];
            if (str == null)
            {
                continue;
            }
            if (!str.StartsWith(RecordTableEnumerator.b("", length)))
            {
                continue;
            }
            int[] numArray = ParseInts(str.Substring(RecordTableEnumerator.b("", length).Length).Split(new char[] { '+' }));
            if (numArray[0] != 1)
            {
                continue;
            }
            for (int num2 = 0; num2 < atri; num2++)
            {
                CellRecord4 brush = new CellRecord4();
                brush.tmd = true;
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num3, num2], rng, brush, atrb, cellTags[num3, num2]);
            }
        }
    }

    private void WriteRowRecords(CellStyle2 rng)
    {
        int length = 0x13;
        int num = context.ColumnOffset - context.EndRow;
        int num2 = context.BaseIndex - context.BaseRow;
        // Matching needs only the prefix here; nothing after it is parsed. Each matching entry
        // copies every first index from num2 to atrh - 1 at that second index.
        for (int i = num; i < atri; i++)
        {
            string str = (string)atra[i - num];
            if (str == null)
            {
                continue;
            }
            if (!str.StartsWith(RecordTableEnumerator.b("", length)))
            {
                continue;
            }
            for (int num3 = num2; num3 < atrh; num3++)
            {
                CellRecord4 brush = new CellRecord4();
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num3, i], rng, brush, atrb, cellTags[num3, i]);
            }
        }
    }

    private void WriteRowNames(CellStyle2 rng)
    {
        int length = 7;
        int num3 = context.ColumnOffset - context.EndRow;
        int num2 = context.BaseIndex - context.BaseRow;
        // This is the inverse of the label tests elsewhere: every cell is copied unless its column
        // label starts with the prefix. The label test depends only on the inner index, so the
        // same columns are skipped for every i.
        for (int i = num3; i < atri; i++)
        {
            for (int index = num2; index < atrh; index++)
            {
                string str = (string)columnLabels[index - num2];
                if (str != null && str.StartsWith(RecordTableEnumerator.b("", length)))
                {
                    continue;
                }
                CellRecord4 brush = new CellRecord4();
                FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[index, i], rng, brush, atrb, cellTags[index, i]);
            }
        }
    }

    private void FillRecordRange(CellStyle2 rng, int col, int row, bool withLine)
    {
        // The default end is atrh - 1, inclusive. For example, with atrh = 10 and col = 1, columns
        // 1 to 9 are written.
        int num = atrh - 1;
        // The end is trimmed only when withLine is false and the context is selected. It drops one
        // column when mode is not tlv; when mode is tlv and there is more than one footer, it
        // drops Groups().Count() columns. Every call in this code passes true, so the trim does
        // not run from here.
        if (!withLine && context.IsSelected())
        {
            if (mode != ContentKind2.tlv)
            {
                num--;
            }
            else if (context.Footers().Count() > 1)
            {
                num -= context.Groups().Count();
            }
        }
        for (int i = col; i <= num; i++)
        {
            CellRecord4 brush = new CellRecord4();
            brush.tmf = true;
            FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[i, row], rng, brush, atrb, cellTags[i, row]);
        }
    }

    private bool HasAllCells(EntryList maps)
    {
        // Stops at the first entry whose qof() is true and returns false. An empty list returns
        // true.
        for (int num = 0; num < maps.Count(); num++)
        {
            if (maps.aqtp(num).qof())
            {
                return false;
            }
        }
        return true;
    }

    private void LinkCellRecords(CellStyle2[,] nrg, System.Collections.Hashtable[,] maps, int col, int row)
    {
        // Vertical pass over pairs stacked along the first index, starting at 1 so i - 1 exists.
        // When one side carries its border flag and its maps value is strictly greater, its border
        // is copied onto the neighbour's facing side and apce is called with the matching flag.
        // For example, a top value of 3 against a bottom value of 1 copies the top border down to
        // the upper cell's bottom. Equal values copy nothing.
        for (int i = 1; i < col; i++)
        {
            for (int j = 0; j < row; j++)
            {
                if (nrg[i, j].apcb(CellFlag.TopBorder) && (int)maps[i, j][BorderSide.Top] > (int)maps[i - 1, j][BorderSide.Bottom])
                {
                    nrg[i - 1, j].apcl().abai(BorderSide.Bottom).bbcf(nrg[i, j].apcl().abai(BorderSide.Top));
                    nrg[i - 1, j].apce(CellFlag.BottomBorder);
                }
                if (nrg[i - 1, j].apcb(CellFlag.BottomBorder) && (int)maps[i - 1, j][BorderSide.Bottom] > (int)maps[i, j][BorderSide.Top])
                {
                    nrg[i, j].apcl().abai(BorderSide.Top).bbcf(nrg[i - 1, j].apcl().abai(BorderSide.Bottom));
                    nrg[i, j].apce(CellFlag.TopBorder);
                }
            }
        }
        // Horizontal pass doing the same for left and right sides along the second index. It runs
        // after the vertical pass, so it sees any border that pass copied.
        for (int k = 0; k < col; k++)
        {
            for (int l = 1; l < row; l++)
            {
                if (nrg[k, l].apcb(CellFlag.LeftBorder) && (int)maps[k, l][BorderSide.Left] > (int)maps[k, l - 1][BorderSide.Right])
                {
                    nrg[k, l - 1].apcl().abai(BorderSide.Right).bbcf(nrg[k, l].apcl().abai(BorderSide.Left));
                    nrg[k, l - 1].apce(CellFlag.RightBorder);
                }
                if (nrg[k, l - 1].apcb(CellFlag.RightBorder) && (int)maps[k, l - 1][BorderSide.Right] > (int)maps[k, l][BorderSide.Left])
                {
                    nrg[k, l].apcl().abai(BorderSide.Left).bbcf(nrg[k, l - 1].apcl().abai(BorderSide.Right));
                    nrg[k, l].apce(CellFlag.LeftBorder);
                }
            }
        }
    }
}
