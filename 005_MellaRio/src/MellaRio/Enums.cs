using System;

namespace MellaRio
{
    /// <summary>
    /// No values are given, so members are 0 to 3 in declaration order. Reordering them changes
    /// their numbers.
    /// </summary>
    public enum TickLabelPositionType
    {
        TickLabelPositionNone,
        TickLabelPositionLow,
        TickLabelPositionHigh,
        TickLabelPositionNextToAxis
    }

    /// <summary>
    /// Values are implicit, 0 to 3 in declaration order.
    /// </summary>
    public enum TickMarkType
    {
        TickMarkNone,
        TickMarkInside,
        TickMarkOutside,
        TickMarkCross
    }

    /// <summary>
    /// Numbering starts at 1, so default(TopBottomType), which is 0, is not a named member.
    /// </summary>
    public enum TopBottomType
    {
        Top = 1,

        Bottom = 2,

        TopPercent = 3,

        BottomPercent = 4,
    }

    public enum TopFormatType
    {
        Straight = 0,
        Sharp = 1,
        Trunc = 2
    }

    /// <summary>
    /// The values are explicit and not in declaration order. Polynomial is 0 and is the default,
    /// and Linear is 5.
    /// </summary>
    public enum TrendLineType
    {

        Exponential = 1,
        Linear = 5,
        Logarithmic = 2,
        Moving_Average = 4,
        Polynomial = 0,
        Power = 3
    }

    /// <summary>
    /// Exception is 0, so an unset value means Exception.
    /// </summary>
    public enum UnknownVariableAction
    {
        Exception = 0,

        Skip = 1,

        ReplaceBlank = 2,
    }

    /// <summary>
    /// Each operator uses Formula1. Only Between and NotBetween also use Formula2.
    /// </summary>
    public enum ValidationComparisonOperator
    {
        /// <summary>
        /// Value is between specified Formula1 and Formula2.
        /// </summary>
        Between = 0,

        /// <summary>
        /// Value is not between specified Formula1 and Formula2.
        /// </summary>
        NotBetween = 1,

        /// <summary>
        /// Value is equal to specified Formula1.
        /// </summary>
        Equal = 2,

        /// <summary>
        /// Value is not equal to specified Formula1.
        /// </summary>
        NotEqual = 3,

        /// <summary>
        /// Value is greater than specified Formula1.
        /// </summary>
        Greater = 4,

        /// <summary>
        /// Value is less than specified Formula1.
        /// </summary>
        Less = 5,

        /// <summary>
        /// Value is greater than or equal to specified Formula1.
        /// </summary>
        GreaterOrEqual = 6,

        /// <summary>
        /// Value is less than or equal to specified Formula1.
        /// </summary>
        LessOrEqual = 7,
    }

    /// <summary>
    /// DetectDataType is 0 and is the default.
    /// </summary>
    public enum VariableTypeAction
    {
        DetectDataType = 0,
        DetectNumberFormat = 1,
        None = 2,
    }

    public enum VerticalAlignType
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }

    /// <summary>
    /// Normal is 0 and is the default.
    /// </summary>
    public enum ViewMode
    {
        Normal = 0,
        Preview = 1,
        Layout = 2
    }

    /// <summary>
    /// Visible is 0, so an unset value means a visible sheet.
    /// </summary>
    public enum WorksheetVisibility
    {
        Visible = 0,
        Hidden = 1,
        StrongHidden = 2,
    }

    /// <summary>
    /// None is 0 and is the default join.
    /// </summary>
    public enum XLSXBorderJoinType
    {
        None = 0,
        Round = 1,
        Bevel = 2,
        Mitter = 3
    }

    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    public enum XLSXChartPrespectiveType
    {
        None = 0,
        DiagonalUpperRight = 1,
        DiagonalLowerRight = 2,
        DiagonalUpperLeft = 3,
        DiagonalLowerLeft = 4,
        Below = 5,
    }

    /// <summary>
    /// The values run 0 to 14 in alphabetical order of the names, ignoring case. Inserting a member
    /// means renumbering the members after it.
    /// </summary>
    public enum XLSXPivotItemType
    {
        Average = 0,
        blank = 1,
        count = 2,
        countA = 3,
        data = 4,
        defaults = 5,
        grand = 6,
        Max = 7,
        Min = 8,
        product = 9,
        stdDev = 10,
        stdDevP = 11,
        Sum = 12,
        Var = 13,
        varP = 14,
    }
}
