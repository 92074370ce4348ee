/// <summary>
/// Builds a FormatRecord by casting the SourceValue argument to ApplicationImpl and passing the
/// second argument to the base unchanged.
/// </summary>
internal class ConvertingWrapper : FormatRecord {
    internal ConvertingWrapper(SourceValue A_0, object A_1) : base((ApplicationImpl)A_0, A_1) {
    }
}
