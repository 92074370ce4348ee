/// <summary>
/// Constructed from a worksheet, which the constructor accepts but does not store.
/// </summary>
internal class BindingContext
{
    public BindingContext(Worksheet2 worksheet)
    {
    }
}
