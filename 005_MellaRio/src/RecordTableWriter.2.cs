internal partial class RecordTableWriter : RecordWriterBase {
    /// <summary>
    /// Overrides the base default with a fixed byte code, the same for every instance.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override byte DefaultByteCode() {
        return 0x0c;
    }

    /// <summary>
    /// Appends a string fetched from the enumerator helper to the builder; the parse context
    /// argument is never read.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder A_0, ParseContext A_1) {
        A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x07));
        return;
    }

    /// <summary>
    /// Returns the constant 5 regardless of state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int __n5feceb66ffc86f38d952786c() {
        return 5;
    }

    /// <summary>
    /// Accepts zero and every positive value, rejecting only negatives.
    /// </summary>
    protected override bool __n5feceb66ffc86f38d952786c(int A_0) {
        return (A_0 >= 0);
    }

    public RecordTableWriter() {
    }
}
