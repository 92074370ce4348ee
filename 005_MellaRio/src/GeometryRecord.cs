/*
 * Holds one geometry record: a visibility flag, six long guide values and an extents pair. One
 * constructor stores the numbers exactly as given. The other resolves each string through
 * ShapeGeometry.ParseReference against one shared guides dictionary and adjust value list, and
 * builds the extents from strings with those same lookups.
 */
using System.Collections;
internal class GeometryRecord
{
	public bool IsVisible;
	public long LeftGuide;
	public long TopGuide;
	public long RightGuide;
	public long BottomGuide;
	public long WidthGuide;
	public long HeightGuide;
	public Dimensions Extents;
	public GeometryRecord(bool isVisible, long left, long top, long right, long bottom, long width, long height, long extentX, long extentY)
	{
		IsVisible = isVisible;
		LeftGuide = left;
		TopGuide = top;
		RightGuide = right;
		BottomGuide = bottom;
		WidthGuide = width;
		HeightGuide = height;
		Extents = new Dimensions(extentX, extentY);
	}
	/// <summary>
	/// Each of the six strings is resolved on its own, in the listed order, and the same guides and
	/// adjustValues are passed every time.
	/// </summary>
	public GeometryRecord(bool isVisible, string left, string top, string right, string bottom, string width, string height, string extentX, string extentY, System.Collections.IDictionary guides, System.Collections.ArrayList adjustValues)
	{
		IsVisible = isVisible;
		LeftGuide = ShapeGeometry.ParseReference(left, guides, adjustValues);
		TopGuide = ShapeGeometry.ParseReference(top, guides, adjustValues);
		RightGuide = ShapeGeometry.ParseReference(right, guides, adjustValues);
		BottomGuide = ShapeGeometry.ParseReference(bottom, guides, adjustValues);
		WidthGuide = ShapeGeometry.ParseReference(width, guides, adjustValues);
		HeightGuide = ShapeGeometry.ParseReference(height, guides, adjustValues);
		Extents = new Dimensions(extentX, extentY, guides, adjustValues);
	}
}
