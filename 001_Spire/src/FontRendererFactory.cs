using System.Drawing;

/// <summary>
/// Creates the renderer that matches the requested render mode.
/// </summary>
internal partial class FontRendererFactory
{
	public static ISlideElement CreateRenderer(RenderMode mode, Font font)
	{
		// Only Alternate gets ChartModel2; every other mode, including new ones, falls through to
		// ChartModel.
		if (mode == RenderMode.Alternate)
		{
			return new ChartModel2(font);
		}
		return new ChartModel(font);
	}
}
