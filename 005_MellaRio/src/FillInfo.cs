using System.Drawing;

/// <summary>
/// The fill of a shape as the painters' brush builders read it: none, a solid colour, or a gradient
/// (built by a GradientBrushBuilder3). Each state is read under the names the painters give it.
/// </summary>
internal class FillInfo
{
	private bool isNone;
	private bool isGradient;
	private Color color = Color.White;
	private bool colorSet;
	private GradientBrushBuilder3 gradient;

	/// <summary>True when the shape has no fill.</summary>
	internal bool aeha() { return isNone; }
	internal bool xzt() { return isNone; }
	internal bool IsNone() { return isNone; }
	internal bool IsEmpty() { return isNone; }
	internal bool IsNoFill() { return isNone; }
	internal bool IsHidden() { return isNone; }
	internal bool aegf() { return isNone; }
	internal void SetNone(bool value) { isNone = value; }

	/// <summary>True when the fill is a gradient.</summary>
	internal bool aehd() { return isGradient; }

	/// <summary>The gradient (created on first use).</summary>
	internal GradientBrushBuilder3 aehb()
	{
		if (gradient == null)
		{
			gradient = new GradientBrushBuilder3();
		}
		return gradient;
	}

	internal void SetGradient(GradientBrushBuilder3 value)
	{
		gradient = value;
		isGradient = value != null;
	}

	/// <summary>The solid colour.</summary>
	internal Color aehc() { return color; }
	internal void SetColor(Color value) { color = value; colorSet = true; }
	internal Color xzv() { return color; }
	internal Color GetColor() { return color; }
	internal Color aegh() { return color; }
	internal void xzu(Color value) { SetColor(value); }
	internal Color FillColor { get { return color; } set { SetColor(value); } }

	/// <summary>True while no colour was set: the painters then give the fill white.</summary>
	internal bool xzw() { return !colorSet; }
	internal bool IsDefaultColor() { return !colorSet; }
	internal bool NeedsDefaultColor() { return !colorSet; }
	internal bool IsAutomatic() { return !colorSet; }
	internal bool HasStyle { get { return isGradient; } }
}
