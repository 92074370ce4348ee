/// <summary>
/// Builds a CellFormat from a ParseContext, converted to TargetContext, plus its owner.
/// </summary>
internal class ContextWrapper : CellFormat {
  internal ContextWrapper(ParseContext context, object owner) : base((TargetContext)context, owner) {
  }
}
