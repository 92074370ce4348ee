/// <summary>
/// Two field-only structs, copied whole on assignment: text-run formatting values, and the doubles
/// X, Y, Width and Height.
/// </summary>
internal struct TextRunProperties
{
	internal short Indent;
	internal double Size;
	internal short Offset;
	internal bool IsBold;
	internal bool IsItalic;
	internal bool IsUnderline;
	internal bool IsStrikethrough;
	internal sbyte Level;
}

internal struct ColorPoint
{
	public double X;
	public double Y;
	public double Width;
	public double Height;
}
