/*
 * Shifts and removes ranges of entries in a BlockTable and passes each change on to dependent
 * structures. ReplaceRange and RemoveRange first change this table through ApplyChange or
 * RemoveEntries. When asked, they then walk every other sheet's rows and cells so those cells
 * follow the shift. RemoveEntriesInContext clamps the range and then notifies a fixed sequence of
 * listeners, observers and bucket-held collections. RemoveEntriesTracked runs a shorter sequence
 * in a different order. The private CollectEntries and MergeRanges copy values from the position
 * just before index into each of the count positions that start at index.
 */
using System.Collections;

internal partial class BlockTable
{
    public void ReplaceRange(int index, int count, bool updateReferences)
    {
        // Runs before ApplyChange, matching RemoveEntriesInContext; InvalidateFrom calls
        // ApplyChange without this step.
        Settings().stw().aepa();
        ApplyChange(index, count);

        if(!updateReferences) return;

        // Called once before the sheet loop, and only when references are updated.
        Settings().suf().lyi(Settings().suj(), bucket.liw());

        for(int sheetIndex=0;sheetIndex<Settings().Count;sheetIndex++)
        {
            // The sheet whose index equals bucket.liw() is skipped, so only other sheets' cells
            // receive tro here.
            if(sheetIndex==bucket.liw()) continue;

            SheetModel sheet;
            sheet = Settings().stx(sheetIndex);

            BlockTable table;
            table = sheet.lhr();

            Row2 row;

            for(int rowIndex=0;rowIndex<table.afqt().Count;rowIndex++)
            {
                row = table.afqt().vix(rowIndex);

                Cell2 cell;

                for(int cellIndex=0;cellIndex<row.ajbj();cellIndex++)
                {
                    cell = row.ajbq(cellIndex);
                    // Cells where tsb() is false are left alone; for the rest, tug() runs before
                    // tro when ttk() holds.
                    if(!cell.tsb()) continue;

                    if(cell.ttk())
                        cell.tug();

                    cell.tro(index,count,bucket,false);
                }
            }

            // lix() is touched only when it holds items.
            if(sheet.lix().Count>0)
                sheet.lix().allp(index,count,bucket,false);
        }
    }

    /// <summary>
    /// Single-entry form of ReplaceRange.
    /// </summary>
    public void Invalidate(int index, bool updateReferences) { ReplaceRange(index, 0x1, updateReferences); }

    public void InvalidateFrom(int index) { ApplyChange(index, 0x1); }

    public void RemoveRange(int index, int count, bool updateReferences)
    {
        RemoveEntries(index, count);

        if(!updateReferences) return;

        Settings().suf().lyi(Settings().suj(), bucket.liw());

        for(int sheetIndex=0;sheetIndex<Settings().Count;sheetIndex++)
        {
            if(sheetIndex==bucket.liw()) continue;

            SheetModel sheet;
            sheet = Settings().stx(sheetIndex);

            BlockTable table;
            table = sheet.lhr();

            Row2 row;

            for(int rowIndex=0;rowIndex<table.afqt().Count;rowIndex++)
            {
                row = table.afqt().vix(rowIndex);

                Cell2 cell;

                for(int cellIndex=0;cellIndex<row.ajbj();cellIndex++)
                {
                    cell = row.ajbq(cellIndex);
                    if(!cell.tsb()) continue;

                    if(cell.ttk())
                        cell.tug();

                    // Same walk as ReplaceRange, but cells get trl and lix() gets allq instead of
                    // tro and allp.
                    cell.trl(index,count,bucket,false);
                }
            }

            if(sheet.lix().Count!=0)
                sheet.lix().allq(index,count,bucket,false);
        }
    }

    public void RemoveEntries(int index, int count) { RemoveEntriesInContext(index, count, (RemovalContext)null); }

    internal void RemoveEntriesInContext(int index, int count, RemovalContext context)
    {
        // A null context is replaced, so nodes.viw always receives an instance.
        if(context==null)
            context = new RemovalContext();

        Settings().stw().aepa();
        RangeHelper.babn(index);

        // Clamps the range so it ends at 1048575; for example, index 1048570 with count 10 becomes
        // count 6, covering 1048570 through 1048575.
        if(index+count>1048575)
            count = 1048575-index+0x1;

        // Returns after the aepa and babn calls when nothing is left, so no listener hears of an
        // empty removal.
        if(count==0) return;

        nodes.viw(index, count, context);
        Settings().sth().qhr(bucket.liw(),index,count);

        if(bucket.lgo!=null)
            bucket.lgo.axii(index,count);

        if((bucket.ljx()!=null)&&(bucket.ljx().Count!=0))
            bucket.ljw().vew(index, count, bucket, true);

        // Notifications run in this fixed sequence, each with the same index and count; most
        // collection steps are skipped when the collection is empty.
        changeListener.asof(index, count);
        changeNotifier.lqi(index, count);

        foreach(Observer observer in observers)
            observer.lop(index, count);

        if(bucket.ljk()!=0)
            bucket.ljj().aftb(index, count);

        bucket.lkb().azvj(index, count);
        bucket.lkt().aodc(index, count);

        if(bucket.lig())
            bucket.lhm().lpu(index, count);

        bucket.lji().vmu(index, count);

        if(bucket.liz().Count!=0)
            bucket.liz().qhg(index, count);

        if(bucket.liq().Count!=0)
            bucket.liq().tct(index, count);

        if(bucket.lky().Count!=0)
            bucket.lky().swu(this, index, count, true);

        if((bucket.lfy!=null)&&(bucket.lfy.Count!=0))
            bucket.lfy.tbv(index, count);

        if((Settings().swk()!=null)&&(Settings().swk().Count!=0))
            Settings().swk().acmu(index, count, bucket);
    }

    internal void RemoveEntriesTracked(int index, int count, TrackedContext context)
    {
        Settings().stw().aepa();

        // No clamp is applied here, and context must be non-null because context.fle is read
        // below.
        if(count==0) return;

        nodes.viw(index, count, context);

        // context.fle decides whether the vew step runs.
        if(context.fle&&(bucket.ljx()!=null)&&(bucket.ljx().Count!=0))
            bucket.ljw().vew(index, count, bucket, true);

        changeListener.asof(index, count);
        changeNotifier.lqi(index, count);

        foreach(Observer observer in observers)
            observer.lop(index, count);

        bucket.lkb().azvj(index, count);

        // Here qhr follows the notifications rather than preceding them as in
        // RemoveEntriesInContext.
        Settings().sth().qhr(bucket.liw(),index,count);

        bucket.lkt().aodc(index, count);
    }

    public void RemoveAt(int index) { RemoveEntries(index, 0x1); }

    private void CollectEntries(int index, int count)
    {
        // Position 0 has no predecessor to copy from.
        if(index<=0x0) return;

        Hashtable entries;
        entries = new Hashtable();

        Cell2 cell;

        for(int i=0;i<afqt().Count;i++)
        {
            Row2 row;
            row = afqt().vix(i);

            cell = row.ajbw(index-0x1);
            if(cell!=null)
                entries.Add(cell.trx(), cell);
        }

        if(entries.Count==0) return;

        // Each collected tsz() value is written into every position from index through
        // index+count-1, in the row keyed by trx().
        for(int j=0;j<count;j++)
        {
            foreach(int key in entries.Keys)
            {
                cell = (Cell2)entries[key];
                afqo(key, index+j, false).tro(cell.tsz());
            }
        }
    }

    private void MergeRanges(int index, int count, int firstRow, int lastRow)
    {
        if(index<=0x0) return;

        Hashtable styles;
        styles = new Hashtable();

        int block;
        // A value of -1 means no block covers index-1, and style then stays -1.
        block = blocks.apyd(index-0x1);

        int style;
        style = -1;

        if(block!=-1)
        {
            Cursor cursor;
            cursor = blocks.apxy(block);
            if(cursor.xby())
                style = cursor.xbv();
        }

        for(int i=0;i<afqt().Count;i++)
        {
            Row2 row;
            row = afqt().vix(i);

            // The break assumes rows come in ascending ajbd order.
            if(row.ajbd<firstRow) continue;
            if(row.ajbd>lastRow) break;

            Cell2 cell;
            cell = row.ajbw(index-0x1);

            if(cell!=null)
                styles.Add(cell.trx(), cell.tsy());
        }

        // With a block style, rows in range that lack a value receive it; for firstRow 2 and
        // lastRow 4, a cell keyed 3 with tsy 7 and block style 5 give {3:7, 2:5, 4:5}.
        if(style!=-1)
        {
            for(int rowIndex=firstRow;rowIndex<=lastRow;rowIndex++)
            {
                if(styles[rowIndex]==null)
                    styles.Add(rowIndex, style);
            }
        }
        else
        {
            // Otherwise, each row in range that has no key yet, exists and is not ajci() gets the
            // fixed value 0x0f, provided some target position's block passes xby().
            for(int i=0;i<count;i++)
            {
                block = blocks.apyd(index+i);
                if(block==-1) continue;

                Cursor cursor;
                cursor = blocks.apxy(block);
                if(!cursor.xby()) continue;

                for(int rowIndex=firstRow;rowIndex<=lastRow;rowIndex++)
                {
                    if(styles[rowIndex]!=null) continue;

                    Row2 row;
                    row = afqt().viw(rowIndex,true,false);

                    if((row==null)||row.ajci()) continue;

                    styles.Add(rowIndex, 0x0f);
                }
            }
        }

        if(styles.Count==0) return;

        // Each collected value is written into all count positions starting at index.
        for(int i=0;i<count;i++)
        {
            foreach( int q in styles.Keys )
                afqo(q, index+i, false).tro((int)styles[q]);
        }
    }
}
