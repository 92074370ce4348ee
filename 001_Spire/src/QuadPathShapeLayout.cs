/// <summary>
/// Builds a fixed geometry with no adjust values or handles from seven formula terms, twelve guide
/// definitions and four open three-point paths. Each Create call assembles fresh arrays and hands
/// them, with two value pairs, to the ShapeGeometry3 constructor.
/// </summary>
internal class QuadPathShapeLayout
{
	public static ShapeGeometry3 Create()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
		FormulaTerm[] formulas = new FormulaTerm[7];
		// Term 0 uses Modulus, and term 1 multiplies 1 by an operand over 20, so it divides that
		// operand by 20. Terms 2 and 3 are AddSubtract with a zero first operand. The last three
		// scale one operand by 1/2, 3/4 and 1/4, so an operand of 800 gives 400, 600 and 200 if
		// MultiplyDivide is a*b/c.
		formulas[0] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.Modulus, -27273042329602L, -27273042329603L, 0L, false);
		formulas[1] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.MultiplyDivide, 1L, -27273042329612L, 20L, false);
		formulas[2] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.AddSubtract, 0L, -27273042329611L, -27273042329613L, false);
		formulas[3] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.AddSubtract, 0L, -27273042329610L, -27273042329613L, false);
		formulas[4] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		formulas[5] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		formulas[6] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 15), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		ShapeGeometry3.GuideDefinition[] sites = new ShapeGeometry3.GuideDefinition[12];
		// The twelve definitions fall into three groups of four. Entries 0 to 3 share a first
		// operand and differ in the second. Entries 4 to 7 pair two first operands with two second
		// operands. Entries 8 to 11 share a first operand and carry 0 as their third value.
		sites[0] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329609L, -27273042329616L);
		sites[1] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329613L, -27273042329616L);
		sites[2] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329614L, -27273042329616L);
		sites[3] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329611L, -27273042329616L);
		sites[4] = new ShapeGeometry3.GuideDefinition(-27273042329613L, -27273042329609L, -27273042329617L);
		sites[5] = new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329609L, -27273042329617L);
		sites[6] = new ShapeGeometry3.GuideDefinition(-27273042329613L, -27273042329611L, -27273042329618L);
		sites[7] = new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329611L, -27273042329618L);
		sites[8] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329609L, 0L);
		sites[9] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329613L, 0L);
		sites[10] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329614L, 0L);
		sites[11] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329611L, 0L);
		// Each path is a MoveTo followed by two LineTo commands, so each coordinate list holds
		// exactly six values, three x,y points. All four paths pass 0 for both size values and use
		// PathFillMode.Normal with both flags true.
		ShapePath[] paths = new ShapePath[4];
		PathCommand[] first = new PathCommand[4];
		first[0] = PathCommand.MoveTo;
		first[1] = PathCommand.LineTo;
		first[2] = PathCommand.LineTo;
		paths[0] = new ShapePath(first, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329613L,
			-27273042329609L,
			-27273042329608L,
			-27273042329613L
		}, 0L, 0L, PathFillMode.Normal, true, true);
		PathCommand[] second = new PathCommand[4];
		second[0] = PathCommand.MoveTo;
		second[1] = PathCommand.LineTo;
		second[2] = PathCommand.LineTo;
		paths[1] = new ShapePath(second, new long[]
		{
			-27273042329608L,
			-27273042329614L,
			-27273042329613L,
			-27273042329611L,
			-27273042329608L,
			-27273042329611L
		}, 0L, 0L, PathFillMode.Normal, true, true);
		PathCommand[] third = new PathCommand[4];
		third[0] = PathCommand.MoveTo;
		third[1] = PathCommand.LineTo;
		third[2] = PathCommand.LineTo;
		// The last two paths use operand -27273042329610 where the first two use -27273042329608
		// for their corner point. They also use -27273042329615 in place of -27273042329613 for
		// the other end.
		paths[2] = new ShapePath(third, new long[]
		{
			-27273042329615L,
			-27273042329609L,
			-27273042329610L,
			-27273042329609L,
			-27273042329610L,
			-27273042329613L
		}, 0L, 0L, PathFillMode.Normal, true, true);
		PathCommand[] fourth = new PathCommand[4];
		fourth[0] = PathCommand.MoveTo;
		fourth[1] = PathCommand.LineTo;
		fourth[2] = PathCommand.LineTo;
		paths[3] = new ShapePath(fourth, new long[]
		{
			-27273042329610L,
			-27273042329614L,
			-27273042329610L,
			-27273042329611L,
			-27273042329615L,
			-27273042329611L
		}, 0L, 0L, PathFillMode.Normal, true, true);
		return new ShapeGeometry3(adjusts, formulas, sites, null, paths, new ShapeGeometry3.ValuePair(-27273042329613L, -27273042329613L), new ShapeGeometry3.ValuePair(-27273042329615L, -27273042329614L));
	}
}
