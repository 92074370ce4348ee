internal partial class FontRendererFactory {
  public static FontRenderer CreateRenderer(RenderMode mode, System.Drawing.Font font) {
    // Only Alternative picks ChartDataSource; any other mode falls through to ChartModel2.
    if (mode == RenderMode.Alternative) {
      return new ChartDataSource(font);
    }
    return new ChartModel2(font);
  }
}
