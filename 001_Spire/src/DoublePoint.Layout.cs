// The x and y of a point under the names the SmartArt branch layout (FlexLayoutRule) reads them by.
internal partial struct DoublePoint
{
    public double afid()
    {
        return X();
    }

    public double afie()
    {
        return Y();
    }
}
