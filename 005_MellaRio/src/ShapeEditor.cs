/*
 * Two comparers order chart items by GetOrder and break ties by GetIndex, and ShapeEditor wraps a
 * ShapeModel built from a series source with per-shape editing state. Most accessors are plain
 * field reads and writes, and the explicit IShapeEditor members forward to the public ones. The
 * derived checks (readiness, editability, navigation, selection size, rotation step) combine these
 * flags with the model's formats, font and element, and with the Rotation field. Dispose releases
 * the model and each child label once; the finalizer only marks the editor disposed.
 */
using System.Collections;
using System.Drawing;
using System;

/// <summary>
/// Sorts ChartData ascending by GetOrder, then by GetIndex, so equal orders keep a stable
/// index-based sequence.
/// </summary>
class AuhOrderComparer : IComparer
{
  public int Compare(
    object x,
    object y)
  {
    // Both arguments must be ChartData: any other type throws InvalidCastException, and null fails
    // at the first GetOrder call.
    ChartData first = (ChartData) x;
    ChartData second = (ChartData) y;
    if (first.GetOrder() > second.GetOrder())
      return 1;
    if (first.GetOrder() == second.GetOrder())
    {
      if (first.GetIndex() < second.GetIndex())
        return -1;
      if (first.GetIndex() > second.GetIndex())
        return 1;
      return 0;
    }
    // Reached only when first's order is lower, so it sorts earlier.
    return -1;
  }
}

/// <summary>
/// Same ordering as AuhOrderComparer, applied to PointFormat: for orders 2 and 2 with indexes 5 and
/// 3, the result is 1.
/// </summary>
class PointFormatOrderComparer : IComparer
{
  public int Compare(
    object x,
    object y)
  {
    PointFormat first = (PointFormat) x;
    PointFormat second = (PointFormat) y;
    if (first.GetOrder() > second.GetOrder())
      return 1;
    if (first.GetOrder() == second.GetOrder())
    {
      if (first.GetIndex() < second.GetIndex())
        return -1;
      if (first.GetIndex() > second.GetIndex())
        return 1;
      return 0;
    }
    return -1;
  }
}

internal partial class ShapeEditor : IShapeEditor
{
  private const double RotationTolerance = 0.008697830681563268;

  private ShapeModel model;
  private bool locked;
  private bool dirty;
  private bool selected;
  private bool hovered;
  private bool enabled;
  private bool visible;
  private bool interactive = true;
  private string caption = "";
  private ChildCollection children = new ChildCollection();
  private EditMode mode;
  private LevelCodeB tool;
  private int zOrder;
  private AnchorKind anchor;
  private AnchorKind pivot;
  private bool busy;
  private string label;
  internal RectangleF Bounds;
  internal RectangleF ClipBounds;
  internal RectangleF DirtyBounds;
  internal PointF Origin = PointF.Empty;
  internal PointF Cursor = PointF.Empty;
  internal PointF Offset = PointF.Empty;
  internal double Rotation;
  internal bool IsSnapped;
  private bool disposed;

  /// <summary>
  /// Starts every state flag off and both anchors at Center; interactive keeps its true initializer
  /// and caption stays empty.
  /// </summary>
  internal ShapeEditor(SeriesSource source, object data, BrushKind brushKind)
  {
    this.model = new ShapeModel(source, data, brushKind);
    this.locked = false;
    this.dirty = false;
    this.selected = false;
    this.hovered = false;
    this.enabled = false;
    this.visible = false;
    this.mode = EditMode.Normal;
    this.tool = LevelCodeB.None;
    this.zOrder = 0;
    this.anchor = AnchorKind.Center;
    this.pivot = AnchorKind.Center;
    this.label = null;
    this.children = new ChildCollection();
  }

  internal ShapeModel GetModel() => this.model;

  public WorksheetShapeBase GetHost() => this.model;

  WorksheetShapeBase IShapeEditor.GetHost() => this.GetHost();

  /// <summary>
  /// A non-empty label is enough; otherwise any one of visible, hovered, or a fill, font or line
  /// format makes the editor ready.
  /// </summary>
  internal bool IsReady()
  {
    if (this.GetLabel() != null && this.GetLabel().Length > 0)
      return true;
    return this.GetVisible() || this.HasFillFormat() || this.GetHovered() || this.HasFontFormat() || this.HasLineFormat();
  }

  bool IShapeEditor.GetDirty() => this.dirty;

  public void SetDirty(bool value) => this.dirty = value;

  void IShapeEditor.SetDirty(bool value) => this.SetDirty(value);

  public bool GetSelected() => this.selected;

  bool IShapeEditor.GetSelected() => this.GetSelected();

  public void SetSelected(bool value) => this.selected = value;

  void IShapeEditor.SetSelected(bool value) => this.SetSelected(value);

  public bool GetHovered() => this.hovered;

  bool IShapeEditor.GetHovered() => this.GetHovered();

  public void SetHovered(bool value) => this.hovered = value;

  void IShapeEditor.SetHovered(bool value) => this.SetHovered(value);

  bool IShapeEditor.GetEnabled() => this.enabled;

  public void SetEnabled(bool value) => this.enabled = value;

  void IShapeEditor.SetEnabled(bool value) => this.SetEnabled(value);

  bool IShapeEditor.GetLocked() => this.locked;

  public void SetLocked(bool value) => this.locked = value;

  void IShapeEditor.SetLocked(bool value) => this.SetLocked(value);

  public bool GetVisible() => this.visible;

  bool IShapeEditor.GetVisible() => this.GetVisible();

  public void SetVisible(bool value) => this.visible = value;

  void IShapeEditor.SetVisible(bool value) => this.SetVisible(value);

  /// <summary>
  /// Reports Disabled whenever the model is not both selectable and movable, whatever mode was
  /// stored through SetMode.
  /// </summary>
  EditMode IShapeEditor.GetMode()
  {
    if (!(this.model.IsSelectable() && this.model.IsMovable()))
      return EditMode.Disabled;
    return this.mode;
  }

  public void SetMode(EditMode value) => this.mode = value;

  public LevelCodeB GetTool() => this.tool;

  LevelCodeB IShapeEditor.GetTool() => this.GetTool();

  public void SetTool(LevelCodeB value) => this.tool = value;

  int IShapeEditor.GetZOrder() => this.zOrder;

  public void SetZOrder(int value) => this.zOrder = value;

  public AnchorKind GetAnchor() => this.anchor;

  AnchorKind IShapeEditor.GetAnchor() => this.GetAnchor();

  public void SetAnchor(AnchorKind value) => this.anchor = value;

  AnchorKind IShapeEditor.GetPivot() => this.pivot;

  public void SetPivot(AnchorKind value) => this.pivot = value;

  string IShapeEditor.GetCaption() => this.caption;

  public void SetCaption(string value) => this.caption = value;

  public bool GetInteractive() => this.interactive;

  bool IShapeEditor.GetInteractive() => this.GetInteractive();

  public void SetInteractive(bool value) => this.interactive = value;

  void IShapeEditor.SetInteractive(bool value) => this.SetInteractive(value);

  bool IShapeEditor.GetBusy() => this.busy;

  public void SetBusy(bool value) => this.busy = value;

  void IShapeEditor.SetBusy(bool value) => this.SetBusy(value);

  public string GetLabel() => this.label;

  string IShapeEditor.GetLabel() => this.GetLabel();

  public void SetLabel(string value) => this.label = value;

  /// <summary>
  /// Checks label, then explicit formats, then the point format: the element itself if it is a
  /// PointFormat, or its group's format for a ChartElement2.
  /// </summary>
  internal bool CanEdit()
  {
    if (this.GetLabel() != null && this.GetLabel() != "")
      return true;
    if (this.HasFontFormat() || this.HasFillFormat() || this.HasLineFormat())
      return true;
    PointFormat format = null;
    if (this.model.GetElement() is PointFormat)
      format = (PointFormat) this.model.GetElement();
    else if (this.model.GetElement() is ChartElement2)
      format = ((ChartElement2) this.model.GetElement()).GetGroup().GetFormat();
    // A fill counts only while hovered, and a border only while visible.
    if (format != null && format.HasFill() && this.GetHovered())
      return true;
    return format != null && format.HasBorder() && this.GetVisible();
  }

  public ChildList GetChildren() => this.children;

  ChildList IShapeEditor.GetChildren() => this.GetChildren();

  internal bool HasChildren() => this.children.Count > 0;

  /// <summary>
  /// True only when a font format is the sole reason the editor could be edited: no fill or line
  /// format, and neither point-format case from CanEdit applies. The label is not checked here.
  /// </summary>
  internal bool HasNavigableTarget()
  {
    if (!this.HasFontFormat())
      return false;
    if (this.HasFillFormat() || this.HasLineFormat())
      return false;
    PointFormat format = null;
    if (this.model.GetElement() is PointFormat)
      format = (PointFormat) this.model.GetElement();
    else if (this.model.GetElement() is ChartElement2)
      format = ((ChartElement2) this.model.GetElement()).GetGroup().GetFormat();
    if (format != null && format.HasFill() && this.GetHovered())
      return false;
    return !(format != null && format.HasBorder() && this.GetVisible());
  }

  /// <summary>
  /// Returns the fixed 27 when no point format is found or it has a marker; otherwise the size
  /// comes from the text height.
  /// </summary>
  internal int GetSelectionIndex()
  {
    PointFormat format = null;
    if (this.model.GetElement() is PointFormat)
      format = (PointFormat) this.model.GetElement();
    else if (this.model.GetElement() is ChartElement2)
      format = ((ChartElement2) this.model.GetElement()).GetGroup().GetFormat();
    if (format == null || format.HasMarker())
      return 27;
    return this.ComputeMarkerWidth();
  }

  /// <summary>
  /// Gives 0 without a font. With font size 10 and text height 20, 20 × 0.465 = 9.3 gives 9; a
  /// height of 5 gives about 2.3, which is raised to the minimum of 3.
  /// </summary>
  private int ComputeMarkerWidth()
  {
    if (this.GetModel().GetFont() == null)
      return 0;
    float factor = this.GetModel().GetFont().Size <= 6f ? 0.6f : 0.465f;
    int width = ChartRenderer.RoundHalfUp(this.GetModel().GetTextHeight() * factor);
    return width >= 3 ? width : 3;
  }

  /// <summary>
  /// Rounded text height, or 0 when the model has no font.
  /// </summary>
  internal int GetScale() => this.GetModel().GetFont() == null ? 0 : ChartRenderer.RoundHalfUp(this.GetModel().GetTextHeight());

  /// <summary>
  /// Open range from -3π/2 to -π/2.
  /// </summary>
  internal bool IsRotationInLowerLeft() => this.Rotation > -4.71238898038469 && this.Rotation < -1.5707963267948966;

  /// <summary>
  /// &amp;&amp; binds tighter than ||, so this is (tolerance &gt; Rotation &gt; -π) or (Rotation
  /// below -2π plus the tolerance).
  /// </summary>
  internal bool IsRotationNearZero() => this.Rotation < RotationTolerance && this.Rotation > -Math.PI || this.Rotation < -2.0 * Math.PI + RotationTolerance;

  /// <summary>
  /// Combines the two range tests: 0 gives 2, 1.0 gives 1, -2.0 matches both and gives 3, and -4.0
  /// is only in the lower-left range and gives 4.
  /// </summary>
  internal int GetRotationStep()
  {
    if (!this.IsRotationInLowerLeft() && !this.IsRotationNearZero())
      return 1;
    if (!this.IsRotationInLowerLeft())
      return 2;
    if (!this.IsRotationNearZero())
      return 4;
    return 3;
  }

  /// <summary>
  /// Passes false, so managed members are not touched during finalization and only the disposed
  /// flag is set.
  /// </summary>
  ~ShapeEditor()
  {
    this.Dispose11(false);
  }

  /// <summary>
  /// Suppressing finalization after a full dispose stops the finalizer from running the teardown
  /// again.
  /// </summary>
  public void Dispose()
  {
    this.Dispose11(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The disposed flag makes repeated calls no-ops; null children are skipped while each remaining
  /// label is disposed.
  /// </summary>
  protected virtual void Dispose11(bool disposing)
  {
    if (this.disposed)
      return;
    if (disposing)
    {
      if (this.model != null)
        this.model.Dispose();
      if (this.children != null)
      {
        for (int index = 0; index < this.children.Count; index++)
        {
          TextLabel3 item = this.children.GetItem(index);
          if (item != null)
            item.Dispose();
        }
      }
    }
    this.disposed = true;
  }
}
