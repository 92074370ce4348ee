/// <summary>
/// Stores two bytes given at construction and reports them as ints through two ElementBase
/// overrides, while a third override returns false; the three constructors differ only in which
/// descriptors reach the base.
/// </summary>
internal class MaskedElement : ElementBase
{
  public MaskedElement(ElementDescriptor descriptor, byte firstValue, byte secondValue) : base(descriptor)
  {
    this.firstValue = firstValue;
    this.secondValue = secondValue;
  }

  public MaskedElement(ElementDescriptor descriptor, ElementDescriptor first, ElementDescriptor second, byte firstValue, byte secondValue) : base(descriptor, first, second)
  {
    this.firstValue = firstValue;
    this.secondValue = secondValue;
  }

  public MaskedElement(ElementDescriptor descriptor, ElementDescriptor[] first, ElementDescriptor[] second, byte firstValue, byte secondValue) : base(descriptor, first, second)
  {
    this.firstValue = firstValue;
    this.secondValue = secondValue;
  }

  public override int __n5feceb66ffc86f38d952786c()
  {
    // Reports the second byte, not the first; since a byte is unsigned, the mask leaves the value
    // unchanged in 0 to 255.
    return secondValue & 255;
  }

  public override int __n6b86b273ff34fce19d6b804e()
  {
    return firstValue & 255;
  }

  public override bool __nd4735e3a265e16eee03f5971()
  {
    return false;
  }

  /// <summary>
  /// Set only by the constructors; nothing here changes it afterwards.
  /// </summary>
  private byte firstValue;

  private byte secondValue;
}
