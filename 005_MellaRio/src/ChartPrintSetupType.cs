internal enum ChartPrintSetupType
{
	/// <summary>
	/// How a chart prints: the default, a full page, or scaled to fit.
	/// </summary>
	Default,
	FullPage,
	ScaleToFit
}
