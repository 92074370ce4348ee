/// <summary>
/// Packs a row and column into one uint, the row shifted left 10 bits and the column in the low 10
/// bits; row 3, column 5 gives 3072 + 5 = 3077.
/// </summary>
class CellKey
{
    private CellKey()
    {
    }

    public static uint Pack(int row, int column)
    {
        return (uint)((row << 10) + column);
    }
    
    public static int UnpackRow(uint key)
    {
        return (int)(key >> 10);
    }
    
    public static int UnpackColumn(uint key)
    {
        return (int)key & 1023;
    }
}
