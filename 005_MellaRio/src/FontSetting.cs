/*
 * Holds base cell metrics built at construction and a requested name, size and style set by
 * SetFont. ResolveFont compares that request with the base metrics and any existing secondary
 * metrics, and reuses them when they match. Otherwise it builds new secondary metrics from an
 * existing family. Zoom is stored separately.
 */
using System.Drawing;

internal partial class FontSetting : FontSettingBase
{
	internal FontSetting(string fontName, int size, FontStyle style, bool flag) : base(flag)
	{
		aorp = true;
		tne = new CellMetrics(fontName, size, style, true, null);
		__n4b227777d4dd1fc61c6f884f();
	}

	internal void SetFont(string fontName, int size, FontStyle style)
	{
		aorq = true;
		aorp = false;
		aorr = fontName;
		aors = size;
		aort = style;
	}

	protected override bool IsUpdatePending()
	{
		return aorp;
	}

	protected override void ApplyChanges()
	{
	}

	protected override void ResolveFont()
	{
		if (aorr == null)
		{
			aorp = true;
			return;
		}
		// This is reached only when a name was requested. If the base metrics match name, style
		// and em size, aorp is set and no secondary metrics are built.
		if (tne.Matches(aorr, aort))
		{
			if (tne.EmSize() == aors)
			{
				aorp = true;
				return;
			}
			if (tnf != null && tnf.Matches(aorr, aort))
			{
				if (tnf.EmSize() == aors)
				{
					return;
				}
				if (tnf.Family() != null)
				{
					tnf = new CellMetrics(aorr, aors, aort, tnf.Family());
					tni();
					return;
				}
			}
		}
		// Any mismatch that is not handled above ends here: new secondary metrics take the base
		// metrics' family.
		tnf = new CellMetrics(aorr, aors, aort, tne.Family());
		tni();
	}

	public override double __n4e07408562bedb8b60ce05c1()
	{
		return aoru;
	}

	public void SetZoom(double zoom)
	{
		aoru = zoom;
	}
}
