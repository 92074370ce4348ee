/*
 * Draws the shape by passing a fixed geometry to a preset drawer of kind CurvedConnector3. Static
 * tables of vertices, segment codes and guides are combined with one adjust value read from the
 * shape. The shape's box, line colour and width, fill colour, rotation and flips are copied onto
 * the preset, which does the drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeLayerRenderer : ShapeRenderer3
{
	internal const int Undefined = -2147483648;

	private static readonly Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly ShapeGuide[] guides;

	private static readonly Point[] gluePoints;

	/// <summary>
	/// Holds the single adjust value; Draw replaces this array on every call before building the
	/// geometry.
	/// </summary>
	private int[] adjustValues = new int[1];

	internal ShapeLayerRenderer(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	internal override void Draw()
	{
		// The position and size are truncated to whole numbers.
		int num = (int)Shape.GetLeft();
		int num2 = (int)Shape.GetTop();
		int num3 = (int)Shape.GetWidth();
		int num4 = (int)Shape.GetHeight();
		RectangleF parRect = new RectangleF(num, num2, num3, num4);
		int argGdRef = 0;
		ArrayList adjustments = Shape.Geometry.ShapeAdjustments;
		// Only a first adjustment with property id 327 is used; any other id, or no adjustments,
		// leaves the value at 0.
		if (adjustments.Count > 0)
		{
			if (((ShapeAdjustment)adjustments[0]).GetPropertyId() == 327)
			{
				argGdRef = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).GetValue());
			}
		}
		else
		{
			argGdRef = 0;
		}
		ShapeLayerRenderer renderer = this;
		int[] array = new int[1];
		array[0] = argGdRef;
		renderer.adjustValues = array;
		ShapeGeometry3 arg = new ShapeGeometry3(vertices, segments, guides, adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, gluePoints);
		PresetShape5 preset = new PresetShape5(ShapeKind3.CurvedConnector3, num, num2, num3, num4, Shape.GetLine().GetColor(), Shape.GetLine().GetWidth(), Shape.GetFill().GetColor(), arg);
		preset.Rotation = (float)Shape.GetRotation();
		preset.FlipVertical = Shape.IsFlipVertical();
		preset.FlipHorizontal = Shape.IsFlipHorizontal();
		preset.Draw(Canvas, Shape, parRect);
	}

	/// <summary>
	/// The tables are built once for the type and shared by every instance.
	/// </summary>
	static ShapeLayerRenderer()
	{
		vertices = new Point[7]
		{
			new Point(0, 0),
			new Point(-2147483648, 0),
			new Point(-2147483647, 5400),
			new Point(-2147483647, 10800),
			new Point(-2147483647, 16200),
			new Point(-2147483646, 21600),
			new Point(21600, 21600)
		};
		segments = new ushort[2]
		{
			8194,
			32768
		};
		guides = new ShapeGuide[4]
		{
			new ShapeGuide(8193, 327, 1u, 2u),
			new ShapeGuide(8192, 327, 0u, 0u),
			new ShapeGuide(8193, 1027, 1u, 2u),
			new ShapeGuide(8192, 327, 21600u, 0u)
		};
		gluePoints = new Point[0];
	}
}
