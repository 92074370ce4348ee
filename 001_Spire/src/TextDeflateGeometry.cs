/*
 * Describes a text-warp shape of two open cubic curves that pinch the text toward the middle: the
 * top one sags down and the bottom one bulges up. BuildPath pins the one adjustment to 0..37500
 * and scales it by the shorter side. Clone copies only that value, and SetDefaults seeds it with
 * 18750.
 */
using System;

internal class TextDeflateGeometry : ShapeGeometryBase
{
	public override ShapeKindEnum Kind
	{
		get { return ShapeKindEnum.TextDeflate; }
	}

	public override CopyableShape Clone()
	{
		TextDeflateGeometry clone = new TextDeflateGeometry();
		clone.GetAdjustments().SetValue(ADJ1, this.GetAdjustments().GetValue(ADJ1));
		return clone;
	}

	public TextDeflateGeometry()
	{
	}

	internal override GeometryPath BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double adj = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ1), 37500d);
		double dy = GeometryMath.MulDiv(adj, Math.Min(height, width), 100000d);
		// Each curve has both control points at the same offset, and such a cubic reaches 3/4 of
		// that offset at its midpoint, so the factor 4/3 makes the bend depth equal dy. For
		// example, a 100 by 100 shape at the default gives dy 18.75, controls at 25 and 75, and
		// curve midpoints at 18.75 and 81.25.
		double curveDy = GeometryMath.MulDiv(dy, 4d, 3d);
		double bottomCurve = GeometryMath.AddSubtract(height, 0d, curveDy);
		double topY = GeometryMath.AddSubtract(0d, curveDy, 0d);
		double bottomY = GeometryMath.AddSubtract(0d, bottomCurve, 0d);
		double x1 = GeometryMath.AddSubtract(0d, width / 3d, 0d);
		double x2 = GeometryMath.AddSubtract(width, 0d, width / 3d);

		GeometryPath path = new GeometryPath(width, height, PathFillMode2.Normal, false, true);
		path.StartFigure();
		path.MoveTo(0d, 0d);
		path.CubicBezierTo(new Point2D2(x1, topY), new Point2D2(x2, topY), new Point2D2(width, 0d));
		path.StartFigure();
		path.MoveTo(0d, height);
		path.CubicBezierTo(new Point2D2(x1, bottomY), new Point2D2(x2, bottomY), new Point2D2(width, height));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ1, 18750d);
	}

	#region Static members
	private const string ADJ1 = "adj1";
	#endregion
}
