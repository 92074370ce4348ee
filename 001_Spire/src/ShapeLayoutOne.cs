/*
 * Builds one fixed ShapeGeometry3 and takes no arguments. It has no adjust values, seven formula
 * terms, four guide definitions and a single closed path on a 21600 by 21600 frame, plus two value
 * pairs passed as the last constructor arguments. Each call returns a new geometry with the same
 * contents.
 */
using System.Windows.Forms;
using System.Windows;

internal class ShapeLayoutOne {
    public static ShapeGeometry3 BuildDefaultLayout()
    {
      FormulaTerm[] array;
      ShapeGeometry3.GuideDefinition[] array2;
      ShapePath[] array3;
      Spire.Presentation.ShapeAdjust[] shapeAdjustArray = new Spire.Presentation.ShapeAdjust[0];
      // The first four terms pair an operand with 1018, 20582, 3163 and 18437 against 21600. Since
      // 1018 + 20582 and 3163 + 18437 both equal 21600, each operand gets a mirrored pair. The
      // last three use 3/4, 1/2 and 1/4 with the flag set.
      array = new FormulaTerm[7]
      {
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329602L, 1018L, 21600L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329602L, 20582L, 21600L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329603L, 3163L, 21600L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329603L, 18437L, 21600L, false),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
        new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
      };
      FormulaTerm[] guideList = array;
      array2 = new ShapeGeometry3.GuideDefinition[4]
      {
        new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329616L),
        new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329617L),
        new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329618L),
        new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L)
      };
      ShapeGeometry3.GuideDefinition[] sprGuideList = array2;
      array3 = new ShapePath[1];
      var sprPathList = array3;
      int index = 0;
      // Six commands take fourteen values: MoveTo and each LineTo take two, each ArcTo four and
      // Close none (2 + 2 + 4 + 2 + 4). The first LineTo runs at y 0 from x 3475 to x 18125, and
      // 18125 is 21600 minus 3475. The value 10800 is half of 21600.
      array3[index] = new ShapePath(new PathCommand[6]
      {
        PathCommand.MoveTo,
        PathCommand.LineTo,
        PathCommand.ArcTo,
        PathCommand.LineTo,
        PathCommand.ArcTo,
        PathCommand.Close
      }, new long[14]
      {
        3475L,
        0L,
        18125L,
        0L,
        3475L,
        10800L,
        -27273042329616L,
        -27273042329617L,
        3475L,
        21600L,
        3475L,
        10800L,
        -27273042329618L,
        -27273042329617L
      }, 21600L, 21600L, PathFillMode.Normal, true, true);
      return new ShapeGeometry3(shapeAdjustArray, guideList, sprGuideList, null, sprPathList, new ShapeGeometry3.ValuePair(-27273042329612L, -27273042329614L), new ShapeGeometry3.ValuePair(-27273042329613L, -27273042329615L));
    }
}
