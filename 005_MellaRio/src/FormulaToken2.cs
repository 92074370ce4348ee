internal partial class FormulaToken2
{
  internal Formula3 reference;
  /// <summary>
  /// Typed as object, so any value type stored here is boxed.
  /// </summary>
  internal object value;
}
