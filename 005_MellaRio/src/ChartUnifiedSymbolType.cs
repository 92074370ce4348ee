internal enum ChartUnifiedSymbolType
{
	/// <summary>
	/// Unified chart symbol shapes, with None as 0.
	/// </summary>
	None,
	Circle,
	Dash,
	Diamond,
	Picture,
	Plus,
	Square
}
