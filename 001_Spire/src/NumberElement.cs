/*
 * Reads an Int32 Count from a child element named NumberElementName in the parent's namespace and
 * writes it back under that same name. Count is 0 until ReadCount runs.
 */
using System;
using Spire.Presentation.Collections;

internal class NumberElement
{
  internal Int32 Count;
  internal static String NumberElementName;

  internal void ReadCount(ElementNode node)
  {
    node = node.bbg(NumberElementName, node.NamespaceURI);

    Count = node.bbi(AnimationEffectCollection.b("", 366), "", 0);
  }

  internal void WriteCount(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(NumberElementName, node.NamespaceURI);

    node.bbg(AnimationEffectCollection.b("", 29), "", Count);
  }
  static NumberElement()
  {
    NumberElementName = AnimationEffectCollection.b("", 1226);
  }
}
