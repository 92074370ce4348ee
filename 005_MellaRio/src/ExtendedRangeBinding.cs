/// <summary>
/// Adds nothing to RangeBinding and serves only as a distinct subclass.
/// </summary>
internal class ExtendedRangeBinding : RangeBinding
{
    public ExtendedRangeBinding()
    {
    }
}
