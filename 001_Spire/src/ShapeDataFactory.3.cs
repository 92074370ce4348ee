/*
 * Builds a shape geometry from fixed constant tables. It fills arrays of two adjust values,
 * eighteen formula terms, six guide definitions, two fill styles and one child path, then passes
 * them with two ConnectorInfo values to the ShapeGeometry2 constructor. Each call allocates new
 * arrays and objects instead of returning a cached instance, and the large negative constants are
 * passed through as operands unchanged.
 */
using Spire.Presentation;

internal partial class ShapeDataFactory
{
  public static ShapeGeometry2 CreateModel()
  {
    int num = 3;
    // The two adjust defaults are linked: 11760 is exactly half of 23520.
    ShapeAdjust[] shapeAdjustArray = new ShapeAdjust[2];
    shapeAdjustArray[0] = new ShapeAdjust(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), 23520L);
    shapeAdjustArray[1] = new ShapeAdjust(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), 11760L);
    // Eighteen slots, each assigned exactly once below, at indices 0 through 17.
    FormulaTerm[] formulaArray = new FormulaTerm[18];
    // The constant 36745 also appears in the first fill style, and entry 6 uses 73490, which is 2
    // × 36745.
    formulaArray[0] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.Pin, 0L, 27273042316901L, 36745L, false);
    formulaArray[1] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329612L, 2L, 1L, false);
    formulaArray[2] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, 100000L, 0L, -27273042329613L, false);
    // This positive constant and the third operand reappear in the second fill style, just as
    // entry 0's constants reappear in the first.
    formulaArray[3] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.Pin, 0L, 27273042316902L, -27273042329614L, false);
    formulaArray[4] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false);
    formulaArray[5] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329603L, -27273042329615L, 200000L, false);
    formulaArray[6] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329602L, 73490L, 200000L, false);
    // Entries 7 and 8, 9 and 10, and 11 and 12 form pairs that each share two operands, placed
    // once as (a, 0, b) and once as (a, b, 0).
    formulaArray[7] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, -27273042329607L, 0L, -27273042329617L, false);
    formulaArray[8] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, -27273042329607L, -27273042329617L, 0L, false);
    formulaArray[9] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, -27273042329619L, 0L, -27273042329616L, false);
    formulaArray[10] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, -27273042329620L, -27273042329616L, 0L, false);
    formulaArray[11] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, -27273042329606L, 0L, -27273042329618L, false);
    formulaArray[12] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false);
    // Entries 13 and 14 are the only AddDivide terms, and both take 2 as the third operand.
    formulaArray[13] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddDivide, -27273042329621L, -27273042329619L, 2L, false);
    formulaArray[14] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.AddDivide, -27273042329620L, -27273042329622L, 2L, false);
    // Entries 15 to 17 share one first operand and differ only in the pairs 1/4, 1/2 and 3/4. They
    // are also the only terms created with the final flag set to true.
    formulaArray[15] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
    formulaArray[16] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
    formulaArray[17] = new FormulaTerm(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), ShapeKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
    // Each guide definition takes three long operands; the first two entries share their first
    // operand and pass 0 as the third.
    ShapeGeometry2.GuideDefinition[] guideArray = new ShapeGeometry2.GuideDefinition[6];
    guideArray[0] = new ShapeGeometry2.GuideDefinition(-27273042329624L, -27273042329625L, 0L);
    guideArray[1] = new ShapeGeometry2.GuideDefinition(-27273042329624L, -27273042329626L, 0L);
    guideArray[2] = new ShapeGeometry2.GuideDefinition(-27273042329606L, -27273042329622L, -27273042329627L);
    guideArray[3] = new ShapeGeometry2.GuideDefinition(-27273042329623L, -27273042329625L, -27273042329628L);
    guideArray[4] = new ShapeGeometry2.GuideDefinition(-27273042329623L, -27273042329626L, -27273042329628L);
    guideArray[5] = new ShapeGeometry2.GuideDefinition(-27273042329606L, -27273042329621L, -27273042329629L);
    // Both fill styles pass false and long.MaxValue in the first four slots and 0 in the sixth, so
    // they differ only in the remaining four operands.
    ShapeGeometry2.FillStyle[] fillArray = new ShapeGeometry2.FillStyle[2];
    fillArray[0] = new ShapeGeometry2.FillStyle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 36745L, -27273042329608L, -27273042329621L);
    fillArray[1] = new ShapeGeometry2.FillStyle(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329614L, -27273042329610L, -27273042329619L);
    ChildShape[] childArray = new ChildShape[1];
    // The segment list holds two runs of MoveTo, three LineTo and one default (zero-valued)
    // SegmentKind. The 16 coordinates give two values for each of the eight MoveTo and LineTo
    // entries.
    childArray[0] = new ChildShape(new SegmentKind[10]
    {
      SegmentKind.MoveTo,
      SegmentKind.LineTo,
      SegmentKind.LineTo,
      SegmentKind.LineTo,
      default (SegmentKind),
      SegmentKind.MoveTo,
      SegmentKind.LineTo,
      SegmentKind.LineTo,
      SegmentKind.LineTo,
      default (SegmentKind)
    }, new long[16]
    {
      -27273042329623L,
      -27273042329621L,
      -27273042329624L,
      -27273042329621L,
      -27273042329624L,
      -27273042329619L,
      -27273042329623L,
      -27273042329619L,
      -27273042329623L,
      -27273042329620L,
      -27273042329624L,
      -27273042329620L,
      -27273042329624L,
      -27273042329622L,
      -27273042329623L,
      -27273042329622L
    }, 0L, 0L, PathFillMode.Normal, true, true);
    // Both ConnectorInfo values reuse operands from the coordinate list: the first takes its first
    // two values, and the second takes its 13th and 14th.
    return new ShapeGeometry2(shapeAdjustArray, formulaArray, guideArray, fillArray, childArray, new ShapeGeometry2.ConnectorInfo(-27273042329623L, -27273042329621L), new ShapeGeometry2.ConnectorInfo(-27273042329624L, -27273042329622L));
  }
}
