/*
 * Converts a shape into a DrawingGroup. RenderShape wraps the shape in a part holder, and
 * RenderToBitmap draws that holder onto a one-by-one BMP-format canvas at the factory's default
 * resolution and returns the canvas's transform.
 */
using System.Drawing.Imaging;

internal class ImageExporter2
{
	internal static DrawingGroup RenderToBitmap(IPartHolder A_0)
	{
		int resolution = EmfGraphicsFactory.DefaultResolution;
		return ((EmfGraphicsCanvas)EmfGraphicsFactory.CreateCanvas(resolution, 1, 1, ImageFormat.Bmp, null, null, A_0)).CreateTransform();
	}

	internal static DrawingGroup RenderShape(DrawingShape A_0)
	{
		return RenderToBitmap(CreatePartHolder(A_0));
	}

	private static IPartHolder CreatePartHolder(DrawingShape A_0)
	{
		// When group records are enabled, the holder is a ShapeStyle5 with group alignment
		// mapping; otherwise it is a ShapeStyle with tab alignment mapping.
		if (A_0.Options().GetRenderSettings().UseGroupRecords())
		{
			ShapeStyle5 groupStyle = new ShapeStyle5(GroupRecordStore.MapAlignment(A_0.GetAlignment()));
			GroupRecordStore.BuildGroup(A_0, groupStyle);
			return groupStyle;
		}
		ShapeStyle shapeStyle = new ShapeStyle(ElementRenderer.MapTabAlignment(A_0.GetAlignment()));
		ElementRenderer.BuildElement(A_0, shapeStyle);
		return shapeStyle;
	}

	public ImageExporter2()
	{
	}
}
