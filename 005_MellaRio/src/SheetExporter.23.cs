using MellaRio;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class SheetExporter
{
    private void WriteCellFlags(int[] record, int column, ArrayPartList parts, PivotField2 cell)
    {
        if (cell.qmt(CellFlags3.None))
        {
            return;
        }
        if (atps || cell.qmx())
        {
            record[1] = 1;
            SetColumnFlags(record, column);
        }
        else
        {
            if (cell.qmt(CellFlags3.Flag2))
            {
                record[1] = 2;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag128))
            {
                record[1] = 3;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag4))
            {
                record[1] = 4;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag8))
            {
                record[1] = 5;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag16))
            {
                record[1] = 6;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag32))
            {
                record[1] = 7;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag64))
            {
                record[1] = 8;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag256))
            {
                record[1] = 9;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag512))
            {
                record[1] = 10;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag1024))
            {
                record[1] = 11;
                SetColumnFlags(record, column);
            }
            if (cell.qmt(CellFlags3.Flag2048))
            {
                record[1] = 12;
                SetColumnFlags(record, column);
            }
        }
        record[1] = 0;
    }

    private void WriteCellFlagsWithList(int[] record, int column, ArrayPartList parts, PivotField2 cell, System.Collections.ArrayList cells)
    {
        record[2] = column + 1;
        record[3] |= 512;
        if (parts.aqsu() == mode && column < atpr)
        {
            WriteCellFlags(record, column, parts, cell);
        }
        else if (!cell.qmt(CellFlags3.None))
        {
            if (atps || cell.qmx())
            {
                record[1] = 1;
                AddRowWithCells(record, cells);
            }
            else
            {
                if (cell.qmt(CellFlags3.Flag2))
                {
                    record[1] = 2;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag128))
                {
                    record[1] = 3;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag4))
                {
                    record[1] = 4;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag8))
                {
                    record[1] = 5;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag16))
                {
                    record[1] = 6;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag32))
                {
                    record[1] = 7;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag64))
                {
                    record[1] = 8;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag256))
                {
                    record[1] = 9;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag512))
                {
                    record[1] = 10;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag1024))
                {
                    record[1] = 11;
                    AddRowWithCells(record, cells);
                }
                if (cell.qmt(CellFlags3.Flag2048))
                {
                    record[1] = 12;
                    AddRowWithCells(record, cells);
                }
            }
        }
        record[3] &= 65023;
        record[1] = 0;
    }

    private int[][] BuildRecordTable()
    {
        int column = workbook.EndRow;
        CellGrid grid = workbook.Context.tke.lnm();
        CellValue8 target = null;
        CellStyle5 style = null;
        int firstRow = workbook.StartRow - workbook.Margins().aqsv();
        int count = 0;
        int labelStatus = -1;
        int valueStatus = -1;
        for (int index = 0; index < workbook.Margins().aqsv(); index++)
        {
            PivotField2 entry = workbook.Margins().aqsu(index);
            target = grid.agqe(firstRow + index, column, false);
            target.uab(entry.qnp());
            if (labelStatus == -1)
            {
                style = target.__nc75cb66ae28d8ebc6eded002();
                style.apbm(true);
                style.apbq().aazn(BorderSide2.Left).bbbk(ArrowType.Thin);
                style.apbq().aazn(BorderSide2.Top).bbbk(ArrowType.Thin);
                style.apbq().aazn(BorderSide2.Right).bbbk(ArrowType.Thin);
                style.apbq().aazn(BorderSide2.Top).bbbk(ArrowType.Thin);
                target.Locate(style);
                valueStatus = target.GetStatus();
                style.apbm(true);
                target.Locate(style);
                labelStatus = target.GetStatus();
            }
            target.SetStatus(labelStatus);
            target = grid.agqe(firstRow + index, column + 1, false);
            target.SetStatus(valueStatus);
            if (entry.qoo() < 0 || entry.qoo() > entry.qmr().qlt())
            {
                target.uab(RecordTableEnumerator.b("", 15));
            }
            else
            {
                object value = entry.qmr().qlu((int)entry.qoo()).ofm();
                if (value == null)
                {
                    value = RecordTableEnumerator.b("", 15);
                }
                target.uaf(value);
                count++;
            }
        }
        if (count != 0)
        {
            return BuildIndexMap(count);
        }
        return null;
    }

    private int[][] CollectRowRanges()
    {
        int count = 0;
        for (int index = 0; index < workbook.Margins().aqsv(); index++)
        {
            PivotField2 entry = workbook.Margins().aqsu(index);
            if (entry.qoo() >= 0 && entry.qoo() <= entry.qmr().qlt())
            {
                count++;
            }
        }
        if (count != 0)
        {
            return BuildIndexMap(count);
        }
        return null;
    }

    private void ApplyCellFormat(CellStyle5 style, BorderSide border, int value)
    {
        style.apbz(true);
        border.bbbf.gzm(AttributeId.Color, value);
        switch (border.bbbk())
        {
            case BorderSide2.Left:
                style.apbj(RecordFlag.Left);
                break;
            case BorderSide2.Right:
                style.apbj(RecordFlag.Right);
                break;
            case BorderSide2.Top:
                style.apbj(RecordFlag.Top);
                break;
            case BorderSide2.Bottom:
                style.apbj(RecordFlag.Bottom);
                break;
        }
    }

    internal void BuildLookupTables()
    {
        atpp = workbook.Body.amdo.qoy;
        atpn = new System.Collections.ArrayList();
        System.Collections.ArrayList rows = workbook.Body.amdo.qox;
        int tableCount = 0;
        System.Collections.Hashtable[] tables = new System.Collections.Hashtable[atpp.Length];

        for (int footerIndex = 0; footerIndex < workbook.Footers().aqsv(); footerIndex++)
        {
            PivotField2 footer = workbook.Footers().aqsu(footerIndex);
            if (footer.qni())
            {
                continue;
            }
            for (int itemIndex = 0; itemIndex < footer.qmr().qlt(); itemIndex++)
            {
                CellRef item = footer.qmr().qlu(itemIndex);
                if (!footer.qmr().qlu(itemIndex).ofg())
                {
                    continue;
                }
                System.Collections.Hashtable table = tables[footer.qmf.qmy()];
                if (table == null)
                {
                    table = new System.Collections.Hashtable();
                    tables[footer.qmf.qmy()] = table;
                    tableCount++;
                }
                table.Add(item.off(), true);
            }
        }

        for (int headerIndex = 0; headerIndex < workbook.Headers().aqsv(); headerIndex++)
        {
            PivotField2 header = workbook.Headers().aqsu(headerIndex);
            if (header.qni())
            {
                continue;
            }
            for (int itemIndex = 0; itemIndex < header.qmr().qlt(); itemIndex++)
            {
                CellRef item = header.qmr().qlu(itemIndex);
                if (!header.qmr().qlu(itemIndex).ofg())
                {
                    continue;
                }
                System.Collections.Hashtable table = tables[header.qmf.qmy()];
                if (table == null)
                {
                    table = new System.Collections.Hashtable();
                    tables[header.qmf.qmy()] = table;
                    tableCount++;
                }
                table.Add(item.off(), true);
            }
        }

        for (int marginIndex = 0; marginIndex < workbook.Margins().aqsv(); marginIndex++)
        {
            PivotField2 margin = workbook.Margins().aqsu(marginIndex);
            for (int itemIndex = 0; itemIndex < margin.qmr().qlt(); itemIndex++)
            {
                CellRef item = margin.qmr().qlu(itemIndex);
                if (!margin.qmr().qlu(itemIndex).ofg())
                {
                    continue;
                }
                System.Collections.Hashtable table = tables[margin.qmf.qmy()];
                if (table == null)
                {
                    table = new System.Collections.Hashtable();
                    tables[margin.qmf.qmy()] = table;
                    tableCount++;
                }
                table.Add(item.off(), true);
            }
        }

        if (workbook.GetExtensions() != null && workbook.GetExtensions().Count > 0)
        {
            for (int extensionIndex = 0; extensionIndex < workbook.GetExtensions().Count; extensionIndex++)
            {
                CellValueReader reader = workbook.GetExtensions().adld(extensionIndex);
                if (ValueCodec.fyo(reader.CurrentRecord))
                {
                    continue;
                }
                int rowNumber = reader.RowNumber;
                RangeEditor editor = reader.GetReader();
                PivotField2 primary = workbook.PrimaryRecords().aqsu(rowNumber);
                if (primary.qni())
                {
                    continue;
                }
                for (int itemIndex = 0; itemIndex < primary.qmr().qlt(); itemIndex++)
                {
                    CellRef item = primary.qmr().qlu(itemIndex);
                    if (!editor.ContainsValue(item.ofm()))
                    {
                        continue;
                    }
                    System.Collections.Hashtable table = tables[primary.qmf.qmy()];
                    if (table == null)
                    {
                        table = new System.Collections.Hashtable();
                        tables[primary.qmf.qmy()] = table;
                        tableCount++;
                    }
                    table.Add(item.off(), true);
                }
            }
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            object[] row = (object[])rows[rowIndex];
            bool include = true;
            if (atpo != null)
            {
                for (int filterIndex = 0; filterIndex < atpo.Length; filterIndex++)
                {
                    int column = atpo[filterIndex][0];
                    int expected = atpo[filterIndex][1];
                    if (row[column] != null && (int)row[column] != expected)
                    {
                        include = false;
                        break;
                    }
                }
                if (!include)
                {
                    continue;
                }
            }
            if (tableCount != 0)
            {
                for (int column = 0; column < tables.Length; column++)
                {
                    System.Collections.Hashtable table = tables[column];
                    if (table != null && row[column] != null && row[column] is int && table[row[column]] != null)
                    {
                        include = false;
                        break;
                    }
                }
                if (!include)
                {
                    continue;
                }
            }
            atpn.Add(new GroupItem(row));
        }
    }

    internal System.Collections.ArrayList SelectRecords(System.Collections.ArrayList records, Record2 record, bool flag, ArrayPartList parts)
    {
        return null;
    }
}
