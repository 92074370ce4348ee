/// <summary>
/// Pairs a FormulaError value with an integer index.
/// </summary>
internal struct TypedIndex
{
	internal FormulaError Error;

	internal int Index;
}
