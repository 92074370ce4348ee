/*
 * Builds geometry from a preset shape table, then fills adjustment values from the table.
 */
using Spire.Presentation;
internal partial class ShapeAdjustState
{
	internal void FillAdjustments(PresetShapeTable table)
	{
		BuildGeometry(table.ankl, table.ankm, table.EncodeIndices(), table.EncodePoints(), table.EncodeCommands(), table.EncodeSegments(), table.EncodeConnections());
		// With no adjust values, geometry is still built.
		if (table.ankj != null)
		{
			for (int index = 0; index < table.ankj.Length; index++)
			{
				// Rescales 21600 to 100000, truncating: 10800 becomes 50000, named adj0, adj1, and
				// so on.
				Adjustments[index] = new ShapeAdjust("adj" + index, (long)(table.ankj[index] / 21600.0 * 100000.0));
			}
		}
	}
}
