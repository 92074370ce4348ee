/// <summary>
/// Sends cell writing, range setup, reference parsing and completion to one of two writers. The
/// formula builder is used when the style sheet's aeag() check is true, and the legacy writer
/// otherwise. The check runs on every call, so each operation follows the current state. Writing
/// keeps a fixed order: first the cell, then its row, column and count, and only then are the bytes
/// produced.
/// </summary>
internal class ProtocolRouter
{
    private StyleSheet styleSheet;

    private LegacyWriter legacyWriter;

    private FormulaBuilder formulaBuilder;

    internal ProtocolRouter(WorkbookContext context)
    {
        // Both writers are built once from the same context and kept for the router's lifetime.
        this.styleSheet = context.sfj();
        this.legacyWriter = new LegacyWriter(context);
        this.formulaBuilder = new FormulaBuilder(context);
    }

    internal bool Complete()
    {
        if (this.styleSheet.aeag())
        {
            return this.formulaBuilder.lht();
        }
        return this.legacyWriter.liq();
    }

    /// <summary>
    /// Uses the legacy writer whatever aeag() returns.
    /// </summary>
    internal byte[] WriteLegacy(BiffRecord2 record, WorkbookContext context, Cell2 cell, int row, int column, int count, BorderStyle border, CellBorderMode mode, bool flag)
    {
        LegacyWriter writer = this.legacyWriter;
        writer.lin(cell);
        writer.lin(cell, row, column, count);
        return writer.lip(record, border, mode, flag);
    }

    internal byte[] Write(BiffRecord2 record, WorkbookContext context, Cell2 cell, int row, int column, int count, BorderStyle border, CellBorderMode mode, bool flag)
    {
        if (this.styleSheet.aeag())
        {
            FormulaBuilder builder = this.formulaBuilder;
            builder.lhq(cell);
            builder.lhq(cell, row, column, count);
            return builder.lhs(record, border, mode, flag);
        }
        LegacyWriter writer = this.legacyWriter;
        writer.lin(cell);
        writer.lin(cell, row, column, count);
        return writer.lip(record, border, mode, flag);
    }

    internal byte[] BuildHeader(byte kind, int row, int column)
    {
        if (this.styleSheet.aeag())
        {
            // Wide form, 15 bytes long. Kind sits at offset 4, the row is four little-endian
            // bytes, the column is two, and four zero bytes follow; row 258 gives 2, 1, 0, 0.
            return new byte[]
            {
                (byte)(7),
                (byte)(0),
                (byte)(0),
                (byte)(0),
                (byte)(kind),
                (byte)(row),
                (byte)((row >> 8)),
                (byte)((row >> 16)),
                (byte)((row >> 24)),
                (byte)(column),
                (byte)((column >> 8)),
                (byte)(0),
                (byte)(0),
                (byte)(0),
                (byte)(0)
            };
        }
        // Narrow form, 7 bytes long. The row keeps only its low 16 bits and the column only its
        // low 8, so column 300 is written as 44.
        return new byte[]
        {
            (byte)(5),
            (byte)(0),
            (byte)(kind),
            (byte)(row),
            (byte)((row >> 8)),
            (byte)(column),
            (byte)(0)
        };
    }

    internal void SetRange(Cell2 cell, int row, int column, int count)
    {
        if (this.styleSheet.aeag())
        {
            this.formulaBuilder.lhq(cell, row, column, count);
            return;
        }
        this.legacyWriter.lin(cell, row, column, count);
    }

    internal bool TryParseReference(string text, out int row, out int column, bool flag, ref bool rowAbsolute, ref bool columnAbsolute, ref bool rowRelative, ref bool columnRelative)
    {
        if (this.styleSheet.aeag())
        {
            // Both parsers are static, so parsing uses no writer state; only the choice between
            // them depends on aeag().
            return FormulaBuilder.lhq(text, out row, out column, flag, ref rowAbsolute, ref columnAbsolute, ref rowRelative, ref columnRelative);
        }
        return LegacyWriter.lin(text, out row, out column, flag, ref rowAbsolute, ref columnAbsolute, ref rowRelative, ref columnRelative);
    }
}
