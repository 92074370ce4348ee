/*
 * Holds a fill style whose Clone returns a shallow memberwise copy.
 */
using Spire.Presentation;

internal sealed class SurfaceChartCopy : FillStyleBase
{
  public SurfaceChartCopy()
  {
  }

  internal SurfaceChartCopy Clone()
  {
    return (SurfaceChartCopy) this.MemberwiseClone();
  }
}
