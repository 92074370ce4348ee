/// <summary>
/// Evaluates both operands of a binary node, converts each to a number and passes the pair to the
/// abstract numeric overload that subclasses implement. A null operand counts as 0.0.
/// </summary>
internal abstract class ExpressionSolver : BinaryNode
{
  protected abstract CellValue6 __n5feceb66ffc86f38d952786c(double left, double right);

    protected override CellValue6 __n5feceb66ffc86f38d952786c(EvalContext context)
    {
      DoubleCell leftCell = null;
      double rightNumber = 0.0;
      DoubleCell rightCell = null;
      CellValue6 left = this.First();
      CellValue6 right = this.Second();
      double leftNumber = 0.0;
      if (left != null)
      {
        left = left.__n4e07408562bedb8b60ce05c1(context);
        if (left != null)
        {
          // An evaluated operand whose kind code is 0 is returned unchanged without computing
          // anything, so the left one takes precedence over the right.
          if ((int) left.__nc2356069e9d1e79ca9243781() == 0)
            return left;
          leftCell = left.__n5feceb66ffc86f38d952786c(context, (EvaluationOptions) 7);
          // If the left side cannot be converted to a number, the right side is evaluated only to
          // pass on a kind-0 result; anything else yields the empty value.
          if (leftCell == null)
          {
            if (right == null)
              return EmptyValue2.tew;
            right = right.__n4e07408562bedb8b60ce05c1(context);
            if (right == null || (int) right.__nc2356069e9d1e79ca9243781() != 0)
              return EmptyValue2.tew;
            return right;
          }
          leftNumber = leftCell.vra();
        }
      }
      if (right != null)
      {
        right = right.__n4e07408562bedb8b60ce05c1(context);
        if (right != null)
        {
          if ((int) right.__nc2356069e9d1e79ca9243781() == 0)
            return right;
          rightCell = right.__n5feceb66ffc86f38d952786c(context, (EvaluationOptions) 7);
          if (rightCell == null)
            return EmptyValue2.tew;
          rightNumber = rightCell.vra();
        }
      }
      return this.__n5feceb66ffc86f38d952786c(leftNumber, rightNumber);
    }
}
