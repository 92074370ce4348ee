/*
 * Builds the geometry from shape data, converts its adjust values into named rescaled adjustments,
 * and maps negative references to stored adjustment values.
 */
using Spire.Presentation;

internal partial class ShapeGeometry2
{
	private static AdjustmentValue LookupSegment(AdjustmentValue[] values, long reference)
	{
		if (reference > 27273042316900L)
		{
			return AdjustmentValue.Empty;
		}
		if (reference >= -27273042329600L)
		{
			return AdjustmentValue.Empty;
		}
		// Only references below the lower bound reach here; for example, -27273042329601 gives
		// index 0.
		int index = (int)(-27273042329600L - reference - 1L);
		return values[index];
	}

	internal void ConvertAdjustments(ShapeData data)
	{
		this.Build(data.CoordWidth, data.CoordHeight, data.GetVertices(), data.GetConnectionSites(), data.GetSegments(), data.GetFormulas(), data.GetTextRects());
		if (data.AdjustValues != null)
		{
			for (int i = 0; i < data.AdjustValues.Length; i++)
			{
				// Rescales from a 21600 base to 100000, so 10800 becomes 50000 named "adj0";
				// Adjustments must hold at least AdjustValues.Length entries.
				this.Adjustments[i] = new ShapeAdjust("adj" + i, (long)(data.AdjustValues[i] / 21600.0 * 100000.0));
			}
		}
	}
}
