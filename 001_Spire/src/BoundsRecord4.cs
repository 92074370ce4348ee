internal class BoundsRecord4 : RecordBase2
{
    private int x;
    private int y;
    private int width;
    private int height;

    #region 构造函数

    /// <summary>
    /// Record type 61449.
    /// </summary>
    internal BoundsRecord4() : base(61449, 1)
    {
    }
    #endregion 构造函数

    #region 重写方法

    /// <summary>
    /// Stored as left, top, right, bottom; width and height are derived from the edges, so Read and
    /// Write must stay mirror images.
    /// </summary>
    protected override void Read(System.IO.BinaryReader A_0)
    {
        x = A_0.ReadInt32();
        y = A_0.ReadInt32();
        width = A_0.ReadInt32() - x;
        height = A_0.ReadInt32() - y;
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        A_0.Write(x);
        A_0.Write(y);
        A_0.Write(x + width);
        A_0.Write(y + height);
    }

    #endregion 重写方法

    #region 公共方法

    /// <summary>
    /// Four 32-bit ints take 16 bytes, yet the size reported is 24.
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
    internal void SetX(int A_0)
    {
        x = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Y()
    {
        return y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetY(int A_0)
    {
        y = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Width()
    {
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWidth(int A_0)
    {
        width = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Height()
    {
        return height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeight(int A_0)
    {
        height = A_0;
    }

    #endregion 非公开属性
}
