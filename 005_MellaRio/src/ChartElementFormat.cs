/// <summary>
/// Stores the border, interior, fill, shadow and 3D format that a chart element was built with, and
/// returns each one unchanged. The explicit bhu members forward to the public getters, so both
/// paths give the same references.
/// </summary>
internal class ChartElementFormat : bhu
{
	private MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border;

	private MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior;

	private sprṨ fill;

	private MellaRio.ChartShadow shadow;

	private MellaRio.Format3D format3D;

	/// <summary>
	/// Null arguments are stored as given. Only the border can be tested with HasBorder; the other
	/// getters simply return null.
	/// </summary>
	public ChartElementFormat(MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border, MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior, sprṨ fill, MellaRio.ChartShadow shadow, MellaRio.Format3D format3D)
	{
		this.border = border;
		this.interior = interior;
		this.fill = fill;
		this.shadow = shadow;
		this.format3D = format3D;
	}

	public bool HasBorder()
	{
		return border != null;
	}

	bool bhu.ᜀ()
	{
		return HasBorder();
	}

	public MellaRio.Core.Spreadsheet.Charts.XlsChartBorder GetBorder()
	{
		return border;
	}

	MellaRio.Core.Spreadsheet.Charts.XlsChartBorder bhu.ᜁ()
	{
		return GetBorder();
	}

	public MellaRio.Core.Spreadsheet.Charts.XlsChartInterior GetInterior()
	{
		return interior;
	}

	MellaRio.Core.Spreadsheet.Charts.XlsChartInterior bhu.ᜂ()
	{
		return GetInterior();
	}

	public sprṨ GetFill()
	{
		return fill;
	}

	sprṨ bhu.ᜃ()
	{
		return GetFill();
	}

	public MellaRio.ChartShadow GetShadow()
	{
		return shadow;
	}

	MellaRio.ChartShadow bhu.ᜄ()
	{
		return GetShadow();
	}

	/// <summary>
	/// Format3D has no bhu counterpart here, so only this getter exposes it.
	/// </summary>
	public MellaRio.Format3D GetFormat3D()
	{
		return format3D;
	}
}
