/// <summary>
/// Represents a two-operand expression that holds an operator code, an ElementDescriptor and two
/// bound operands passed to the Expression2 base. The public constructors first bind the left and
/// right operands against the context and descriptor. The private constructor takes operands that
/// are already bound, and Specialize and Reduce use it to rebuild a copy with each operand
/// rewritten for an offset.
/// </summary>
internal class BinaryExpression : Expression2
{
  private byte operatorCode;
  private ElementDescriptor descriptor;

  public BinaryExpression(PatternNode pattern, CellContext2 context, ElementDescriptor descriptor)
    : base(context, BinaryExpression.BindOperands(pattern.GetFirst(), pattern.GetSecond(), context, descriptor))
  {
    this.descriptor = descriptor;
    this.operatorCode = pattern.__n31489056e0916d59fe3add79();
  }

  public BinaryExpression(byte operatorCode, Expression left, Expression right, CellContext2 context, ElementDescriptor descriptor)
    : base(context, BinaryExpression.BindOperands(left, right, context, descriptor))
  {
    this.descriptor = descriptor;
    this.operatorCode = operatorCode;
  }

  private BinaryExpression(byte operatorCode, CellContext2 context, BindResult left, BindResult right, ElementDescriptor descriptor)
    : base(context, new BindResult[2]{ left, right })
  {
    this.descriptor = descriptor;
    this.operatorCode = operatorCode;
  }

  /// <summary>
  /// Always returns a two-slot array with left at index 0 and right at index 1; a null operand
  /// leaves its slot null instead of being bound.
  /// </summary>
  private static BindResult[] BindOperands(Expression left, Expression right, CellContext2 context, ElementDescriptor descriptor)
  {
    BindResult[] operands = new BindResult[2];
    operands[0] = left == null ? null : left.__n5feceb66ffc86f38d952786c(context, descriptor);
    operands[1] = right == null ? null : right.__n5feceb66ffc86f38d952786c(context, descriptor);
    return operands;
  }

  public override ValueKind Kind()
  {
    return ValueKind.Binary;
  }

  public override BindResult Specialize(int offset)
  {
    // When gvt is 1 the node is returned as is; otherwise the operator code, gvy and descriptor
    // carry over and only non-null operands are rewritten.
    if (this.gvt == 1)
      return this;
    return new BinaryExpression(this.operatorCode, this.gvy, this.gvz[0] == null ? null : this.gvz[0].__n3d914f9348c9cc0ff8a79716(offset), this.gvz[1] == null ? null : this.gvz[1].__n3d914f9348c9cc0ff8a79716(offset), this.descriptor);
  }

  public override BindResult Reduce(int offset)
  {
    // Same shape as Specialize, but checked against gvu and using the other per-operand call.
    if (this.gvu == 1)
      return this;
    return new BinaryExpression(this.operatorCode, this.gvy, this.gvz[0] == null ? null : this.gvz[0].__n73475cb40a568e8da8a045ce(offset), this.gvz[1] == null ? null : this.gvz[1].__n73475cb40a568e8da8a045ce(offset), this.descriptor);
  }
}
