/// <summary>
/// Stores one grid range with an initialized flag that only Initialize sets, so SetPayload can
/// change the range while CheckInitialized stays false.
/// </summary>
internal class CacheEntry {
    private IGridRange payload;

    private bool initialized;

    public bool CheckInitialized(EvaluationContext context) {
        return initialized;
    }

    public IGridRange GetPayload() {
        return payload;
    }

    internal void SetPayload(IGridRange value) {
        payload = value;
    }

    /// <summary>
    /// The context argument is not read here.
    /// </summary>
    public void Initialize(EvaluationContext context, IGridRange value) {
        initialized = true;
        payload = value;
    }
}
