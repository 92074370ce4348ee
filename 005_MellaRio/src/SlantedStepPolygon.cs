/*
 * Draws an element as a four-point outline from static tables. No parameters, formulas or adjust
 * values are read, so only the element's bounds, color, size, rotation, hidden and locked flags
 * vary between calls.
 */
using System.Drawing;

internal class SlantedStepPolygon : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	/// <summary>
	/// The middle two points use 10800, half of the 21600 extent. The step from (10800, 0) to
	/// (21600, 10800) is therefore 10800 in each direction, before any scaling.
	/// </summary>
	private static readonly Point[] vertices = new Point[4]
	{
		new Point(0, 0),
		new Point(10800, 0),
		new Point(21600, 10800),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 8193, 32768 };

	private static readonly Point[] handles = new Point[0];

	internal SlantedStepPolygon(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
		: base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void ComputeGeometry()
	{
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rct = new RectangleF(x, y, width, height);
		CustomGeometry geometry = new CustomGeometry(vertices, segments, null, null, null, 21600, 21600, UnsetValue, UnsetValue, handles);
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value142, x, y, width, height, element.Spacer().Color(), element.Spacer().Alpha(), element.Sizer().Size(), geometry);
		renderer.SetRotation(element.Rotation());
		renderer.SetHidden(element.Hidden());
		renderer.SetLocked(element.Locked());
		renderer.Render(canvas, element, rct);
	}
}
