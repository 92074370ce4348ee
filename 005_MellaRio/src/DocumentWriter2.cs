/*
 * Serializes a workbook into one package entry by building the whole document in an in-memory
 * buffer and then handing it to PackageWriter under the given name. WriteDocument fixes the
 * section order: opening record, file header, project info, optional sheet settings, parameters,
 * components, cells, wires and closing record. Most sections are framed by a pair of header and
 * footer records. Each section creates its own writer, loads it from the workbook or from the
 * context's names and cell-text table, and appends to the shared buffer.
 */
using System;
using System.Collections;
using System.IO;

internal partial class DocumentWriter2
{
    /// <summary>
    /// The shared context supplies the name links and the per-cell text table, which the workbook
    /// itself does not provide.
    /// </summary>
    private WorkbookContext context;
    private Workbook2 workbook;
    private Workbook3 sheets;
    /// <summary>
    /// Holds the serialized document until Write copies it out, and is set to null afterwards.
    /// </summary>
    private MemoryStream buffer;
    private PackageWriter packageWriter;

    internal DocumentWriter2(PackageWriter writer, WorkbookContext workbookContext)
    {
        this.packageWriter = writer;
        this.context = workbookContext;
        this.workbook = workbookContext.workbook;
        this.sheets = this.workbook.Sheets();
        this.buffer = new MemoryStream();
    }

    /// <summary>
    /// Usable only once: the buffer is closed and cleared after the entry is written, so a second
    /// call would have no buffer to write into.
    /// </summary>
    internal void Write(string name, OutputStream output)
    {
        // The full document must exist in the buffer before the entry is created from it.
        this.WriteDocument();
        PackageWriter.WriteEntry(name, this.buffer, output);
        this.buffer.Close();
        this.buffer = (MemoryStream)null;
    }

    private void WriteDocument()
    {
        RecordHeader header = new RecordHeader(131);
        header.Write(this.buffer);
        FileHeaderWriter fileHeaderWriter = new FileHeaderWriter();
        fileHeaderWriter.Write(this.buffer);
        ProjectInfoWriter projectInfoWriter = new ProjectInfoWriter();
        projectInfoWriter.Load(this.workbook);
        projectInfoWriter.Write(this.buffer);
        // Sheet settings get no framing record here and may be left out entirely.
        this.WriteSheetSettings();
        this.WriteParameters();
        this.WriteComponents();
        this.WriteCells();
        this.WriteWires();
        RecordHeader footer = new RecordHeader(132);
        footer.Write(this.buffer);
    }

    private void WriteParameters()
    {
        RecordHeader header = new RecordHeader(135);
        header.Write(this.buffer);
        ParameterWriter parameterWriter = new ParameterWriter();
        parameterWriter.Load(this.workbook);
        parameterWriter.Write(this.buffer);
        RecordHeader footer = new RecordHeader(136);
        footer.Write(this.buffer);
    }

    private void WriteComponents()
    {
        RecordHeader header = new RecordHeader(143);
        header.Write(this.buffer);
        // Writes one component record per name link, in the order of the context's list; an empty
        // list yields only the header and footer pair.
        for (int index = 0; index < this.context.names.Count; ++index)
        {
            NameLink nameLink = (NameLink)this.context.names[index];
            ComponentWriter componentWriter = new ComponentWriter();
            componentWriter.Load(nameLink);
            componentWriter.Write(this.buffer);
        }
        RecordHeader footer = new RecordHeader(144);
        footer.Write(this.buffer);
    }

    private void WriteSheetSettings()
    {
        // Skipped only when the sheets have neither page nor view settings; either one alone is
        // enough to write the block.
        if (!this.workbook.Sheets().HasPageSettings() && !this.workbook.Sheets().HasViewSettings())
            return;
        SheetSettingsWriter sheetSettingsWriter = new SheetSettingsWriter(this.workbook.Sheets());
        sheetSettingsWriter.Write(this.buffer);
    }

    private void WriteCells()
    {
        RecordHeader header = new RecordHeader(353);
        header.Write(this.buffer);
        CellCollection cells = this.sheets.Cells();
        // Cells are emitted in collection index order, and kinds not matched below, such as Label,
        // add no record in this loop.
        for (int index = 0; index < cells.Count; ++index)
        {
            Cell3 cell = cells.GetCell(index);
            switch (cell.Kind())
            {
                case CellKind2.Text:
                    this.WriteTextObject(cell);
                    break;
                case CellKind2.Empty:
                    RecordHeader emptyHeader = new RecordHeader(357);
                    emptyHeader.Write(this.buffer);
                    break;
                case CellKind2.Formula:
                    RecordHeader formulaHeader = new RecordHeader(667);
                    formulaHeader.Write(this.buffer);
                    ArrayList arrayList1 = cell.Parameters();
                    // A formula without parameter sets writes only its header record.
                    if (arrayList1.Count == 0)
                        break;
                    this.WriteParameterSets(arrayList1);
                    break;
                case CellKind2.Comment:
                    this.WriteTextObject(cell);
                    break;
                case CellKind2.ArrayFormula:
                    RecordHeader arrayHeader = new RecordHeader(358);
                    arrayHeader.Write(this.buffer);
                    ArrayList arrayList2 = cell.Parameters();
                    if (arrayList2.Count == 0)
                        break;
                    this.WriteParameterSets(arrayList2);
                    break;
            }
        }
        // The sheet list follows all cell records and stays inside the cells section, before its
        // footer.
        SheetListWriter sheetListWriter = new SheetListWriter(this.sheets);
        sheetListWriter.Write(this.buffer);
        RecordHeader footer = new RecordHeader(354);
        footer.Write(this.buffer);
    }

    private void WriteParameterSets(ArrayList parameters)
    {
        for (int index = 0; index < parameters.Count; ++index)
        {
            // Each entry is cast to CellFormula3, so the list must hold only that type.
            ParameterSetWriter parameterSetWriter = new ParameterSetWriter((CellFormula3)parameters[index]);
            parameterSetWriter.Write(this.buffer);
        }
    }

    private void WriteTextObject(Cell3 cell)
    {
        this.workbook.Sheets().Cells();
        string str = cell.Text();
        // Blank or whitespace-only text writes nothing, and so does any kind other than Label,
        // Text or Comment.
        if (str == null || str.Trim().Length == 0 || cell.Kind() != CellKind2.Label && cell.Kind() != CellKind2.Text && cell.Kind() != CellKind2.Comment)
            return;
        // The written text comes from the context's cell-text table, keyed by the cell object, not
        // from cell.Text(), which only decides whether to write.
        TextObjectWriter textObjectWriter = new TextObjectWriter((string)this.context.cellTexts[(object)cell]);
        textObjectWriter.Write(this.buffer);
    }

    private void WriteWires()
    {
        // Wires have no framing records: one record is appended per formula from the sheets'
        // formula list, after the cells section closes.
        foreach (CellFormula2 formula in this.workbook.Sheets().Formulas())
        {
            WireWriter wireWriter = new WireWriter();
            wireWriter.Load(formula);
            wireWriter.Write(this.buffer);
        }
    }
}
