/*
 * Draws an element as a three-point outline whose literal coordinates span 0..21600. No
 * parameters, formulas or adjust values are read, so only the element's bounds, color, size,
 * rotation and flags vary between elements.
 */
using System.Drawing;

internal class RightTriangleShape : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] vertices = new Point[3]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 2, 32768 };

	private static readonly Point[] handles = new Point[0];

	internal RightTriangleShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
		: base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void ComputeGeometry()
	{
		// Casting to int truncates toward zero, so an X of 10.7 becomes 10 and a width of 99.9
		// becomes 99, in both the renderer and rct.
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rct = new RectangleF(x, y, width, height);
		CustomGeometry geometry = new CustomGeometry(vertices, segments, null, null, null, 21600, 21600, UnsetValue, UnsetValue, handles);
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value138, x, y, width, height, element.Spacer().Color(), element.Spacer().Alpha(), element.Sizer().Size(), geometry);
		renderer.SetRotation(element.Rotation());
		renderer.SetHidden(element.Hidden());
		renderer.SetLocked(element.Locked());
		renderer.Render(canvas, element, rct);
	}
}
