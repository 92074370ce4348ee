/*
 * Groups shape settings with preset defaults, mostly -1 for index and bound fields; Clone yields
 * an independent copy because every field is a value type.
 */
using System;
using System.Drawing;

internal class ShapeDefaults : ICloneable
{
	internal bool IsActive = true;

	internal short HeadIndex = -1;

	internal short BodyIndex = -1;

	internal short TailIndex = -1;

	internal short Limit = -101;

	internal short LeftBound = -1;

	internal short RightBound = -1;

	internal Color HighlightColor = Color.Black;

	internal int Weight = 3;

	internal bool IsEnabled = true;

	internal uint Serial;

	internal ushort Code;

	internal uint Timestamp;

	public object Clone()
	{
		return base.MemberwiseClone();
	}
}
