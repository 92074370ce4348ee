/// <summary>
/// Parsed node passing scope, value, source and position to its base.
/// </summary>
internal class ScopedExpression : ParsedBase
{
	internal ScopedExpression(ParentScope scope, object value, SourceInfo source, int position)
		: base(scope, value, source, position)
	{
	}
}
