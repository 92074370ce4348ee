/// <summary>
/// Passes an ApplicationImpl, cast to SpreadsheetApplication, and an object to BorderWriter.
/// </summary>
internal class WrappedObject : BorderWriter {
    internal WrappedObject(ApplicationImpl A_0, object A_1)
        : base((SpreadsheetApplication)A_0, A_1) {
    }
}
