/*
 * Reads and writes a surface 3D chart element with optional view properties, a series list, an
 * optional flag setting and one retained child node. ReadXml fills these fields from a node.
 * WriteXml appends a new element and writes them in a different order. GetChartType reports the
 * no-color variant when the flag is set, and ApplyChartType sets the flag for that variant.
 */
using System.Runtime.CompilerServices;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class Surface3DChartPart : ChartPartBase
{
  internal const string SurfaceChartElementName = "surface3DChart";
  internal SurfaceViewPart ViewProperties;
  internal ElementNode chartElement;
  internal FlagAttributeCodec SurfaceSettings;

  internal override void ReadXml(ElementNode A_0)
  {
    int AValue1_1 = 7;
    base.ReadXml(A_0);
    if (A_0.SelectChild(SurfaceViewPart.ElementName, A_0.NamespaceURI) != null)
    {
      this.ViewProperties = new SurfaceViewPart();
      this.ViewProperties.ReadXml(A_0);
    }
    this.chartElement = A_0.SelectChild(AnimationEffectCollection.b("", AValue1_1), A_0.NamespaceURI);
    // Cleared first so that reading into an existing part replaces its series instead of adding to
    // them.
    this.SeriesList.Clear();
    ElementNode[] chartSerAxNode = A_0.SelectChildren(SurfaceSeriesPart.SlideElementName, A_0.NamespaceURI);
    foreach (ElementNode node in chartSerAxNode)
    {
      SurfaceSeriesPart series = new SurfaceSeriesPart();
      series.ReadXml(node);
      // Each series read here holds a back-reference to this part.
      series.BuildListField = this;
      this.SeriesList.Add(series);
    }
    if (A_0.SelectChild(FlagAttributeCodec.AttributeName, A_0.NamespaceURI) != null)
    {
      this.SurfaceSettings = new FlagAttributeCodec();
      this.SurfaceSettings.ReadFlag(A_0);
    }
  }

  internal override void WriteXml(ElementNode A_0)
  {
    int num1 = 6;
    // A_0 is rebound to the new child element, so everything below is written inside it rather
    // than into the caller's node.
    A_0 = A_0.AppendElement(AnimationEffectCollection.b("", num1), A_0.NamespaceURI);
    base.WriteXml(A_0);
    if (this.SurfaceSettings != null)
      this.SurfaceSettings.WriteFlag(A_0);
    foreach (SurfaceSeriesPart series in this.SeriesList)
      series.WriteXml(A_0);
    if (this.ViewProperties != null)
      this.ViewProperties.WriteXml(A_0);
    // Writing needs exactly three axis ids, or a ProcessingException is thrown before the retained
    // child is appended.
    if (this.AxisIdList.Count != 3)
      throw new ProcessingException(AnimationEffectCollection.b("", num1));
    // The child node kept by ReadXml is appended last, after all generated content.
    if (this.chartElement != null)
      A_0.AppendChild(this.chartElement);
  }

  internal override AnimationNodeBase AddSeries()
  {
    SurfaceSeriesPart series = new SurfaceSeriesPart();
    this.SeriesList.Add(series);
    return series;
  }

  internal override ChartType GetChartType()
  {
    if (this.SurfaceSettings != null && this.SurfaceSettings.flag)
      return ChartType.Surface3DNoColor;
    return ChartType.Surface3D;
  }

  internal override void ApplyChartType(
    ChartType A_0,
    EffectCollectionSerializer A_1)
  {
    // Only the no-color type creates the flag setting; any other type leaves SurfaceSettings as it
    // was.
    if (A_0 == ChartType.Surface3DNoColor)
    {
      this.SurfaceSettings = new FlagAttributeCodec()
      {
        flag = true
      };
    }
  }

  [SpecialName]
  internal override bool IsThreeDimensional() => true;
}
