/*
 * Keeps a primary font handle built at construction and resolves later requests made through
 * SetFont. SetFont stores the requested name, size and style and clears isReady, which FontReady
 * reports. InitializeSecondary then reuses the primary or secondary handle when it already
 * matches, or builds a new secondary handle. The scale is a plain stored value.
 */
using System.Drawing;

internal partial class FontSetting : DualScaleMeter
{
	internal FontSetting(string fontName, int fontSize, FontStyle fontStyle, bool useSecondary)
		: base(useSecondary)
	{
		isReady = true;
		PrimaryMeter = new FontHandle(fontName, fontSize, fontStyle, true, null);
		UpdatePrimaryFactor();
	}

	internal void SetFont(string name, int size, FontStyle style)
	{
		isChanged = true;
		isReady = false;
		fontName = name;
		fontSize = size;
		fontStyle = style;
	}

	protected override bool FontReady()
	{
		return isReady;
	}

	protected override void InitializePrimary()
	{
	}

	protected override void InitializeSecondary()
	{
		if (fontName == null)
		{
			isReady = true;
			return;
		}
		if (PrimaryMeter.Matches(fontName, fontStyle))
		{
			if (PrimaryMeter.GetSize() == fontSize)
			{
				isReady = true;
				return;
			}
			// If the secondary already has the requested size, nothing is rebuilt. Otherwise it is
			// rebuilt on its own device when it has one.
			if (SecondaryMeter != null && SecondaryMeter.Matches(fontName, fontStyle))
			{
				if (SecondaryMeter.GetSize() == fontSize)
				{
					return;
				}
				if (SecondaryMeter.GetDevice() != null)
				{
					SecondaryMeter = new FontHandle(fontName, fontSize, fontStyle, SecondaryMeter.GetDevice());
					UpdateSecondaryFactor();
					return;
				}
			}
		}
		// A new secondary is built on the primary's device when the name or style differs, or when
		// no secondary can be reused.
		SecondaryMeter = new FontHandle(fontName, fontSize, fontStyle, PrimaryMeter.GetDevice());
		UpdateSecondaryFactor();
	}

	public override double GetScale()
	{
		return scale;
	}

	public void SetScale(double value)
	{
		scale = value;
	}
}
