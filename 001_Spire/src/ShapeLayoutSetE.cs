/// <summary>
/// Builds a geometry with three adjust values, each defaulting to 50000, plus six formula terms,
/// three handles, no guide definitions and one unfilled six-point path. The positive constants
/// 27273042316901 to 27273042316903 each appear in one formula term and in the matching handle.
/// </summary>
internal class ShapeLayoutSetE
{
	public static ShapeGeometry3 Create()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[3];
		adjusts[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), 50000L);
		adjusts[1] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), 50000L);
		adjusts[2] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), 50000L);
		FormulaTerm[] formulas = new FormulaTerm[6];
		// Terms 0, 1 and 3 scale an operand by an adjust over 100000. If MultiplyDivide is a*b/c,
		// an operand of 2000 with the default 50000 gives 1000. The three AddDivide terms add two
		// operands and divide by 2.
		formulas[0] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), EffectKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		formulas[1] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), EffectKind.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false);
		formulas[2] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), EffectKind.AddDivide, -27273042329612L, -27273042329613L, 2L, false);
		formulas[3] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), EffectKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
		formulas[4] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), EffectKind.AddDivide, -27273042329609L, -27273042329615L, 2L, false);
		formulas[5] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 7), EffectKind.AddDivide, -27273042329611L, -27273042329615L, 2L, false);
		ShapeGeometry3.AdjustEntry[] handles = new ShapeGeometry3.AdjustEntry[3];
		// Handles 0 and 2 move on the first axis and handle 1 on the second. The active axis has
		// the range -2147483647 to 2147483647, and the unused axis is filled with long.MaxValue.
		handles[0] = new ShapeGeometry3.AdjustEntry(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329616L);
		handles[1] = new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L);
		handles[2] = new ShapeGeometry3.AdjustEntry(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329617L);
		ShapePath[] paths = new ShapePath[1];
		PathCommand[] commands = new PathCommand[6];
		commands[0] = PathCommand.MoveTo;
		commands[1] = PathCommand.LineTo;
		commands[2] = PathCommand.LineTo;
		commands[3] = PathCommand.LineTo;
		commands[4] = PathCommand.LineTo;
		commands[5] = PathCommand.LineTo;
		// PathFillMode.None with twelve values for six commands gives an outline through six
		// points and no fill.
		paths[0] = new ShapePath(commands, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329612L,
			-27273042329609L,
			-27273042329612L,
			-27273042329615L,
			-27273042329613L,
			-27273042329615L,
			-27273042329613L,
			-27273042329611L,
			-27273042329610L,
			-27273042329611L
		}, 0L, 0L, PathFillMode.None, true, true);
		return new ShapeGeometry3(adjusts, formulas, null, handles, paths, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
	}
}
