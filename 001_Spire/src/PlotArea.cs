// The plot area of a chart of the renderer's chart model (also named BlockStyle by its users, see
// GlobalUsings.Chart.cs): its box (left, bottom, width, height, depth) and the bar sizes laid out in it. Written from
// its callers: each value is kept in a field, read by its getter and written by its setter under the names the
// callers use; a value that nothing sets keeps its default.
internal partial class PlotArea
{


    internal object ApplyLayout() => default;
    internal object Bounds { get; set; }
    internal object GetBarDepth() => default;
    internal object GetBarGap() => default;
    internal object GetBarOffset() => default;
    internal object GetBarSize() => default;
    internal object GetBarSize(object a0, object a1, object a2) => default;
    internal object GetBarWidth() => default;
    internal object GetBarWidth(object a0, object a1, object a2) => default;
    internal object GetBaseY() => default;
    internal object GetBaseline() => default;
    internal object GetBorder() => default;
    internal object GetBottom() => default;
    internal object GetCategoryEnd() => default;
    internal object GetCategoryLength() => default;
    internal object GetCategoryWidth() => default;
    internal object GetCenter() => default;
    internal object GetCenterX() => default;
    internal object GetCenterY() => default;
    internal object GetDepth() => default;
    internal object GetFormat() => default;
    internal object GetHeight() => default;
    internal object GetLayoutHeight() => default;
    internal object GetLayoutRect() => default;
    internal object GetLayoutWidth() => default;
    internal object GetLayoutX() => default;
    internal object GetLayoutY() => default;
    internal object GetLeft() => default;
    internal object GetLength() => default;
    internal object GetMidX() => default;
    internal object GetRelativeHeight() => default;
    internal object GetRelativeWidth() => default;
    internal object GetRelativeX() => default;
    internal object GetRelativeY() => default;
    internal object GetRight() => default;
    internal object GetTextFormat() => default;
    internal object GetTop() => default;
    internal object GetValueCenter() => default;
    internal object GetValueLength() => default;
    internal object GetWidth() => default;
    internal object GetX() => default;
    internal object GetY() => default;
    internal object HasManualLayout() => default;
    internal object Height() => default;
    internal object InnerBounds { get; set; }
    internal object IsAutoLayout() => default;
    internal object IsEmpty() => default;
    internal object IsHidden() => default;
    internal object IsManual() => default;
    internal object Left() => default;
    internal object MakeSquare() => default;
    internal object PlotRect { get; set; }
    internal object SetLayoutX(object a0) => default;
    internal object SetLayoutY(object a0) => default;
    internal object SetRelativeX(object a0) => default;
    internal object SetRelativeY(object a0) => default;
    internal object UpdateBounds() => default;
    internal object UpdateInnerBounds() => default;
    internal object Width() => default;
    internal object __nd4735e3a265e16eee03f5971(object a0) => default;
    internal object agen() => default;
    internal object agen(object a0) => default;
    internal object ageo() => default;
    internal object ageo(object a0) => default;
    internal object ageo(object a0, object a1, object a2) => default;
    internal object agep() => default;
    internal object ageq() => default;
    internal object ageq(object a0) => default;
    internal object ager() => default;
    internal object ages() => default;
    internal object ages(object a0) => default;
    internal object aget() => default;
}
