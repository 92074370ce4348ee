/// <summary>
/// The indexer is read-only; values are supplied in bulk through SetXValues, and params allows an
/// empty call.
/// </summary>
internal interface INumericArray
{
    CellRecord15 this[int index]
    {
        get;
    }
    int Count
    {
        get;
    }
    CellRecord15 Find(double value);
    void SetXValues(params double[] values);
}
