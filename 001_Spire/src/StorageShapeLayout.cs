/// <summary>
/// Builds a fixed geometry with no adjust values or handles from five formula terms, four guide
/// definitions and three paths. The first and third paths trace the same unit rectangle but differ
/// in fill mode and flags. The second path adds two separate line segments.
/// </summary>
internal class StorageShapeLayout
{
	public static ShapeGeometry3 Create()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
		FormulaTerm[] formulas = new FormulaTerm[5];
		// Three terms scale one operand by 3/4, 1/2 and 1/4. The last two scale two other operands
		// by 1/8 each.
		formulas[0] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 18), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		formulas[1] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 18), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		formulas[2] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 18), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		formulas[3] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 18), EffectKind.MultiplyDivide, -27273042329602L, 1L, 8L, true);
		formulas[4] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 18), EffectKind.MultiplyDivide, -27273042329603L, 1L, 8L, true);
		ShapeGeometry3.GuideDefinition[] sites = new ShapeGeometry3.GuideDefinition[4];
		sites[0] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329612L);
		sites[1] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329613L);
		sites[2] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329614L);
		sites[3] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L);
		ShapePath[] paths = new ShapePath[3];
		PathCommand[] outline = new PathCommand[5];
		outline[0] = PathCommand.MoveTo;
		outline[1] = PathCommand.LineTo;
		outline[2] = PathCommand.LineTo;
		outline[3] = PathCommand.LineTo;
		// Corners (0,0), (1,0), (1,1) and (0,1) in a 1-by-1 space, filled normally with both flags
		// false.
		paths[0] = new ShapePath(outline, new long[]
		{
			0L,
			0L,
			1L,
			0L,
			1L,
			1L,
			0L,
			1L
		}, 1L, 1L, PathFillMode.Normal, false, false);
		PathCommand[] lines = new PathCommand[4];
		lines[0] = PathCommand.MoveTo;
		lines[1] = PathCommand.LineTo;
		lines[2] = PathCommand.MoveTo;
		lines[3] = PathCommand.LineTo;
		// Each MoveTo starts a new segment, one from (1,0) to (1,8) and one from (0,1) to (8,1).
		// If coordinates scale by the 8-by-8 size, the lines sit one eighth in from the left and
		// top edges.
		paths[1] = new ShapePath(lines, new long[]
		{
			1L,
			0L,
			1L,
			8L,
			0L,
			1L,
			8L,
			1L
		}, 8L, 8L, PathFillMode.None, true, false);
		PathCommand[] border = new PathCommand[5];
		border[0] = PathCommand.MoveTo;
		border[1] = PathCommand.LineTo;
		border[2] = PathCommand.LineTo;
		border[3] = PathCommand.LineTo;
		// Same rectangle as the first path, but with no fill and both flags true.
		paths[2] = new ShapePath(border, new long[]
		{
			0L,
			0L,
			1L,
			0L,
			1L,
			1L,
			0L,
			1L
		}, 1L, 1L, PathFillMode.None, true, true);
		return new ShapeGeometry3(adjusts, formulas, sites, null, paths, new ShapeGeometry3.ValuePair(-27273042329615L, -27273042329616L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
	}
}
