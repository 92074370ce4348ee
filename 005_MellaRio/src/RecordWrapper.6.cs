/// <summary>
/// Builds a CellRecord2 from a ParentScope, cast to AppHost, and an object, adding nothing else.
/// </summary>
internal class RecordWrapper : CellRecord2 {
    internal RecordWrapper(ParentScope A_0, object A_1) : base((AppHost)A_0, A_1) {
    }
}
