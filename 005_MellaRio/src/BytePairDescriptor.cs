/// <summary>
/// Carries two bytes given at construction, along with one, three or array-based CellValue
/// arguments passed to the base class. ReadPrimaryByte returns the first byte, the
/// __n5feceb66ffc86f38d952786c override returns the second, and IsExtended always reports false.
/// </summary>
internal class BytePairDescriptor : spr5069
{
    public BytePairDescriptor(CellValue A_0, byte A_1, byte A_2)
        : base(A_0)
    {
        ajiz = A_1;
        ajja = A_2;
    }

    public BytePairDescriptor(CellValue A_0, CellValue A_1, CellValue A_2, byte A_3, byte A_4)
        : base(A_0, A_1, A_2)
    {
        ajiz = A_3;
        ajja = A_4;
    }

    public BytePairDescriptor(CellValue A_0, CellValue[] A_1, CellValue[] A_2, byte A_3, byte A_4)
        : base(A_0, A_1, A_2)
    {
        ajiz = A_3;
        ajja = A_4;
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return ajja;
    }

    public override int ReadPrimaryByte()
    {
        return ajiz;
    }

    public override bool IsExtended()
    {
        return false;
    }
}
