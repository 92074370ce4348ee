/// <summary>
/// Plain mutable set of value-type fields whose defaults are mostly -1 shorts, with Skew at -101
/// and IsEnabled and IsAnchored true. Clone returns a shallow member-wise copy.
/// </summary>
internal class ShapeSettings : System.ICloneable
{
	internal uint Weight;

	internal ushort Style;

	internal bool IsEnabled = true;

	internal short Offset = -1;

	internal short Scale = -1;

	internal short Rotation = -1;

	internal short Skew = -101;

	internal short Anchor = -1;

	internal short Pivot = -1;

	internal System.Drawing.Color BorderColor = System.Drawing.Color.Black;

	internal int Lines = 3;

	internal uint Mask;

	internal bool IsAnchored = true;

	public object Clone()
	{
		return MemberwiseClone();
	}
}
