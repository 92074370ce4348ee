/*
 * Represents a two-operand operator node whose left and right children are converted from workbook
 * nodes using the shared context and alignment options. Substitute and Bind either return the same
 * instance when their flag equals 1, or build a new node through the private constructor. That new
 * node keeps the same node type and options and replaces each child with its transformed copy.
 * Kind always reports an operator.
 */
using System.Runtime.CompilerServices;

internal class ChildrenExpression : CompositeNode
{
  private byte nodeType;
  private TextAlignment2 options;

  /// <summary>
  /// When gwo is not 1, each non-null child is shifted by delta, a null child stays null, and the
  /// result is a new node rather than a changed one.
  /// </summary>
  public override RangeBase Substitute(int delta)
  {
    if (this.gwo == 1)
      return this;
    return new ChildrenExpression(this.nodeType, this.gwt, this.gwu[0] != null ? this.gwu[0].__n3d914f9348c9cc0ff8a79716(delta) : null, this.gwu[1] != null ? this.gwu[1].__n3d914f9348c9cc0ff8a79716(delta) : null, this.options);
  }

  /// <summary>
  /// Follows the same pattern as Substitute, but checks gwp and passes offset to each non-null
  /// child.
  /// </summary>
  public override RangeBase Bind(int offset)
  {
    if (this.gwp == 1)
      return this;
    return new ChildrenExpression(this.nodeType, this.gwt, this.gwu[0] != null ? this.gwu[0].__n73475cb40a568e8da8a045ce(offset) : null, this.gwu[1] != null ? this.gwu[1].__n73475cb40a568e8da8a045ce(offset) : null, this.options);
  }

  public ChildrenExpression(PatternNode node, ParseContext2 context, TextAlignment2 options)
    : base(context, ChildrenExpression.CreateChildren(node.tqa(), node.tqb(), context, options))
  {
    this.options = options;
    this.nodeType = node.__n31489056e0916d59fe3add79();
  }

  public ChildrenExpression(byte type, IWorkbookNode arg1, IWorkbookNode arg2, ParseContext2 context, TextAlignment2 options)
    : base(context, ChildrenExpression.CreateChildren(arg1, arg2, context, options))
  {
    this.options = options;
    this.nodeType = type;
  }

  /// <summary>
  /// Takes children that have already been converted, so Substitute and Bind can rebuild a node
  /// without converting the workbook operands again.
  /// </summary>
  private ChildrenExpression(byte type, ParseContext2 context, RangeBase left, RangeBase right, TextAlignment2 options)
    : base(context, new RangeBase[2]{ left, right })
  {
    this.options = options;
    this.nodeType = type;
  }

  [SpecialName]
  public override TokenKind3 Kind()
  {
    return TokenKind3.Operator;
  }

  /// <summary>
  /// Always returns a two-slot array in left, right order, and a null operand leaves its slot null.
  /// </summary>
  private static RangeBase[] CreateChildren(IWorkbookNode left, IWorkbookNode right, ParseContext2 context, TextAlignment2 options)
  {
    RangeBase[] children = new RangeBase[2];
    if (left != null)
      children[0] = left.__n5feceb66ffc86f38d952786c(context, options);
    if (right != null)
      children[1] = right.__n5feceb66ffc86f38d952786c(context, options);
    return children;
  }
}
