/// <summary>
/// Builds a fixed shape geometry with no adjust values and no handles. It creates five formula
/// terms, four guide definitions and one path, and passes them with two value pairs into a new
/// ShapeGeometry3. Each Create call returns a new object.
/// </summary>
internal class DrumShapeLayout
{
	public static ShapeGeometry3 Create()
	{
		int num = 8;
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
		// All five terms use MultiplyDivide on one of two operands with fixed ratios 5/6, 3/4,
		// 1/2, 1/4 and 1/6. If the operation is a*b/c, an operand of 1200 yields 1000, 900, 600,
		// 300 and 200.
		FormulaTerm[] formulas = new FormulaTerm[5];
		formulas[0] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", num), EffectKind.MultiplyDivide, -27273042329602L, 5L, 6L, false);
		formulas[1] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		formulas[2] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		formulas[3] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		formulas[4] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", num), EffectKind.MultiplyDivide, -27273042329602L, 1L, 6L, true);
		ShapeGeometry3.GuideDefinition[] sites = new ShapeGeometry3.GuideDefinition[4];
		sites[0] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329613L);
		sites[1] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329614L);
		sites[2] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329615L);
		sites[3] = new ShapeGeometry3.GuideDefinition(-27273042329612L, -27273042329607L, 0L);
		ShapePath[] paths = new ShapePath[1];
		PathCommand[] commands = new PathCommand[6];
		commands[0] = PathCommand.MoveTo;
		commands[1] = PathCommand.LineTo;
		commands[2] = PathCommand.ArcTo;
		commands[3] = PathCommand.LineTo;
		commands[4] = PathCommand.ArcTo;
		// The coordinate list is read in command order, two values for each MoveTo and LineTo and
		// four for each ArcTo, which accounts for all 14 entries. The plain coordinates stay
		// within 0 to 6, the same range as the two size values passed after the list.
		paths[0] = new ShapePath(commands, new long[]
		{
			1L,
			0L,
			6L,
			0L,
			1L,
			3L,
			-27273042329613L,
			-10800000L,
			1L,
			6L,
			1L,
			3L,
			-27273042329615L,
			-27273042329614L
		}, 6L, 6L, PathFillMode.Normal, true, true);
		return new ShapeGeometry3(adjusts, formulas, sites, null, paths, new ShapeGeometry3.ValuePair(-27273042329616L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329612L, -27273042329611L));
	}
}
