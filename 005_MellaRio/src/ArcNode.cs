/// <summary>
/// Holds two bytes alongside the base PackedTernaryArray data: every constructor passes its
/// TextAlignment2 arguments to the base and stores the bytes, which the overrides return as ints,
/// and IsComplete always reports false.
/// </summary>
internal class ArcNode : PackedTernaryArray
{
    public ArcNode(TextAlignment2 A_0, byte A_1, byte A_2)
        : base(A_0)
    {
      this.amjc = A_1;
      this.amjd = A_2;
    }

    public ArcNode(TextAlignment2 A_0, TextAlignment2 A_1, TextAlignment2 A_2, byte A_3, byte A_4)
        : base(A_0, A_1, A_2)
    {
      this.amjc = A_3;
      this.amjd = A_4;
    }

    public ArcNode(TextAlignment2 A_0, TextAlignment2[] A_1, TextAlignment2[] A_2, byte A_3, byte A_4)
        : base(A_0, A_1, A_2)
    {
      this.amjc = A_3;
      this.amjd = A_4;
    }

    public override int SecondByte()
    {
      // The mask keeps the result in 0..255, so a stored 200 returns 200.
      return (int) this.amjd & (int) byte.MaxValue;
    }

    public override int FirstByte()
    {
      return (int) this.amjc & (int) byte.MaxValue;
    }

    public override bool IsComplete()
    {
      return false;
    }
}
