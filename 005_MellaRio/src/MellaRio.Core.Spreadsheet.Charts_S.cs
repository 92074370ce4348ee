/*
 * Presents chart formatting through the common ChartFrameFormat shape in two ways: one adapter
 * reads border, interior, fill, shadow and 3-D settings live from a wrapped series data format,
 * the other returns values fixed at construction. Getters on the series adapter for the line
 * border, interior and gradient fill switch on the matching flags of the wrapped format first.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using System;

internal class ChartSeriesDataFormatAdapter : ChartFrameFormat
{
	private XlsChartSerieDataFormat dataFormat;

	public bool HasBorder()
	{
		return dataFormat.IsBorderSupported;
	}

	public XlsChartBorder EnsureLineBorder()
	{
		// Setting the flag before reading means even a read-only caller leaves the series marked
		// as having its own line formatting.
		dataFormat.HasLineProperties = true;
		return dataFormat.LineProperties;
	}

	public XlsChartInterior EnsureInterior()
	{
		dataFormat.HasInterior = true;
		// The as cast yields null instead of throwing when the interior is not an
		// XlsChartInterior.
		return dataFormat.Interior as XlsChartInterior;
	}

	public IGradientFill GradientFill()
	{
		// Gradient fill lives in the interior, so this also turns the interior on.
		dataFormat.HasInterior = true;
		return dataFormat.Fill as IGradientFill;
	}

	public ChartShadow ShadowEffect()
	{
		return dataFormat.Shadow;
	}

	public Format3D GetFormat3D()
	{
		return dataFormat.Format3D;
	}

	public ChartSeriesDataFormatAdapter(XlsChartSerieDataFormat dataFormat)
	{
		if (dataFormat == null)
		{
			throw new ArgumentNullException("dataFormat");
		}
		this.dataFormat = dataFormat;
	}
}

internal class ChartFrameFormatAdapter : ChartFrameFormat
{
	private XlsChartBorder border;

	private XlsChartInterior interior;

	private IGradientFill fill;

	private ChartShadow shadow;

	private Format3D format3D;

	public bool HasBorder()
	{
		// Here a border exists only if a non-null one was passed in; any of the five values may be
		// null.
		return border != null;
	}

	public XlsChartBorder Border()
	{
		return border;
	}

	public XlsChartInterior Interior()
	{
		return interior;
	}

	public IGradientFill GradientFill()
	{
		return fill;
	}

	public ChartShadow Shadow()
	{
		return shadow;
	}

	public Format3D GetFormat3D()
	{
		return format3D;
	}

	public ChartFrameFormatAdapter(XlsChartBorder border, XlsChartInterior interior, IGradientFill fill, ChartShadow shadow, Format3D format3D)
	{
		this.border = border;
		this.interior = interior;
		this.fill = fill;
		this.shadow = shadow;
		this.format3D = format3D;
	}
}
