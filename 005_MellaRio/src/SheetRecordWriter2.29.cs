/*
 * Sets up a sheet record writer from a WorkbookContext and derives its flags once, at
 * construction. Both constructors start activeLevel at 1, create empty lookup tables, pick a
 * worksheet and then call RunStateMachine. That method reads the counts of the context's gbd(),
 * gbe() and gbg() collections to set isEmpty, hasContent, needsRefresh, the formula flags and
 * activeLevel. EmitBlock builds a drawing record with an extended format and hands it to WriteRow.
 */
using System.Collections;

internal partial class SheetRecordWriter2
{
    private WorkbookContext context;
    private Worksheet2 worksheet;
    private FormulaNode firstNode;
    private FormulaNode secondNode;
    internal ArrayList records;
    private int[][] rangeTable;
    private bool[] flags;
    private LayoutMode layout;
    private int layoutIndex;
    private bool hasFormulas;
    private bool[] rowFlags;
    private bool[] columnFlags;
    private bool hasLinkedFormulas;
    private bool hasHyperlinks;
    internal bool needsRefresh;
    internal bool isEmpty;
    internal bool hasContent;
    private int outerIndex;
    private int innerIndex;
    internal static int sharedLevel;
    internal bool isPending;
    internal int state;
    private int position;
    private bool isFinished;
    private int rowCount;
    private int columnCount;
    private Hashtable[,] cellTables;
    private Hashtable[,] columnTables;
    private ArrayList labelList;
    private ArrayList exitList;
    private ArrayList entryList;
    private ArrayList columnRecords;
    private ArrayList colSpans;
    private ArrayList cellRecords;
    private ArrayList hiddenRecords;
    private int[][] loopRanges;
    private int[][] columnIndexes;

    private void RunStateMachine()
    {
        // When all three collections are empty, only isEmpty and needsRefresh are set; hasContent,
        // layout and activeLevel keep the values they had before the call.
        if (this.context.gbd().aqsf() == 0 && this.context.gbe().aqsf() == 0 && this.context.gbg().aqsf() == 0)
        {
            this.isEmpty = true;
            this.needsRefresh = true;
            return;
        }

        // hasContent ends false only when gbg() is empty and gdq() returns false.
        this.hasContent = true;
        if (this.context.gbg().aqsf() == 0 && !this.context.gdq())
        {
            this.hasContent = false;
        }

        // needsRefresh ends false only when gcc() is not Mixed, gbd() holds exactly one block,
        // gbg() holds two or more, and gbh() is the same object as gbd()'s first block. Any other
        // case sets it true.
        if (this.context.gcc() == ColumnKind.Mixed)
        {
            this.needsRefresh = true;
        }
        else if (this.context.gbd().aqsf() != 1)
        {
            this.needsRefresh = true;
        }
        else if (this.context.gbg().aqsf() <= 1)
        {
            this.needsRefresh = true;
        }
        else if (!object.ReferenceEquals(this.context.gbh(), this.context.gbd().aqse(0)))
        {
            this.needsRefresh = true;
        }
        else
        {
            this.needsRefresh = false;
        }

        if (this.context.fyi != null)
        {
            this.layout = this.context.fyi.qls;
            this.layoutIndex = this.context.fyi.qmx();
        }

        // The scans below run only when fyf.amdg has entries. In each scan, break leaves only the
        // key loop of the current block, so the next block is still scanned. hasFormulas ends true
        // even when no key matches.
        if (this.context.fyf != null && this.context.fyf.amdg != null && this.context.fyf.amdg.Count != 0)
        {
            for (int sheetIndex = 0; sheetIndex < this.context.gbe().aqsf(); sheetIndex++)
            {
                BlockNode block = this.context.gbe().aqse(sheetIndex);
                for (int keyIndex = 0; keyIndex < block.qmc().qle(); keyIndex++)
                {
                    CellKey2 key = block.qmc().qlf(keyIndex);
                    if (key.oeu())
                    {
                        this.hasFormulas = true;
                        this.hasLinkedFormulas = true;
                        break;
                    }
                }
            }

            for (int sheetIndex = 0; sheetIndex < this.context.gbd().aqsf(); sheetIndex++)
            {
                BlockNode block = this.context.gbd().aqse(sheetIndex);
                for (int keyIndex = 0; keyIndex < block.qmc().qle(); keyIndex++)
                {
                    CellKey2 key = block.qmc().qlf(keyIndex);
                    if (key.oeu())
                    {
                        this.hasFormulas = true;
                        this.hasHyperlinks = true;
                        break;
                    }
                }
            }

            this.hasFormulas = true;
        }

        // activeLevel counts up from 1, adding one for each gbe() block except the last, while
        // skipping blocks where both qmv() and qog() are true. For example, three blocks with none
        // skipped give 1 + 2 = 3.
        for (int blockIndex = 0; blockIndex < this.context.gbe().aqsf(); blockIndex++)
        {
            BlockNode block = this.context.gbe().aqse(blockIndex);
            if (block.qmv() && block.qog())
            {
                continue;
            }
            if (blockIndex != this.context.gbe().aqsf() - 1)
            {
                this.activeLevel++;
            }
        }

        // This resets a single level to 0 when gbt() is false, the position is not Detached and
        // gbg() is empty.
        if (!this.context.gbt()
            && this.context.fyc.tjp.lmv().afod() != CellPosition.Detached
            && this.activeLevel == 1
            && this.context.gbg().aqsf() == 0)
        {
            this.activeLevel = 0;
        }
    }

    private int activeLevel;
    private Hashtable styleMap;
    private ArrayList keyList;
    private Hashtable valueMap;
    private Hashtable cellIndex;

    internal SheetRecordWriter2(WorkbookContext context, Workbook2 workbook)
    {
        // The fields must be set before RunStateMachine runs, because it increments activeLevel
        // from this starting value.
        this.activeLevel = 1;
        this.styleMap = new Hashtable();
        this.keyList = new ArrayList();
        this.valueMap = new Hashtable();
        this.cellIndex = new Hashtable();
        this.context = context;
        this.worksheet = workbook.lmx();
        this.RunStateMachine();
    }

    internal SheetRecordWriter2(WorkbookContext context)
    {
        this.activeLevel = 1;
        this.styleMap = new Hashtable();
        this.keyList = new ArrayList();
        this.valueMap = new Hashtable();
        this.cellIndex = new Hashtable();
        this.context = context;
        // Unlike the other constructor, this one takes the worksheet from the context's fyc.tjp
        // rather than from a separate workbook.
        this.worksheet = context.fyc.tjp.lmx();
        this.RunStateMachine();
    }

    internal void EmitBlock(CellStyle4 style)
    {
        // The record is registered through afpn as soon as it is created, before its fields are
        // filled in.
        DrawingRecord record = new DrawingRecord(this.context.gab);
        this.context.gab.afpn(record);
        record.afpj = this.context.fyc.tjp.lmu().tdk().ageb(style);
        // The new format is stored on the record and then configured as unhidden and unlocked,
        // with category 3, before the record is passed to WriteRow.
        ExtendedFormat format = record.afpk = new ExtendedFormat();
        format.SetHidden(false);
        format.SetLocked(false);
        format.SetCategory(3);
        this.WriteRow(record);
    }
}
