/// <summary>
/// A chart axis's value scale as the chart writers and the page renderer read it (the meaning of this name
/// with most users, by the error lines naming it): whether the minimum, the maximum and the major and minor units are automatic and
/// their values, a logarithmic scale and its base, the reversed order, where the other axis crosses, and
/// whether the axis is shown. A new axis is an automatic linear scale (base 10), shown, not reversed. The
/// members are named as their callers name them (hashed); where two writer versions name one setting
/// differently, both names read the same field.
/// </summary>
internal class CellData2
{
	private bool minimumAuto = true;

	private double minimum;

	private bool maximumAuto = true;

	private double maximum;

	private bool majorUnitAuto = true;

	private double majorUnit;

	private bool minorUnitAuto = true;

	private double minorUnit;

	private bool logarithmic;

	private double logBase = 10d;

	private bool reversed;

	private double crossesAt;

	private bool visible = true;

	/// <summary>Whether the minimum is automatic (txh in the attribute writer's version).</summary>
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

	/// <summary>Whether the major unit is automatic (txd in the attribute writer's version).</summary>
	internal bool txf()
	{
		return majorUnitAuto;
	}

	internal bool txd()
	{
		return majorUnitAuto;
	}

	internal double txg()
	{
		return majorUnit;
	}

	/// <summary>Sets the major unit (the page renderer hands in the one it worked out for an automatic
	/// unit).</summary>
	internal void twz(object value)
	{
		majorUnit = System.Convert.ToDouble(value);
	}

	/// <summary>Whether the minor unit is automatic (twy in the attribute writer's version).</summary>
	internal bool twx()
	{
		return minorUnitAuto;
	}

	internal bool twy()
	{
		return minorUnitAuto;
	}

	internal double txa()
	{
		return minorUnit;
	}

	/// <summary>Sets the minor unit (as twz sets the major one).</summary>
	internal void txc(object value)
	{
		minorUnit = System.Convert.ToDouble(value);
	}

	internal bool txw()
	{
		return logarithmic;
	}

	internal double txv()
	{
		return logBase;
	}

	internal bool txx()
	{
		return reversed;
	}

	/// <summary>The value at which the other axis crosses this one.</summary>
	internal double txr()
	{
		return crossesAt;
	}

	internal bool tym()
	{
		return visible;
	}
}
