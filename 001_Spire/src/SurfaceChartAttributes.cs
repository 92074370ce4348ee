/*
 * Loads and saves one integer held as an attribute on a child element, which Save appends and Load
 * finds by the same static tag.
 */
using Spire.Presentation.Collections;

internal class SurfaceChartAttributes
{
  internal int attributeIndex;
  internal static string surfaceChartTag = AnimationEffectCollection.b("", 4);

  internal void Load(ElementNode element)
  {
    element = element.SelectChild(SurfaceChartAttributes.surfaceChartTag, element.NamespaceURI);
    this.attributeIndex = element.GetIntAttribute(AnimationEffectCollection.b("", 11), "", 0);
  }

  internal void Save(ElementNode element)
  {
    int num = 7;
    element = element.AppendElement(SurfaceChartAttributes.surfaceChartTag, element.NamespaceURI);
    element.SetAttribute(AnimationEffectCollection.b("", num), "", this.attributeIndex);
  }
}
