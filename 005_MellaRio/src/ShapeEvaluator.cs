/*
 * Scores the border lines around points of a workbook grid by reading up to three cell-edge
 * borders and turning their line styles into a signed float. Each of the four entry methods
 * fetches border handles through GetEdgeBorder. When the addressed cell is missing, GetEdgeBorder
 * reads the neighbouring cell's facing edge instead. The handles then go to one scoring routine.
 * Each routine first derives an integer sign from which handles are double lines. It then scales
 * that sign by a factor picked from the heaviest weight PatternValue gives the first or second
 * handle, and nothing is kept between calls.
 */
using System;

internal class ShapeEvaluator
{
    /// <summary>
    /// The first two edges share side while the third uses thirdSide; the pair-and-third rules live
    /// in ScoreThreeLines and CombineThreeDoubles.
    /// </summary>
    internal static float EvaluateBoardPointFull(Workbook2 workbook, int firstRow, int firstColumn, int secondRow, int secondColumn, FieldId side, int thirdRow, int thirdColumn, FieldId thirdSide)
    {
        FieldHandle first = GetEdgeBorder(workbook, firstRow, firstColumn, side);
        FieldHandle second = GetEdgeBorder(workbook, secondRow, secondColumn, side);
        FieldHandle third = GetEdgeBorder(workbook, thirdRow, thirdColumn, thirdSide);
        return ScoreThreeLines(first, second, third);
    }

    /// <summary>
    /// Uses the same lookup as EvaluateBoardPointFull but scores with ScorePatternWithDirections,
    /// which counts double lines rather than testing the first two as a pair.
    /// </summary>
    internal static float EvaluateBoardPoint(Workbook2 workbook, int firstRow, int firstColumn, int secondRow, int secondColumn, FieldId side, int thirdRow, int thirdColumn, FieldId thirdSide)
    {
        FieldHandle first = GetEdgeBorder(workbook, firstRow, firstColumn, side);
        FieldHandle second = GetEdgeBorder(workbook, secondRow, secondColumn, side);
        FieldHandle third = GetEdgeBorder(workbook, thirdRow, thirdColumn, thirdSide);
        return ScorePatternWithDirections(first, second, side, third, thirdSide);
    }

    /// <summary>
    /// Both edges use the same side; the result is -1 only when the second edge is double and the
    /// first is not, otherwise 0.
    /// </summary>
    internal static float EvaluateCellShape(Workbook2 workbook, int firstRow, int firstColumn, int secondRow, int secondColumn, FieldId side)
    {
        FieldHandle first = GetEdgeBorder(workbook, firstRow, firstColumn, side);
        FieldHandle second = GetEdgeBorder(workbook, secondRow, secondColumn, side);
        return ScoreShapeLines(first, second);
    }

    /// <summary>
    /// Mirrors EvaluateCellShape with the roles swapped: -1 only when the first edge is double and
    /// the second is not.
    /// </summary>
    internal static float ScoreCellLines(Workbook2 workbook, int firstRow, int firstColumn, int secondRow, int secondColumn, FieldId side)
    {
        FieldHandle first = GetEdgeBorder(workbook, firstRow, firstColumn, side);
        FieldHandle second = GetEdgeBorder(workbook, secondRow, secondColumn, side);
        return ScorePairLines(first, second);
    }

    /// <summary>
    /// Checks run from the heaviest weight down, and the third handle's weight is never consulted.
    /// If the first or second handle is double, the weight-3 factor of 1 returns the class
    /// unchanged. Otherwise the class is -1 (no doubles) or 0 (only the third is double). For
    /// example, a Thin first edge, no second and no third gives -1 * 0.5 = -0.5.
    /// </summary>
    internal static float ScorePatternWithDirections(FieldHandle first, FieldHandle second, FieldId side, FieldHandle third, FieldId thirdSide)
    {
        int result = ClassifyDoubleLines(IsDoubleLine(first), IsDoubleLine(second), IsDoubleLine(third));
        if (PatternValue(first) == 3f || PatternValue(second) == 3f)
        {
            return result * 1f;
        }
        if (PatternValue(first) == 2f || PatternValue(second) == 2f)
        {
            return result * 1f;
        }
        if (PatternValue(first) == 1f || PatternValue(second) == 1f)
        {
            return result * 0.5f;
        }
        if (PatternValue(first) == 0.5f || PatternValue(second) == 0.5f)
        {
            return result * 0.25f;
        }
        return 0f;
    }

    /// <summary>
    /// The scorers compare against these exact literals, so adding a new weight here needs a
    /// matching branch in each of them.
    /// </summary>
    internal static float PatternValue(FieldHandle handle)
    {
        if (handle == null)
        {
            return 0f;
        }
        switch (handle.azri())
        {
            case CellState2.Thin:
            case CellState2.Medium:
            case CellState2.MediumDashed:
            case CellState2.MediumDashDot:
                return 1f;
            case CellState2.Dashed:
            case CellState2.Dotted:
            case CellState2.Hair:
            case CellState2.DashDot:
            case CellState2.DashDotDot:
            case CellState2.SlantedDashDot:
                return 0.5f;
            case CellState2.Thick:
                return 2f;
            case CellState2.Double:
                return 3f;
            default:
                return 0f;
        }
    }

    /// <summary>
    /// The addressed cell's own edge wins whenever that cell exists, even if the edge has no
    /// border. Only a missing cell sends the lookup to the neighbour's facing edge. For example,
    /// Left at (5,3) with no cell there reads Right of (5,2).
    /// </summary>
    private static FieldHandle GetEdgeBorder(Workbook2 workbook, int row, int column, FieldId side)
    {
        Cell3 cell;
        switch (side)
        {
            case FieldId.Left:
                cell = workbook.afoi(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, FieldId.Left);
                }
                return GetBorder(workbook.afoi(row, column - 1), FieldId.Right);
            case FieldId.Right:
                cell = workbook.afoi(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, FieldId.Right);
                }
                return GetBorder(workbook.afoi(row, column + 1), FieldId.Left);
            case FieldId.Top:
                cell = workbook.afoi(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, FieldId.Top);
                }
                return GetBorder(workbook.afoi(row - 1, column), FieldId.Bottom);
            case FieldId.Bottom:
                cell = workbook.afoi(row, column);
                if (cell != null)
                {
                    return GetBorder(cell, FieldId.Bottom);
                }
                return GetBorder(workbook.afoi(row + 1, column), FieldId.Top);
            // A side other than the four edges gives null, which every scorer treats as weight 0
            // and not double.
            default:
                return null;
        }
    }

    /// <summary>
    /// Each missing step gives null, which PatternValue scores as 0: no cell, no record, or a false
    /// anvs() check.
    /// </summary>
    private static FieldHandle GetBorder(Cell3 cell, FieldId side)
    {
        if (cell == null)
        {
            return null;
        }
        CellFormat7 format = cell.BuildDefaultRecord();
        if (format == null)
        {
            return null;
        }
        if (!format.anvs())
        {
            return null;
        }
        return format.anvg().aado(side);
    }

    private static bool IsDoubleLine(FieldHandle handle)
    {
        return handle != null && handle.azri() == CellState2.Double;
    }

    /// <summary>
    /// If the first or second edge is double, the sign is 0 or -1, and weight 3 applies 0.333,
    /// giving 0 or -0.333. Otherwise the sign comes from the third edge and is scaled by the first
    /// or second weight. For example, Dotted first, no second and Double third gives -1 * 0.25 =
    /// -0.25.
    /// </summary>
    private static float ScoreThreeLines(FieldHandle first, FieldHandle second, FieldHandle third)
    {
        int result = CombineThreeDoubles(IsDoubleLine(first), IsDoubleLine(second), IsDoubleLine(third));
        if (PatternValue(first) == 3f || PatternValue(second) == 3f)
        {
            return result * 0.333f;
        }
        if (PatternValue(first) == 2f || PatternValue(second) == 2f)
        {
            return result * 1f;
        }
        if (PatternValue(first) == 1f || PatternValue(second) == 1f)
        {
            return result * 0.5f;
        }
        if (PatternValue(first) == 0.5f || PatternValue(second) == 0.5f)
        {
            return result * 0.25f;
        }
        // Reached when neither the first nor the second edge carries a weighted style, whatever
        // the third holds.
        return 0f;
    }

    /// <summary>
    /// The sign is -1 only when the second edge is Double, so that case always hits the weight-3
    /// branch; the method therefore returns only -1 or 0.
    /// </summary>
    private static float ScoreShapeLines(FieldHandle first, FieldHandle second)
    {
        int result = DoubleOnlySecond(IsDoubleLine(first), IsDoubleLine(second));
        if (PatternValue(first) == 3f || PatternValue(second) == 3f)
        {
            return result * 1f;
        }
        if (PatternValue(first) == 2f || PatternValue(second) == 2f)
        {
            return result * 1f;
        }
        if (PatternValue(first) == 1f || PatternValue(second) == 1f)
        {
            return result * 0.5f;
        }
        if (PatternValue(first) == 0.5f || PatternValue(second) == 0.5f)
        {
            return result * 0.25f;
        }
        return 0f;
    }

    /// <summary>
    /// The sign is -1 only when the first edge is Double, so it always lands in the weight-3
    /// branch; the results are -1 or 0.
    /// </summary>
    private static float ScorePairLines(FieldHandle first, FieldHandle second)
    {
        int result = DoubleOnlyFirst(IsDoubleLine(first), IsDoubleLine(second));
        if (PatternValue(first) == 3f || PatternValue(second) == 3f)
        {
            return result;
        }
        if (PatternValue(first) == 2f || PatternValue(second) == 2f)
        {
            return result * 1f;
        }
        if (PatternValue(first) == 1f || PatternValue(second) == 1f)
        {
            return result * 0.5f;
        }
        if (PatternValue(first) == 0.5f || PatternValue(second) == 0.5f)
        {
            return result * 0.25f;
        }
        return 0f;
    }

    private static int DoubleOnlySecond(bool first, bool second)
    {
        if (!first && second)
        {
            return -1;
        }
        return 0;
    }

    private static int DoubleOnlyFirst(bool first, bool second)
    {
        if (first && !second)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Both first and second double gives 0, and exactly one of them gives -1. When neither is
    /// double, the third decides: -1 if it is double, otherwise 1.
    /// </summary>
    private static int CombineThreeDoubles(bool first, bool second, bool third)
    {
        if (first && second)
        {
            return 0;
        }
        if (first || second)
        {
            return -1;
        }
        return third ? -1 : 1;
    }

    /// <summary>
    /// With no doubles the result is -1. A single double gives 0 only when it is the third, and two
    /// or three doubles give 1.
    /// </summary>
    private static int ClassifyDoubleLines(bool first, bool second, bool third)
    {
        int count = 0;
        if (first)
        {
            count++;
        }
        if (second)
        {
            count++;
        }
        if (third)
        {
            count++;
        }
        if (count == 0)
        {
            return -1;
        }
        if (count == 1)
        {
            return third ? 0 : -1;
        }
        return 1;
    }
}
