/// <summary>
/// Formats a cell or a byte range as text, choosing on each call between two formatters built over
/// the same rows, depending on a flag read from the rows.
/// </summary>
internal class MessageFormatter
{
    private RowCollection rows;
    private PlainFormatter plainFormatter;
    private FormulaDecoder formulaDecoder;

    internal MessageFormatter(RowCollection rows)
    {
      this.rows = rows;
      this.plainFormatter = new PlainFormatter(rows);
      this.formulaDecoder = new FormulaDecoder(rows);
    }

    internal string Format(Cell3 cell)
    {
      if (this.rows.srt().aenx())
        return this.formulaDecoder.aleu(cell);
      return this.plainFormatter.azpc(cell);
    }

    internal string Format(int first, byte[] data, int offset, int length, bool flag)
    {
      // When the caller supplies only one index, the second is passed as -1.
      string result = this.Format(first, -1, data, offset, length, flag);
      return result;
    }

    internal string Format(int first, int second, byte[] data, int offset, int length, bool flag)
    {
      if (this.rows.srt().aenx())
        return this.formulaDecoder.aleu(first, second, data, offset, length, flag);
      return this.plainFormatter.azpc(first, second, data, offset, length, flag);
    }
}
