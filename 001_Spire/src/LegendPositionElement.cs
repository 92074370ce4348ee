/*
 * Maps a chart legend position between an ElementNode tree and the Position field, converting
 * through LegendPositionValues. Each of that table's five names is built with the element name as
 * a prefix.
 */
using System;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal class LegendPositionElement
{
  internal ChartLegendPositionType Position;
  internal static String LegendPositionElementName;
  internal static readonly NamedIndexList LegendPositionValues;

  internal LegendPositionElement()
  {
    // A new instance defaults to Right before any read, so writing without reading stores Right.
    Position = ChartLegendPositionType.@Right;
  }

  internal void ReadPosition(ElementNode node)
  {
    node = node.bbg(LegendPositionElementName, node.NamespaceURI);
    // The read passes 2 as its last argument and casts the int result directly to
    // ChartLegendPositionType. The order of LegendPositionValues must therefore match that enum.
    Position = (ChartLegendPositionType)node.bbg(LegendPositionValues, AnimationEffectCollection.b("", 373), "", 2);
  }

  internal void WritePosition(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(LegendPositionElementName, node.NamespaceURI);

    node.bbi(LegendPositionValues, AnimationEffectCollection.b("", 1557), "", (int)Position);
  }
  static LegendPositionElement()
  {
    LegendPositionElementName = AnimationEffectCollection.b("", 2128);

    LegendPositionValues = new NamedIndexList(AnimationEffectCollection.b("", 2128) + AnimationEffectCollection.b("", 2224), AnimationEffectCollection.b("", 2128) + AnimationEffectCollection.b("", 1568), AnimationEffectCollection.b("", 2128) + AnimationEffectCollection.b("", 2118), AnimationEffectCollection.b("", 2128) + AnimationEffectCollection.b("", 1088), AnimationEffectCollection.b("", 2128) + AnimationEffectCollection.b("", 1573));
  }
}
