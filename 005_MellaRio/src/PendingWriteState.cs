/// <summary>
/// Plain holder that pairs an object value with a pending flag and has no logic of its own.
/// </summary>
internal class PendingWriteState {
    internal object Value;
    internal bool IsPending;
}
