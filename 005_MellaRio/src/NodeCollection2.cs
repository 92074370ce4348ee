/*
 * Builds one workbook-wide list of CellStyle2 entries and replaces the styles attached to records
 * with indexes into that list. CloneTree walks every worksheet of the owning workbook and collects
 * styles from three places: the rule tables under lmn, the record tables from lrl(), and the
 * operands of the sheet's line layout. Each style goes to FindOrAddNode, and the index it returns
 * is written back. FindOrAddNode reuses a matching entry or appends a copy owned by this workbook.
 * AddNode appends without matching.
 */
using System;
using System.Collections;

internal class NodeCollection2 : System.Collections.CollectionBase
{
    /// <summary>
    /// The workbook supplies the sheets that CloneTree walks and owns every copy that FindOrAddNode
    /// creates.
    /// </summary>
    private Workbook2 workbook;

    internal NodeCollection2(Workbook2 workbook)
    {
        this.workbook = workbook;
    }

    internal void CloneTree()
    {
        Worksheet2 sheet;
        for(int i = 0; i < this.workbook.Count; i++)
        {
            sheet = this.workbook.tdj(i);
            if(sheet.lmn != null)
            {
                for(int j = 0; j < sheet.lmn.Count; j++)
                {
                    CellRecord14 cell = sheet.lmn.tlb(j);
                    RuleCollection3 rules = cell.Evaluator;
                    // Rule collections that are null or empty contribute nothing.
                    if(rules == null || rules.Count <= 0)
                        continue;
                    for(int k = 0; k < rules.Count; k++)
                    {
                        CellBlockRecord block = rules.GetEntry(k);
                        RecordTable table = block.adlu;
                        for(int n = 0; n < table.RecordCount(); n++)
                        {
                            CellRecord11 record = table.GetRecords(n);
                            CellStyle2 style = record.xug;
                            if(style != null)
                            {
                                // xuv is given the list index rather than the style object.
                                record.xuv(this.FindOrAddNode(style));
                            }
                        }
                    }
                }
            }
            if(sheet.lnu != null)
            {
                for(int s = 0; s < sheet.lrl().Count; s++)
                {
                    RecordTable table = sheet.lrl().aphq(s);
                    for(int w = 0; w < table.RecordCount(); w++)
                    {
                        CellRecord11 record = table.GetRecords(w);
                        CellStyle2 style = record.xug;
                        if(style != null)
                        {
                            record.xuv(this.FindOrAddNode(style));
                        }
                    }
                }
            }
            // This continue moves on to the next sheet, so it must stay after the two record
            // passes or those passes would be skipped for such sheets.
            if(sheet.lqa() <= 0)
                continue;
            LineLayout layout = sheet.lod().agsf;
            if(layout == null || layout.Items().Count <= 0)
                continue;
            foreach (ParsedOperand operand in layout.Items())
            {
                // Operands of any other kind are left unchanged. Both cases store the index
                // through Formula(int), but the Linked case reads its style from Formula2().
                switch(operand.Kind())
                {
                    case RunKind.Linked:
                        if(operand.Formula2() != null)
                        {
                            operand.Formula(this.FindOrAddNode(operand.Formula2()));
                        }
                        break;
                    case RunKind.Direct:
                        if(operand.Formula() != null)
                        {
                            operand.Formula(this.FindOrAddNode(operand.Formula()));
                        }
                        break;
                }
            }
        }
    }

    internal int FindOrAddNode(CellStyle2 style)
    {
        // A style owned by another workbook skips the search and always gets a fresh copy.
        if(style.apcm() == this.workbook)
        {
            for(int num = 0; num < this.InnerList.Count; num++)
            {
                CellStyle2 existing = (CellStyle2)this.InnerList[num];
                // If the same instance is already in the list, its position is returned.
                if(style == existing)
                    return num;
                // Entries whose apcr() differs are passed over without calling apcb.
                if(style.apcr() != existing.apcr())
                    continue;
                if(style.apcb(existing))
                    return num;
            }
        }
        // For example, with three entries and no match, the copy lands at index 3 and 3 is
        // returned.
        CellStyle2 copy = new CellStyle2(this.workbook);
        copy.apch(style);
        this.InnerList.Add((object) copy);
        return this.InnerList.Count - 1;
    }

    internal int AddNode(CellStyle2 style)
    {
        // The style is stored as given, with no copy and no duplicate check, so adding it twice
        // yields two indexes.
        this.InnerList.Add((object) style);
        return base.Count - 1;
    }

    public CellStyle2 this[int index]
    {
        get
        {
            // An index outside the list makes the inner ArrayList throw.
            return (CellStyle2) this.InnerList[index];
        }
    }
}
