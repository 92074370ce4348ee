using System.Drawing;

/// <summary>
/// The line of a shape under the names the painters and the pen builder read it by: its weight,
/// whether it is drawn, its colour, dash and compound kind, and the arrow heads at its two ends
/// (kind, width, length: the begin arrow is Padding/Fill/Stroke, the end arrow Margin/Outline/Shadow).
/// </summary>
internal partial class LineStyle4
{
	private float weight = 0.75f;
	private int dashMode;
	private FillPattern2 compound = FillPattern2.Single;

	// The weight in points.
	internal float akyf() { return weight; }
	internal float ayfh() { return weight; }
	internal float Thickness { get { return weight; } }
	internal float GetWeight() { return weight; }
	internal float Weight() { return weight; }
	internal float GetWidth() { return weight; }
	internal float akxk() { return weight; }
	internal float GetLineWidth() { return weight; }
	internal void SetWeight(float value) { weight = value; }

	// True when no line is drawn.
	internal bool akxz() { return !Active; }
	internal bool ayfa() { return !Active; }
	internal bool IsNone() { return !Active; }
	internal bool IsNoLine() { return !Active; }
	internal bool IsHidden() { return !Active; }
	internal bool IsInvisible() { return !Active; }
	internal bool IsEmpty() { return !Active; }
	internal bool akxe() { return !Active; }

	/// <summary>The line colour.</summary>
	internal Color akya() { return ForeColor; }
	internal Color ayfd() { return ForeColor; }
	internal Color GetColor() { return ForeColor; }

	/// <summary>The dash of the line.</summary>
	internal DataKind akyd() { return Alignment; }

	/// <summary>0 when the dash of akyd applies (the line has no custom dash pattern).</summary>
	internal int akye() { return dashMode; }

	/// <summary>The compound kind (single, double, thick-thin ...).</summary>
	internal FillPattern2 akyb() { return compound; }
	internal void SetCompound(FillPattern2 value) { compound = value; }

	// The begin arrow.
	internal ProtectionFlag akyg() { return Padding; }
	internal ProtectionFlag GetBeginArrow() { return Padding; }
	internal void SetBeginArrow(ProtectionFlag value) { Padding = value; }
	internal void akya(ProtectionFlag value) { Padding = value; }
	internal ArrowSide akxy() { return Fill; }
	internal ArrowPlacement akyh() { return Stroke; }

	// The end arrow.
	internal ProtectionFlag akyi() { return Margin; }
	internal ProtectionFlag GetEndArrow() { return Margin; }
	internal void SetEndArrow(ProtectionFlag value) { Margin = value; }
	internal void akxy(ProtectionFlag value) { Margin = value; }
	internal ArrowSide akyj() { return Outline; }
	internal ArrowPlacement akyk() { return Shadow; }
}
