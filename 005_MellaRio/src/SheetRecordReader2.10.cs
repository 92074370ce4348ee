internal partial class SheetRecordReader2
{
    /// <summary>
    /// Sends one cell record to a single writer picked by its kind code; kinds not listed in the
    /// switch are ignored.
    /// </summary>
    private void RouteRequest(CellData data)
    {
        NodeState state = data.akus();
        // When the record carries no state, a sheet with exactly one entry supplies that entry's
        // state; with zero or several entries, the state stays null.
        if (state == null && this.activeSheet.rpz().Count == 1)
        {
            state = this.activeSheet.rpz().aksv(0).aujv();
        }
        // If no state is resolved, nothing is written, even for kinds whose writer never uses the
        // state.
        if (state == null)
        {
            return;
        }
        TokenKind5 kind = data.akux();
        switch ((int)kind)
        {
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            {
                this.WriteCellAttributes(data);
                return;
            }
            case 12:
            {
                this.WriteProtectionAttributes(data);
                return;
            }
            case 35:
            case 44:
            case 45:
            {
                this.WriteBorderAttributes(data);
                return;
            }
            case 40:
            case 41:
            case 42:
            {
                this.WriteFormatAttributes(data);
                return;
            }
            case 58:
            {
                this.WriteNumberFormat(data);
                return;
            }
            // Kind 63 is the only case that hands the resolved state to its writer.
            case 63:
            {
                this.WriteCellValue(data, state);
                return;
            }
        }
    }
}
