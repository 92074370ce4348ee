/*
 * Builds a fixed ShapeGeometry3 for a closed ten-point outline, and it is the one layout here with
 * an adjust value. Cosine, Sine and AddSubtract terms derive amounts and combine them with two
 * shared operands. Ten guide definitions name the same ten points the path visits. The text box
 * spans two of those points.
 */
using System.Windows.Forms;
using System.Windows;

internal class ShapeLayoutTwo {
    public static ShapeGeometry3 BuildStarLayout()
    {
      Spire.Presentation.ShapeAdjust[] shapeAdjustArray;
      FormulaTerm[] array;
      ShapeGeometry3.GuideDefinition[] array2;
      ShapePath[] array3;
      PathCommand[] objArray;
      shapeAdjustArray = new Spire.Presentation.ShapeAdjust[1];
      // The single adjust value is 105146, built with the same GetString call as every formula
      // term below.
      shapeAdjustArray[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), 105146L);
      Spire.Presentation.ShapeAdjust[] shapeAdjustArray1 = shapeAdjustArray;
      array = new FormulaTerm[18];
      array[0] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.MultiplyDivide, -27273042329625L, 27273042316901L, 100000L, false);
      // Terms 1 and 2 take the cosine form of one operand at 2160000 and at twice that, 4320000.
      // Terms 7 and 8 take the sine form of another operand at the same two values in reverse
      // order.
      array[1] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.Cosine, -27273042329626L, 2160000L, 0L, false);
      array[2] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.Cosine, -27273042329626L, 4320000L, 0L, false);
      // Terms 3 to 6 pair -27273042329606 with -27273042329613 and -27273042329614, each in both
      // the second and third slot. Terms 9 to 12 do the same for -27273042329607 with
      // -27273042329619 and -27273042329620.
      array[3] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329613L, false);
      array[4] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329614L, false);
      array[5] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329606L, -27273042329614L, 0L, false);
      array[6] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329606L, -27273042329613L, 0L, false);
      array[7] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.Sine, -27273042329612L, 4320000L, 0L, false);
      array[8] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.Sine, -27273042329612L, 2160000L, 0L, false);
      array[9] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329619L, false);
      array[10] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329620L, false);
      array[11] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329607L, -27273042329620L, 0L, false);
      array[12] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.AddSubtract, -27273042329607L, -27273042329619L, 0L, false);
      // The flag-set terms take 1/2 of two operands, then 1/4, 1/2 and 3/4 of a third, the same
      // last three as in ShapeLayoutThree.
      array[13] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true);
      array[14] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true);
      array[15] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
      array[16] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
      array[17] = new FormulaTerm(Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 19), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
      FormulaTerm[] guideList = array;
      // The first two values of each definition are one of the ten points in numArray, in a
      // different order. The third slot is 0 for the first three entries and -27273042329627,
      // -27273042329628 or -27273042329629 for the rest.
      array2 = new ShapeGeometry3.GuideDefinition[10]
      {
        new ShapeGeometry3.GuideDefinition(-27273042329618L, -27273042329622L, 0L),
        new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L),
        new ShapeGeometry3.GuideDefinition(-27273042329618L, -27273042329623L, 0L),
        new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329624L, -27273042329627L),
        new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329624L, -27273042329627L),
        new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329623L, -27273042329628L),
        new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329628L),
        new ShapeGeometry3.GuideDefinition(-27273042329615L, -27273042329622L, -27273042329628L),
        new ShapeGeometry3.GuideDefinition(-27273042329616L, -27273042329621L, -27273042329629L),
        new ShapeGeometry3.GuideDefinition(-27273042329617L, -27273042329621L, -27273042329629L)
      };
      ShapeGeometry3.GuideDefinition[] sprGuideList = array2;
      array3 = new ShapePath[1];
      var sprPathList = array3;
      int index = 0;
      objArray = new PathCommand[11]
      {
        PathCommand.MoveTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.LineTo,
        PathCommand.Close
      };
      // Ten points, two values each. The path starts at (-27273042329608, -27273042329607) and
      // visits x operands -27273042329615 to -27273042329618 at y -27273042329622 and
      // -27273042329621. It then reaches (-27273042329610, -27273042329607) and returns over the
      // same x operands in reverse at y -27273042329623 and -27273042329624.
      long[] numArray = new long[20]
      {
        -27273042329608L,
        -27273042329607L,
        -27273042329615L,
        -27273042329622L,
        -27273042329616L,
        -27273042329621L,
        -27273042329617L,
        -27273042329621L,
        -27273042329618L,
        -27273042329622L,
        -27273042329610L,
        -27273042329607L,
        -27273042329618L,
        -27273042329623L,
        -27273042329617L,
        -27273042329624L,
        -27273042329616L,
        -27273042329624L,
        -27273042329615L,
        -27273042329623L
      };
      array3[index] = new ShapePath(objArray, numArray, 0L, 0L, PathFillMode.Normal, true, true);
      // The text box runs from the second path point (-27273042329615, -27273042329622) to the
      // seventh (-27273042329618, -27273042329623).
      return new ShapeGeometry3(shapeAdjustArray1, guideList, sprGuideList, null, sprPathList, new ShapeGeometry3.ValuePair(-27273042329615L, -27273042329622L), new ShapeGeometry3.ValuePair(-27273042329618L, -27273042329623L));
    }
}
