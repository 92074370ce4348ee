using Spire.Presentation.Collections;

internal class SurfaceChartAttributes
{
  internal int attributeIndex;
  internal static string surfaceChartTag = AnimationEffectCollection.b("", 4);

  internal void Load(ElementNode A_0)
  {
    A_0 = A_0.SelectChild(SurfaceChartAttributes.surfaceChartTag, A_0.NamespaceURI);
    this.attributeIndex = A_0.GetIntAttribute(AnimationEffectCollection.b("", 11), "", 0);
  }

  internal void Save(ElementNode A_0)
  {
    int num = 7;
    A_0 = A_0.AppendElement(SurfaceChartAttributes.surfaceChartTag, A_0.NamespaceURI);
    A_0.SetAttribute(AnimationEffectCollection.b("", num), "", this.attributeIndex);
  }
}
