// CellData2 is AxisScale under the name the chart writers (SheetXmlWriter2/SheetXmlWriter3 versions) and the page
// renderer give a chart's axis: they read its scale (minimum, maximum, major and minor units, each automatic or
// fixed, log scale and base, reversed order), where the other axis crosses and whether it is shown.
global using CellData2 = AxisScale;

/// <summary>
/// AxisScale's values under the hashed names the chart writers call, one line each over the same field. Only the
/// names whose meaning the writers agree on are here (the scaling element: txx orientation, txw/txv log base,
/// txe/txi minimum, txc/txk maximum, txf/txg major unit, twx/txa minor unit; tym whether the axis is written;
/// txr the crossing value). Where two writer versions name one setting differently (txh, txd, twy in the
/// attribute writer), both names read the same field.
/// </summary>
internal partial class AxisScale
{
	internal bool txx()
	{
		return Reversed;
	}

	internal bool txw()
	{
		return Logarithmic;
	}

	internal double txv()
	{
		return LogBase;
	}

	internal bool txe()
	{
		return minimumAuto;
	}

	internal bool txh()
	{
		return minimumAuto;
	}

	internal double txi()
	{
		return minimum;
	}

	internal bool txc()
	{
		return maximumAuto;
	}

	internal double txk()
	{
		return maximum;
	}

	internal bool txf()
	{
		return MajorUnitAuto;
	}

	internal bool txd()
	{
		return MajorUnitAuto;
	}

	internal double txg()
	{
		return majorUnit;
	}

	internal bool twx()
	{
		return MinorUnitAuto;
	}

	internal bool twy()
	{
		return MinorUnitAuto;
	}

	internal double txa()
	{
		return minorUnit;
	}

	internal bool tym()
	{
		return Visible;
	}

	internal double txr()
	{
		return CrossesAt;
	}
}
