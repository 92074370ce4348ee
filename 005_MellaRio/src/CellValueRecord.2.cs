internal class CellValueRecord : BaseRecord {
    protected EvaluationContext2 formatter;

    internal CellValueRecord(EvaluationContext2 A_0) {
        this.Type = 45;
        this.formatter = A_0;
    }

    internal void WriteValue(CellData A_0) {
        this.buffer = new byte[68];
        System.Array.Copy(System.BitConverter.GetBytes(KindCodes.ToCode(ValueConverter2.ToCellKind(A_0.Value.Kind))), 0, this.buffer, 0, 4);
        if (ValueConverter2.ToCellKind(A_0.Value.Kind) != 0) {
            this.WriteString(this.buffer, 4, A_0.Value.Text, 64, this.formatter);
            if (ValueConverter2.ToCellKind(A_0.Value.Kind) != CellKind5.Text) {
                this.WriteString(this.buffer, 12, A_0.Value.Extra, 64, this.formatter);
            }
        }
    }
}
