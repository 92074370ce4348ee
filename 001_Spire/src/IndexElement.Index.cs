/*
 * Reads and writes one Int32 Index through a child element named IndexElementName in the parent's
 * namespace. The read passes 0 to bbi as its last argument.
 */
using System;
using S = Spire.Presentation.Collections.AnimationEffectCollection;

internal partial class IndexElement
{
  internal Int32 Index;
  internal static String IndexElementName;

  internal void ReadIndex(ElementNode node)
  {
    node = node.bbg(IndexElementName, node.NamespaceURI);
    Index = node.bbi(S.b("", 313), "", 0);

  }

  internal void WriteIndex(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(IndexElementName, node.NamespaceURI);

    node.bbg(S.b("", 1513), "", Index);
  }
  static IndexElement()
  {
    IndexElementName = S.b("", 2475);
  }
}
