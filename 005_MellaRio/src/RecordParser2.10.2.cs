internal partial class RecordParser2 {
    /// <summary>
    /// Sends the key to one handler chosen by the integer value of its kind; kinds matched by no
    /// case do nothing.
    /// </summary>
    private void ApplyCell(CellKey key) {
        Node node = key.ajqo();
        // If the key yields no node, it falls back to the node of the context's only cell, but
        // just when exactly one cell exists.
        if (node == null && this.context.Cells().Count == 1) {
            node = this.context.Cells().ajot(0).atbc();
        }
        if (node == null) {
            return;
        }
        RecordKind2 kind = key.ajqt();
        int kindValue = (int) kind;
        // Above 45, only 58 and 63 act; 63 also receives the node.
        if (kindValue > 45) {
            if (kindValue == 58) {
                this.ApplyCellProtection(key);
            } else if (kindValue == 63) {
                this.ApplyCellRecord(key, node);
            }
            return;
        }
        // Example: kind 14 goes to ApplyCellFormat, while 43 matches nothing and returns.
        switch (kindValue) {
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
                this.ApplyCellFormat(key);
                return;
            case 12:
                this.ApplyCellAlignment(key);
                return;
            case 35:
            case 44:
            case 45:
                this.ApplyCellFill(key);
                return;
            case 40:
            case 41:
            case 42:
                this.ApplyCellBorder(key);
                return;
        }
    }
}
