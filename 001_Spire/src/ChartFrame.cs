/*
 * A chart frame that owns one fill and one border format, both built on the same layout, and
 * exposes each through an internal accessor and a public view.
 */
using System.Drawing;

internal class ChartFrame : ChartObject
{
  private BrushFactory2 fill;
  private LineFormat border;

  internal ChartFrame(PrintLayout layout)
  {
    this.border = new LineFormat(layout, EffectKind3.Border);
    this.fill = new BrushFactory2(layout, this, RenderStage.Background);
    // Both the fill and the border start with FrameKind.Solid and Color.Empty.
    this.fill.__n5feceb66ffc86f38d952786c(FrameKind.Solid);
    this.fill.__n6b86b273ff34fce19d6b804e(Color.Empty);
    this.border.State(FrameKind.Solid);
    this.border.__n5feceb66ffc86f38d952786c(Color.Empty);
  }

  internal LineFormat Border() => this.border;

  public ChartElement BorderView() => this.border;

  internal BrushFactory2 Fill() => this.fill;

  public BrushOwner FillView() => this.fill;
}
