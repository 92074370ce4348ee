/// <summary>
/// Plain mutable bag of value-type fields: numbers, flags and a Color. The index fields start at -1
/// except TailIndex at -2, with a black fill, layer 3 and IsLocked true by default. Clone makes a
/// MemberwiseClone copy, which for these value-type fields yields an independent duplicate.
/// </summary>
internal class ShapeFormat3 : System.ICloneable
{
	internal uint StyleFlags;

	internal ushort Thickness;

	internal uint Opacity;

	internal short FirstIndex = -1;

	internal short SecondIndex = -1;

	internal short ThirdIndex = -1;

	internal System.Drawing.Color FillColor = System.Drawing.Color.Black;

	internal int Layer = 3;

	internal bool IsLocked = true;

	internal short StartIndex = -1;

	internal short EndIndex = -1;

	internal short LeftIndex = -1;

	internal short RightIndex = -1;

	internal short TopIndex = -1;

	internal short BottomIndex = -1;

	internal short HeadIndex = -1;

	internal short TailIndex = -2;

	internal short CornerIndex = -1;

	internal short GuideIndex = -1;

	internal short TextIndex = -1;

	internal bool IsVisible;

	internal int Depth;

	internal short LeftInset;

	internal short TopInset;

	internal short RightInset;

	internal short ConnectorIndex = -1;

	public object Clone()
	{
		return MemberwiseClone();
	}
}
