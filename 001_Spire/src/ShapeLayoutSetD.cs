/// <summary>
/// Builds a geometry driven by a single adjust value defaulting to 50000, with eleven formula
/// terms, four guide definitions, one handle and one six-point path. The handle and the Pin term
/// both use the positive constant 27273042316901.
/// </summary>
internal class ShapeLayoutSetD
{
	public static ShapeGeometry3 Create()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[1];
		adjusts[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), 50000L);
		FormulaTerm[] formulas = new FormulaTerm[11];
		// Term 1's Pin takes 0 and a formula operand as its outer values and the adjust constant
		// in the middle. If it clamps the middle value between the outer two, an adjust of 50000
		// against an upper value of 40000 yields 40000, and a negative adjust yields 0.
		formulas[0] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false);
		formulas[1] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.Pin, 0L, 27273042316901L, -27273042329612L, false);
		formulas[2] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
		formulas[3] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false);
		formulas[4] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.MultiplyDivide, -27273042329615L, 1L, 2L, false);
		formulas[5] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329614L, false);
		// Terms 6 and 7 are IfElse on the same first operand, so both pick their branch from one
		// shared test.
		formulas[6] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.IfElse, -27273042329617L, -27273042329614L, -27273042329608L, false);
		formulas[7] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.IfElse, -27273042329617L, -27273042329615L, -27273042329610L, false);
		// The last three terms scale one operand by 3/4, 1/2 and 1/4 and pass true as their final
		// flag, unlike the first eight terms.
		formulas[8] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		formulas[9] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		formulas[10] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 11), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		ShapeGeometry3.GuideDefinition[] sites = new ShapeGeometry3.GuideDefinition[4];
		sites[0] = new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329609L, -27273042329620L);
		sites[1] = new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329607L, -27273042329621L);
		sites[2] = new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329611L, -27273042329622L);
		sites[3] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L);
		ShapeGeometry3.AdjustEntry[] handles = new ShapeGeometry3.AdjustEntry[1];
		// The handle uses one axis only. That axis ranges from 0 to a formula operand, and
		// long.MaxValue fills all three fields of the other axis. The last two values are the
		// operands the handle is placed by.
		handles[0] = new ShapeGeometry3.AdjustEntry(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L);
		ShapePath[] paths = new ShapePath[1];
		PathCommand[] commands = new PathCommand[7];
		commands[0] = PathCommand.MoveTo;
		commands[1] = PathCommand.LineTo;
		commands[2] = PathCommand.LineTo;
		commands[3] = PathCommand.LineTo;
		commands[4] = PathCommand.LineTo;
		commands[5] = PathCommand.LineTo;
		// The twelve values are read as six x,y points, one per command, and both size values are
		// 0.
		paths[0] = new ShapePath(commands, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329615L,
			-27273042329609L,
			-27273042329610L,
			-27273042329607L,
			-27273042329615L,
			-27273042329611L,
			-27273042329608L,
			-27273042329611L,
			-27273042329614L,
			-27273042329607L
		}, 0L, 0L, PathFillMode.Normal, true, true);
		return new ShapeGeometry3(adjusts, formulas, sites, handles, paths, new ShapeGeometry3.ValuePair(-27273042329618L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329619L, -27273042329611L));
	}
}
