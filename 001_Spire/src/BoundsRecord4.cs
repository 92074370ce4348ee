/// <summary>
/// Keeps a rectangle in memory as an origin plus a width and height, but reads and writes it as
/// four 32-bit integers in left, top, right, bottom order. Read subtracts the origin from the
/// stored edges and Write adds it back, so a read followed by a write gives back the same four
/// stored values.
/// </summary>
internal class BoundsRecord4 : RecordBase2
{
    private int x;
    private int y;
    private int width;
    private int height;

    #region 构造函数

    internal BoundsRecord4() : base(61449, 1)
    {
    }
    #endregion 构造函数

    #region 重写方法

    protected override void Read(System.IO.BinaryReader reader)
    {
        x = reader.ReadInt32();
        y = reader.ReadInt32();
        // Stored right and bottom become sizes, so left 100 and right 150 give a width of 50; a
        // right value smaller than left gives a negative width.
        width = reader.ReadInt32() - x;
        height = reader.ReadInt32() - y;
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(x);
        writer.Write(y);
        // This reverses Read: x 100 with width 50 is written as 150.
        writer.Write(x + width);
        writer.Write(y + height);
    }

    #endregion 重写方法

    #region 公共方法

    /// <summary>
    /// The size is fixed and does not depend on the field values.
    /// </summary>
    internal override int GetSize()
    {
        return 24;
    }

    #endregion 公共方法

    #region 非公开属性


    [System.Runtime.CompilerServices.SpecialName]
    internal int X()
    {
        return x;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetX(int value)
    {
        x = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Y()
    {
        return y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetY(int value)
    {
        y = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Width()
    {
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWidth(int value)
    {
        width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Height()
    {
        return height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeight(int value)
    {
        height = value;
    }

    #endregion 非公开属性
}
