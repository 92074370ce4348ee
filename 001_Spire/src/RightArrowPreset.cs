/*
 * Builds a preset shape geometry from fixed tables: two adjust values, fourteen formula terms,
 * four connection sites, two adjust handles, one outline path and a text rectangle. All of them
 * are passed together to the PresetGeometry constructor. Each call builds new arrays and a new
 * instance, and takes no input.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class RightArrowPreset
{
	public static PresetGeometry Create()
	{
		// Both adjust values default to 50000.
		ShapeAdjust[] adjusts = new ShapeAdjust[2];
		adjusts[0] = new ShapeAdjust(TextLineFormatCollection.LookupString("", 16), 50000L);
		adjusts[1] = new ShapeAdjust(TextLineFormatCollection.LookupString("", 16), 50000L);

		FormulaTerm[] guides = new FormulaTerm[14];
		// The long negative constants are passed exactly as written. The same values recur in the
		// connection sites, handles, path points and text rectangle.
		guides[0] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false);
		// A Pin term keeps its middle operand between the outer two. Here that range is 0 to
		// 100000, the same range the first handle uses for the same positive constant.
		guides[1] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.Pin, 0L, 27273042316901L, 100000L, false);
		guides[2] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.Pin, 0L, 27273042316902L, -27273042329612L, false);
		guides[3] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false);
		guides[4] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329615L, false);
		guides[5] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329603L, -27273042329613L, 200000L, false);
		guides[6] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.AddSubtract, -27273042329607L, 0L, -27273042329617L, false);
		guides[7] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.AddSubtract, -27273042329607L, -27273042329617L, 0L, false);
		guides[8] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329618L, -27273042329615L, -27273042329622L, false);
		guides[9] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.AddSubtract, -27273042329616L, -27273042329620L, 0L, false);
		// The last four terms, flagged true, scale one operand by literal ratios: 1/2, 3/4, 1/2
		// and 1/4.
		guides[10] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329603L, 1L, 2L, true);
		guides[11] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		guides[12] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		guides[13] = new FormulaTerm(TextLineFormatCollection.LookupString("", 16), GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true);

		PresetGeometry.ConnectionSite[] connectionSites = new PresetGeometry.ConnectionSite[4];
		// Three of the sites carry a third constant; the last one passes 0 instead.
		connectionSites[0] = new PresetGeometry.ConnectionSite(-27273042329616L, -27273042329609L, -27273042329623L);
		connectionSites[1] = new PresetGeometry.ConnectionSite(-27273042329608L, -27273042329607L, -27273042329624L);
		connectionSites[2] = new PresetGeometry.ConnectionSite(-27273042329616L, -27273042329611L, -27273042329625L);
		connectionSites[3] = new PresetGeometry.ConnectionSite(-27273042329610L, -27273042329607L, 0L);

		PresetGeometry.AdjustHandle[] handles = new PresetGeometry.AdjustHandle[2];
		// Each handle fills one triple of range arguments and leaves the other at long.MaxValue.
		// The first handle uses 0 to 100000; the second uses 0 to a guide constant.
		handles[0] = new PresetGeometry.AdjustHandle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329608L, -27273042329618L);
		handles[1] = new PresetGeometry.AdjustHandle(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329616L, -27273042329609L);

		ShapePath[] paths = new ShapePath[1];
		PathCommand[] commands = new PathCommand[8];
		// One MoveTo followed by six LineTo commands, matched to the seven coordinate pairs in the
		// point array below.
		commands[0] = PathCommand.MoveTo;
		commands[1] = PathCommand.LineTo;
		commands[2] = PathCommand.LineTo;
		commands[3] = PathCommand.LineTo;
		commands[4] = PathCommand.LineTo;
		commands[5] = PathCommand.LineTo;
		commands[6] = PathCommand.LineTo;
		paths[0] = new ShapePath(commands, new long[]
		{
			-27273042329608L, -27273042329618L,
			-27273042329616L, -27273042329618L,
			-27273042329616L, -27273042329609L,
			-27273042329610L, -27273042329607L,
			-27273042329616L, -27273042329611L,
			-27273042329616L, -27273042329619L,
			-27273042329608L, -27273042329619L
		}, 0L, 0L, PathFillMode.Normal, true, true);

		// The text rectangle is given by two corner points, built from constants that also appear
		// in the path.
		return new PresetGeometry(adjusts, guides, connectionSites, handles, paths, new PresetGeometry.TextRectPoint(-27273042329608L, -27273042329618L), new PresetGeometry.TextRectPoint(-27273042329621L, -27273042329619L));
	}
}
