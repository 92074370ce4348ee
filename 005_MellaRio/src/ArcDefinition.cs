/*
 * Holds an arc's four bounds, horizontal and vertical spacing, dimension pair and an enabled flag.
 * The values come either as numbers, or as strings that the second constructor resolves through
 * WorkbookModel.ParseReference against one stencil dictionary and instance list.
 */
using System.Collections;

internal class ArcDefinition {
    public bool Enabled;
    public long LeftBound;
    public long TopBound;
    public long RightBound;
    public long BottomBound;

    public long HorizontalSpacing;
    public long VerticalSpacing;
    public FieldPair Dimensions;

    /// <summary>
    /// Stores the given numbers unchanged and wraps the two dimension values in a new FieldPair.
    /// </summary>
    public ArcDefinition(
        bool enabled,
        long leftBound, long topBound, long rightBound, long bottomBound,
        long horizontalSpacing, long verticalSpacing,
        long firstDimension, long secondDimension
    ) {
        this.Enabled = enabled;
        this.LeftBound = leftBound;
        this.TopBound = topBound;
        this.RightBound = rightBound;
        this.BottomBound = bottomBound;
        this.HorizontalSpacing = horizontalSpacing;
        this.VerticalSpacing = verticalSpacing;
        this.Dimensions = new FieldPair(firstDimension, secondDimension);
    }

    /// <summary>
    /// Every bound and spacing string goes to WorkbookModel.ParseReference with the stencil and
    /// instances. The dimension strings go to the FieldPair constructor with the same pair, so all
    /// values resolve against one context.
    /// </summary>
    public ArcDefinition(
        bool enabled,
        string leftBound, string topBound, string rightBound, string bottomBound,
        string horizontalSpacing, string verticalSpacing,
        string firstDimension, string secondDimension,
        IDictionary stencil, ArrayList instances
    ) {
        this.Enabled = enabled;
        this.LeftBound = WorkbookModel.ParseReference(leftBound, stencil, instances);
        this.TopBound = WorkbookModel.ParseReference(topBound, stencil, instances);
        this.RightBound = WorkbookModel.ParseReference(rightBound, stencil, instances);
        this.BottomBound = WorkbookModel.ParseReference(bottomBound, stencil, instances);
        this.HorizontalSpacing = WorkbookModel.ParseReference(horizontalSpacing, stencil, instances);
        this.VerticalSpacing = WorkbookModel.ParseReference(verticalSpacing, stencil, instances);
        this.Dimensions = new FieldPair(firstDimension, secondDimension, stencil, instances);
    }
}
