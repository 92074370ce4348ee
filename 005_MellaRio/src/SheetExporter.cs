internal partial class SheetExporter
{
    /// <summary>
    /// Options every flag in Walk is derived from; set once by a constructor before Walk runs.
    /// </summary>
    private FormatOptions workbook;
    private CellGrid cellGrid;
    private ElementGroup rowGroup;
    private ElementGroup columnGroup;
    internal System.Collections.ArrayList records;
    private int[][] indexTable;
    private bool[] flags;
    private LayoutMode mode;
    private int modeLevel;
    private bool needsLayout;
    private bool[] rowFlags;
    private bool[] columnFlags;
    private bool isDirty;
    private bool hasHeader;
    internal bool IsDirty;
    internal bool IsSimple;
    internal bool IsActive;
    private int entryIndex;
    private int keyIndex;
    internal static int ChunkSize;
    internal bool IsResolving;
    internal int CurrentIndex;
    private int BaseRow;
    private bool HasRows;
    private int columnCount;
    private int columnCount2;
    private System.Collections.Hashtable[,] CellFlagTables;
    private System.Collections.Hashtable[,] MergeFlagTables;
    private System.Collections.ArrayList entryList;
    private System.Collections.ArrayList pathList;
    private System.Collections.ArrayList sharedObjects;
    private System.Collections.ArrayList rowRecords;
    private System.Collections.ArrayList frontShared;
    private System.Collections.ArrayList backShared;
    private System.Collections.ArrayList reverseSegments;
    private int[][] columnIndexes;
    private int[][] offsets;

    /// <summary>
    /// Classifies the export from the header, footer and data record counts, setting IsSimple,
    /// IsDirty, IsActive, the layout mode, needsLayout and batchIndex that the rest of the exporter
    /// reads.
    /// </summary>
    private void Walk()
    {
        // With no headers, footers or data records, the export is marked simple and dirty and
        // returns early, so IsActive stays false, mode is untouched and batchIndex keeps its
        // initial 1.
        if (workbook.Headers().aqsv() == 0 && workbook.Footers().aqsv() == 0 && workbook.DataRecords().aqsv() == 0)
        {
            IsSimple = true;
            IsDirty = true;
            return;
        }
        IsActive = true;
        // Inactive when there are no data records and tracking is off, even if headers or footers
        // exist.
        if (workbook.DataRecords().aqsv() == 0 && workbook.GetTracked() == false)
        {
            IsActive = false;
        }
        if (workbook.gcr() == CellKind2.Compact)
        {
            IsDirty = true;
        }
        else if (workbook.Headers().aqsv() == 0)
        {
            IsDirty = true;
        }
        else if (workbook.Headers().aqsv() == 1 && workbook.DataRecords().aqsv() > 1
            && ReferenceEquals(workbook.CurrentCellAddress(), workbook.Headers().aqsu(0)))
        {
            // The only clean case: exactly one header, more than one data record, and the current
            // cell address is the very same object as that header, since ReferenceEquals does not
            // compare values.
            IsDirty = false;
        }
        else
        {
            IsDirty = true;
        }
        if (workbook.Anchor != null)
        {
            mode = workbook.Anchor.qmh;
            modeLevel = workbook.Anchor.qnm();
        }
        // The footer and header scans below only set the private isDirty and hasHeader fields,
        // which differ from the public IsDirty.
        if (workbook.Body != null && workbook.Body.amdw != null && workbook.Body.amdw.Count != 0)
        {
            int footerIndex;
            PivotField2 footer;
            int refIndex;
            CellRef footerRef;
            for (footerIndex = 0; footerIndex < workbook.Footers().aqsv(); footerIndex++)
            {
                footer = workbook.Footers().aqsu(footerIndex);
                for (refIndex = 0; refIndex < footer.qmr().qlt(); refIndex++)
                {
                    footerRef = footer.qmr().qlu(refIndex);
                    if (footerRef.ofj() == true)
                    {
                        needsLayout = true;
                        isDirty = true;
                        // This break leaves only the inner reference loop, so later footers are
                        // still scanned.
                        break;
                    }
                }
            }
            int headerIndex;
            int headerRefIndex;
            PivotField2 header;
            for (headerIndex = 0; headerIndex < workbook.Headers().aqsv(); headerIndex++)
            {
                header = workbook.Headers().aqsu(headerIndex);
                for (headerRefIndex = 0; headerRefIndex < header.qmr().qlt(); headerRefIndex++)
                {
                    CellRef headerRef;
                    headerRef = header.qmr().qlu(headerRefIndex);
                    if (headerRef.ofj() == true)
                    {
                        needsLayout = true;
                        hasHeader = true;
                        break;
                    }
                }
            }
            // needsLayout ends up true whenever this block runs, whether or not any reference was
            // flagged.
            needsLayout = true;
        }
        int index;
        PivotField2 item;
        // Adds one to batchIndex for each footer except the last, skipping footers where both qnk
        // and qov are true; with three unskipped footers, indexes 0 and 1 add one each, giving 3.
        for (index = 0; index < workbook.Footers().aqsv(); index++)
        {
            item = workbook.Footers().aqsu(index);
            if (item.qnk() == true && item.qov() == true)
            {
                continue;
            }
            if (index != workbook.Footers().aqsv() - 1)
            {
                batchIndex++;
            }
        }
        // A batchIndex still at 1 drops to 0 when gci is false, the connection is not External and
        // there are no data records.
        if (workbook.gci() == false
            && workbook.Context.tke.lnk().afot() != Connection.External
            && batchIndex == 1
            && workbook.DataRecords().aqsv() == 0)
        {
            batchIndex = 0;
        }
    }

    /// <summary>
    /// Field initializers run before any constructor body, so Walk always starts counting from 1.
    /// </summary>
    private int batchIndex = 1;
    private System.Collections.Hashtable rowKeys = new System.Collections.Hashtable();
    private System.Collections.ArrayList pendingItems = new System.Collections.ArrayList();
    private System.Collections.Hashtable columnLabels = new System.Collections.Hashtable();
    private System.Collections.Hashtable KeyIndex = new System.Collections.Hashtable();

    /// <summary>
    /// Binds to the given options but takes the cell grid from the separate context argument; Walk
    /// runs last because it reads workbook.
    /// </summary>
    internal SheetExporter(FormatOptions options, WorkbookContext context)
    {
        workbook = options;
        cellGrid = context.lnm();
        Walk();
    }

    /// <summary>
    /// Takes the cell grid from the options' own context rather than from a separate argument.
    /// </summary>
    internal SheetExporter(FormatOptions options)
    {
        workbook = options;
        cellGrid = options.Context.tke.lnm();
        Walk();
    }

    /// <summary>
    /// Adds a new annotation to the field list, sets its style reference from the style argument
    /// and gives it a fresh format with two flags cleared and a byte value of 3, then writes it out
    /// as a row.
    /// </summary>
    internal void AppendAnnotation(CellStyle5 style)
    {
        Annotation annotation = new Annotation(workbook.FieldList);
        workbook.FieldList.afqd(annotation);
        annotation.afpz = workbook.Context.tke.lnj().tdz().ager(style);
        CellFormat2 format = new CellFormat2();
        annotation.afqa = format;
        format.aood(false);
        format.aoof(false);
        format.aoog((byte)3);
        WriteRow(annotation);
    }
}
