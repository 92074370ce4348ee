/// <summary>
/// Holds two cell expressions and text settings for a condition. It starts enabled and not negated.
/// </summary>
internal class ConditionFilter
{
	internal CellData FirstExpression;

	internal CellData SecondExpression;

	internal string Label;

	internal string Prefix;

	internal string Suffix;

	internal string Pattern;

	internal string Comment;

	internal bool IsEnabled = true;

	internal bool IsNegated;
}
