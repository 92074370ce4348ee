/// <summary>
/// Adds nothing to RecordBase4, and its constructor passes both arguments straight to the base.
/// </summary>
internal class RecordView : RecordBase4
{
    internal RecordView(AppHost A_0, object A_1)
        : base(A_0, A_1)
    {
    }
}
