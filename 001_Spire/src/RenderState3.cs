/*
 * Holds data for one render: items, view options, matrices, segment bounds, outline points, tint,
 * an active flag and a palette.
 */
using System.Collections;
using System.Drawing;

internal class RenderState3
{
	internal ArrayList Items = new ArrayList();

	internal ViewOptions Options;

	internal AffineMatrix BaseStyle;

	internal AffineMatrix OverlayStyle;

	internal PointSetBounds[] Segments;

	internal Point3D[] Outlines;

	internal Point3D Outline;

	internal Color Tint;

	internal bool IsActive;

	internal TransformMatrix Palette;

	public RenderState3(ViewOptions options)
	{
		// A null argument falls back to the shared ViewOptions.Default.
		if (options == null)
		{
			options = ViewOptions.Default;
		}
		Options = options;
	}
}
