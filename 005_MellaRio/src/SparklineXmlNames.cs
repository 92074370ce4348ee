/*
 * Gathers the element and attribute names used for spreadsheet sparkline XML, so parsing and
 * writing code can share one spelling of each name; the class carries only constants.
 */
using System;
using MellaRio.Shapes;
using MellaRio;
using MellaRio.Core;

internal sealed class SparklineXmlNames
{
	public const string Uri = "uri";

	/// <summary>
	/// Container names run from sparklineGroups through sparklineGroup and sparklines down to each
	/// single sparkline.
	/// </summary>
	public const string SparklineGroups = "sparklineGroups";

	public const string SparklineGroup = "sparklineGroup";

	public const string Sparklines = "sparklines";

	public const string Sparkline = "sparkline";

	public const string ColorSeries = "colorSeries";

	public const string ColorNegative = "colorNegative";

	public const string ColorAxis = "colorAxis";

	public const string ColorMarkers = "colorMarkers";

	public const string ColorFirst = "colorFirst";

	public const string ColorLast = "colorLast";

	public const string ColorHigh = "colorHigh";

	public const string ColorLow = "colorLow";

	public const string ManualMax = "manualMax";

	public const string ManualMin = "manualMin";

	public const string LineWeight = "lineWeight";

	/// <summary>
	/// The constant name differs from its value: it stands for the plain "type" name, reached
	/// through SparklineType.
	/// </summary>
	public const string SparklineType = "type";

	public const string DateAxis = "dateAxis";

	public const string DisplayEmptyCellsAs = "displayEmptyCellsAs";

	public const string Markers = "markers";

	public const string High = "high";

	public const string Low = "low";

	public const string First = "first";

	public const string Last = "last";

	public const string Negative = "negative";

	public const string DisplayXAxis = "displayXAxis";

	public const string DisplayHidden = "displayHidden";

	public const string MaxAxisType = "maxAxisType";

	public const string MinAxisType = "minAxisType";

	public const string RightToLeft = "rightToLeft";

	/// <summary>
	/// Unlike ExcelConstants, the constructor is public, so instances can be created, though they
	/// hold no state.
	/// </summary>
	public SparklineXmlNames()
	{
	}
}
