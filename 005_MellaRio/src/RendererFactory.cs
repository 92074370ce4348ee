/*
 * Chooses a label renderer by mode: just_shape yields ChartModel, any other mode ChartArea.
 */
using System.Drawing;

internal partial class RendererFactory
{
	public static ILabelRenderer CreateRenderer(RenderMode mode, Font font, Color color)
	{
		if (mode == RenderMode.just_shape)
			return new ChartModel(font, color);
		return new ChartArea(font, color);
	}
}
