internal partial class CellArea : CellAreaBase {
    /// <summary>
    /// The accessors mask both stored column bytes with 255, so they read back as unsigned values
    /// from 0 to 255.
    /// </summary>
    public CellArea(EvalFlags flags, byte firstColumn, byte lastColumn) : base(flags) {
        aldp = firstColumn;
        aldq = lastColumn;
    }
    public CellArea(EvalFlags flags, EvalFlags startFlags, EvalFlags endFlags, byte firstColumn, byte lastColumn) : base(flags, startFlags, endFlags) {
        aldp = firstColumn;
        aldq = lastColumn;
    }
    public CellArea(EvalFlags flags, EvalFlags[] startFlags, EvalFlags[] endFlags, byte firstColumn, byte lastColumn) : base(flags, startFlags, endFlags) {
        aldp = firstColumn;
        aldq = lastColumn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int __n5feceb66ffc86f38d952786c() {
        // Returns the last column as an unsigned int; a stored byte of 200 gives 200.
        return aldq & 255;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetFirstColumn() {
        return aldp & 255;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsRelative() {
        // Reports not relative whatever start and end flags the constructor was given.
        return false;
    }
}
