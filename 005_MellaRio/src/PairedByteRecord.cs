/// <summary>
/// Holds a formula value, optionally with first and second operands given either singly or as
/// arrays, which are passed to the base record. It also carries two bytes that PrimaryByte and
/// SecondaryByte return as ints from 0 to 255, and it always reports that it has no trailer.
/// </summary>
internal class PairedByteRecord : RecordBase {
    private byte primaryByte;
    private byte secondaryByte;

    public PairedByteRecord(FormulaValue value, byte primary, byte secondary)
        : base(value) {
        this.primaryByte = primary;
        this.secondaryByte = secondary;
    }
    public PairedByteRecord(FormulaValue value, FormulaValue first, FormulaValue second, byte primary, byte secondary)
        : base(value, first, second) {
        this.primaryByte = primary;
        this.secondaryByte = secondary;
    }
    public PairedByteRecord(FormulaValue value, FormulaValue[] first, FormulaValue[] second, byte primary, byte secondary)
        : base(value, first, second) {
        this.primaryByte = primary;
        this.secondaryByte = secondary;
    }
    public override int SecondaryByte() {
        return this.secondaryByte & 255;
    }
    public override int PrimaryByte() {
        return this.primaryByte & 255;
    }
    public override bool HasTrailer() {
        return false;
    }
}
