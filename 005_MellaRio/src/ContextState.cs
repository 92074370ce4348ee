/// <summary>
/// Expression state that passes its factory and owner straight to the base state.
/// </summary>
internal class ContextState : ExpressionState
{
	internal ContextState(ExcelObjectFactory factory, object owner)
		: base(factory, owner)
	{
	}
}
