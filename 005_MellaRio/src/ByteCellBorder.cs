/// <summary>
/// Stores two bytes given at construction and returns them as integers from 0 to 255, the first
/// through GetFirstByte and the second through the other int override; the three constructors
/// differ only in which scope arguments they pass to StyleBase, and IsEmpty always reports false.
/// </summary>
internal class ByteCellBorder : StyleBase
{
  private byte firstByte;
  private byte secondByte;

  public ByteCellBorder(ArgumentScope scope, byte first, byte second)
    : base(scope)
  {
    this.firstByte = first;
    this.secondByte = second;
  }

  public ByteCellBorder(ArgumentScope scope, ArgumentScope left, ArgumentScope right, byte first, byte second)
    : base(scope, left, right)
  {
    this.firstByte = first;
    this.secondByte = second;
  }

  public ByteCellBorder(ArgumentScope scope, ArgumentScope[] left, ArgumentScope[] right, byte first, byte second)
    : base(scope, left, right)
  {
    this.firstByte = first;
    this.secondByte = second;
  }

  public override int __n5feceb66ffc86f38d952786c()
  {
    return (int) this.secondByte & (int) byte.MaxValue;
  }

  public override int GetFirstByte()
  {
    return (int) this.firstByte & (int) byte.MaxValue;
  }

  public override bool IsEmpty()
  {
    return false;
  }
}
