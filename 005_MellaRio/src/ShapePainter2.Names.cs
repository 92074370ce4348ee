// ShapeElement is ShapePainter2 under an older name: its painters build over the same steps and
// fields (ShapeElement.2.cs is that older copy), and ShapeStyle3 is the shape they draw, ShapeStyle5.
global using ShapeElement = ShapePainter2;
// ShapeBase is the same painter base under the name most preset painters derive from (the worksheet
// shape's own base is WorksheetShapeBase).
global using ShapeBase = ShapePainter2;
global using ShapeStyle3 = ShapeStyle5;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The names under which the preset painters override ShapePainter2's steps. Each name hands on to
/// the next, so a painter that overrides any one of them is reached from Render, CreatePath and
/// DrawContent; the last name of each chain holds the default.
/// </summary>
internal partial class ShapePainter2
{
	/// <summary>The shape, under the other names the painters read it by.</summary>
	protected ShapeStyle5 ShapeData
	{
		get { return Shape; }
	}

	protected ShapeStyle5 hex
	{
		get { return Shape; }
	}

	protected ShapeStyle5 Style
	{
		get { return Shape; }
	}

	protected ShapeStyle5 Info
	{
		get { return Shape; }
	}

	protected ShapeStyle5 ShapeHost
	{
		get { return Shape; }
	}

	protected ShapeStyle5 DrawingState
	{
		get { return Shape; }
	}

	protected ShapeStyle5 DialSettings
	{
		get { return Shape; }
	}

	protected ShapeStyle5 Layout2
	{
		get { return Shape; }
	}

	protected ShapeStyle5 Settings
	{
		get { return Shape; }
	}

	protected ShapeStyle5 hey
	{
		get { return Shape; }
	}

	// The fields under the names the ShapeElement painters use.
	protected ShapeStyle5 element
	{
		get { return Shape; }
		set { Shape = value; }
	}

	protected RenderContext2 graphics
	{
		get { return Graphics; }
		set { Graphics = value; }
	}

	protected float positionX
	{
		get { return OffsetX; }
		set { OffsetX = value; }
	}

	protected float positionY
	{
		get { return OffsetY; }
		set { OffsetY = value; }
	}

	protected float originX
	{
		get { return OriginX; }
		set { OriginX = value; }
	}

	protected float originY
	{
		get { return OriginY; }
		set { OriginY = value; }
	}

	protected float rotationOffset
	{
		get { return ExtraRotation; }
		set { ExtraRotation = value; }
	}

	// The fields under the names the ShapeRenderer3 painters use; ShapeAdjustments are the shape's
	// adjustments as the 97-2003 drawing stores them.
	protected System.Collections.ArrayList ShapeAdjustments
	{
		get { return Shape.ShapeProperties.ShapeAdjustments; }
	}

	protected RenderContext2 Canvas
	{
		get { return Graphics; }
		set { Graphics = value; }
	}

	protected float Left
	{
		get { return OffsetX; }
		set { OffsetX = value; }
	}

	protected float Top
	{
		get { return OffsetY; }
		set { OffsetY = value; }
	}

	protected float OriginLeft
	{
		get { return OriginX; }
		set { OriginX = value; }
	}

	protected float OriginTop
	{
		get { return OriginY; }
		set { OriginY = value; }
	}

	protected float Angle
	{
		get { return ExtraRotation; }
		set { ExtraRotation = value; }
	}

	// Render -> __n5feceb66ffc86f38d952786c() -> Draw -> DrawShape -> RenderShape -> abhi -> DrawSelf
	// (the default drawing).
	internal virtual void Render()
	{
		__n5feceb66ffc86f38d952786c();
	}

	internal virtual void __n5feceb66ffc86f38d952786c()
	{
		Draw();
	}

	internal virtual void Draw()
	{
		DrawShape();
	}

	internal virtual void DrawShape()
	{
		RenderShape();
	}

	internal virtual void RenderShape()
	{
		abhi();
	}

	internal virtual void abhi()
	{
		DrawSelf();
	}

	// DrawContent -> LayoutContent -> PaintContent -> RenderContent -> DrawDecoration (the shape's text).
	internal virtual void DrawContent()
	{
		LayoutContent();
	}

	internal virtual void LayoutContent()
	{
		PaintContent();
	}

	internal virtual void PaintContent()
	{
		RenderContent();
	}

	internal virtual void RenderContent()
	{
		DrawDecoration();
	}

	// CreatePath -> __n5feceb66ffc86f38d952786c(RectangleF) -> GetPath -> BuildPath -> CreateShapePath
	// -> BuildShapePath -> GetShapePath -> CreateOutline -> getPath -> CreatePolygon -> CreateOutlinePath
	// (an empty path).
	internal virtual GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		return GetPath(bounds);
	}

	internal virtual GraphicsPath GetPath(RectangleF bounds)
	{
		return BuildPath(bounds);
	}

	internal virtual GraphicsPath BuildPath(RectangleF bounds)
	{
		return CreateShapePath(bounds);
	}

	internal virtual GraphicsPath CreateShapePath(RectangleF bounds)
	{
		return BuildShapePath(bounds);
	}

	internal virtual GraphicsPath BuildShapePath(RectangleF bounds)
	{
		return GetShapePath(bounds);
	}

	internal virtual GraphicsPath GetShapePath(RectangleF bounds)
	{
		return CreateOutline(bounds);
	}

	internal virtual GraphicsPath CreateOutline(RectangleF bounds)
	{
		return getPath(bounds);
	}

	internal virtual GraphicsPath getPath(RectangleF bounds)
	{
		return CreatePolygon(bounds);
	}

	internal virtual GraphicsPath CreatePolygon(RectangleF bounds)
	{
		return CreateOutlinePath(bounds);
	}

	internal virtual GraphicsPath CreateOutlinePath(RectangleF bounds)
	{
		return new GraphicsPath();
	}
}
