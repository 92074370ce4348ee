/*
 * Builds a fixed ShapeGeometry3 from twenty-four formula terms, four guide definitions and four
 * paths, with no adjust values. The paths reuse two outlines. One is a closed four-point path over
 * two x and two y operands. The other is a longer run of arcs and lines followed by a one-arc
 * subpath. Path 0 joins both outlines in one filled path, paths 1 and 2 repeat the longer outline
 * with other fill modes and flags, and path 3 repeats the four-point path alone. The text box
 * corners use the same operands as that four-point path.
 */
using System.Windows.Forms;
using System.Windows;

internal class ShapeLayoutThree {
    public static ShapeGeometry3 BuildWideLayout()
    {
      FormulaTerm[] array;
      Spire.Presentation.ShapeAdjust[] shapeAdjustArray = new Spire.Presentation.ShapeAdjust[0];
      // Terms 4 to 11, 19 and 20 all take operand -27273042329615 with ratios that reduce to
      // twenty-eighths: 1/7 (4/28), 3/14 (6/28), 2/7 (8/28), 3/7 (12/28), 4/7 (16/28), 17/28,
      // 21/28, 11/14 (22/28), 1/14 (2/28) and 3/28. Terms 0 and 3 take 3/8 and 3/4 of another
      // operand. Terms 1, 2 and 12 to 18 are AddSubtract terms over shared operands. The last
      // three use 1/4, 1/2 and 3/4 with the flag set.
      array = new FormulaTerm[24]
      {
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329604L, 3L, 8L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329612L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329604L, 3L, 4L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 1L, 7L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 3L, 14L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 2L, 7L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 3L, 7L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 4L, 7L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 17L, 28L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 21L, 28L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 11L, 14L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329613L, -27273042329618L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329613L, -27273042329621L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329613L, -27273042329622L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329613L, -27273042329623L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329614L, -27273042329617L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329614L, -27273042329619L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.AddSubtract, -27273042329614L, -27273042329620L, 0L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 1L, 14L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329615L, 3L, 28L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 14), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
      };
      FormulaTerm[] guideList = array;
      // The first definition has 0 in its third slot. The other three carry -27273042329633,
      // -27273042329634 and -27273042329635 there, and those values also appear inside the arc
      // groups of the outline paths.
      ShapeGeometry3.GuideDefinition[] array2 = new ShapeGeometry3.GuideDefinition[4]
      {
        new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
        new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329633L),
        new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329634L),
        new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329635L)
      };
      ShapeGeometry3.GuideDefinition[] sprGuideList = array2;
      // All four paths get width and height 0, unlike the 21600 frame in ShapeLayoutOne.
      ShapePath[] sprPathList = new ShapePath[4];
      int index1 = 0;
      // The first five commands are the four-point path that path 3 draws alone. The remaining
      // fourteen match commands1 and commands2 exactly, so path 0 carries both outlines in one
      // path.
      PathCommand[] objArray = new PathCommand[19]
      {
        PathCommand.MoveTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.Close,
        PathCommand.MoveTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.Close,
        PathCommand.MoveTo,
        PathCommand.ArcTo,
        PathCommand.Close
      };
      // Forty-six values: 8 for the MoveTo and three LineTo of the first subpath, then 38 that
      // match numArray2 entry for entry. A change to the shared outline has to be made here, in
      // numArray2 and in numArray3 alike, or path 0 stops matching paths 1 and 2.
      long[] numArray1 = new long[46]
      {
        -27273042329608L,
        -27273042329609L,
        -27273042329610L,
        -27273042329609L,
        -27273042329610L,
        -27273042329611L,
        -27273042329608L,
        -27273042329611L,
        -27273042329628L,
        -27273042329624L,
        -27273042329618L,
        -27273042329618L,
        -27273042329634L,
        -27273042329634L,
        -27273042329616L,
        -27273042329617L,
        0L,
        -27273042329633L,
        -27273042329631L,
        -27273042329632L,
        -27273042329635L,
        -5400000L,
        -27273042329630L,
        -27273042329626L,
        -27273042329629L,
        -27273042329626L,
        -27273042329629L,
        -27273042329625L,
        -27273042329616L,
        -27273042329617L,
        -27273042329634L,
        -27273042329633L,
        -27273042329631L,
        -27273042329632L,
        -27273042329633L,
        -5400000L,
        -27273042329616L,
        -27273042329616L,
        0L,
        -10800000L,
        -27273042329606L,
        -27273042329627L,
        -27273042329632L,
        -27273042329632L,
        -27273042329635L,
        21600000L
      };
      // Path 0 uses Normal fill with both trailing flags false.
      sprPathList[index1] = new ShapePath(objArray, numArray1, 0L, 0L, PathFillMode.Normal, false, false);
      int index3 = 1;
      // Fourteen commands: three arcs, three lines and three arcs, then Close. A second MoveTo
      // with one arc and Close forms its own subpath.
      PathCommand[] commands1 = new PathCommand[14]
      {
        PathCommand.MoveTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.Close,
        PathCommand.MoveTo,
        PathCommand.ArcTo,
        PathCommand.Close
      };
      // The 38 values come from two MoveTo at 2, seven ArcTo at 4 and three LineTo at 2. The arc
      // groups mix operand references with the literals 0, -5400000, -10800000 and 21600000, which
      // sit at the same positions in all three copies.
      long[] numArray2 = new long[38]
      {
        -27273042329628L,
        -27273042329624L,
        -27273042329618L,
        -27273042329618L,
        -27273042329634L,
        -27273042329634L,
        -27273042329616L,
        -27273042329617L,
        0L,
        -27273042329633L,
        -27273042329631L,
        -27273042329632L,
        -27273042329635L,
        -5400000L,
        -27273042329630L,
        -27273042329626L,
        -27273042329629L,
        -27273042329626L,
        -27273042329629L,
        -27273042329625L,
        -27273042329616L,
        -27273042329617L,
        -27273042329634L,
        -27273042329633L,
        -27273042329631L,
        -27273042329632L,
        -27273042329633L,
        -5400000L,
        -27273042329616L,
        -27273042329616L,
        0L,
        -10800000L,
        -27273042329606L,
        -27273042329627L,
        -27273042329632L,
        -27273042329632L,
        -27273042329635L,
        21600000L
      };
      // Path 1 repeats the outline with Darken fill and both flags false.
      sprPathList[index3] = new ShapePath(commands1, numArray2, 0L, 0L, PathFillMode.Darken, false, false);
      int index5 = 2;
      // These are the same commands as commands1, held in a separate array instance for path 2.
      PathCommand[] commands2 = new PathCommand[14]
      {
        PathCommand.MoveTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.ArcTo,
        PathCommand.Close,
        PathCommand.MoveTo,
        PathCommand.ArcTo,
        PathCommand.Close
      };
      // Identical to numArray2 value for value. Path 2 differs from path 1 only by None fill and
      // its first flag set.
      long[] numArray3 = new long[38]
      {
        -27273042329628L,
        -27273042329624L,
        -27273042329618L,
        -27273042329618L,
        -27273042329634L,
        -27273042329634L,
        -27273042329616L,
        -27273042329617L,
        0L,
        -27273042329633L,
        -27273042329631L,
        -27273042329632L,
        -27273042329635L,
        -5400000L,
        -27273042329630L,
        -27273042329626L,
        -27273042329629L,
        -27273042329626L,
        -27273042329629L,
        -27273042329625L,
        -27273042329616L,
        -27273042329617L,
        -27273042329634L,
        -27273042329633L,
        -27273042329631L,
        -27273042329632L,
        -27273042329633L,
        -5400000L,
        -27273042329616L,
        -27273042329616L,
        0L,
        -10800000L,
        -27273042329606L,
        -27273042329627L,
        -27273042329632L,
        -27273042329632L,
        -27273042329635L,
        21600000L
      };
      sprPathList[index5] = new ShapePath(commands2, numArray3, 0L, 0L, PathFillMode.None, true, false);
      int index7 = 3;
      // MoveTo, three LineTo and Close, which take the eight values below.
      PathCommand[] commands3 = new PathCommand[5]
      {
        PathCommand.MoveTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.Close
      };
      // The x operands -27273042329608 and -27273042329610 alternate against the y operands
      // -27273042329609 and -27273042329611, so each of the four combinations is visited once.
      // These are the same eight values that open numArray1.
      long[] numArray4 = new long[8]
      {
        -27273042329608L,
        -27273042329609L,
        -27273042329610L,
        -27273042329609L,
        -27273042329610L,
        -27273042329611L,
        -27273042329608L,
        -27273042329611L
      };
      // Path 3 is the only path with both flags true, and its fill is None.
      sprPathList[index7] = new ShapePath(commands3, numArray4, 0L, 0L, PathFillMode.None, true, true);
      // The text box takes the first and third corners of the four-point path, which are
      // diagonally opposite in its visiting order.
      ShapeGeometry3.ValuePair textTopLeft = new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L);
      ShapeGeometry3.ValuePair textBottomRight = new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L);
      return new ShapeGeometry3(shapeAdjustArray, guideList, sprGuideList, null, sprPathList, textTopLeft, textBottomRight);
    }
}
