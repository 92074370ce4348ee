/*
 * Moves a ReferenceKind between the Kind field and a child element named ReferenceElementName. The
 * value is converted through ReferenceAttributeNames, a two-entry name table filled in the static
 * constructor.
 */
using System;
using Spire.Presentation.Collections;

internal class ReferenceElement2
{
  internal ReferenceKind Kind;
  internal static String ReferenceElementName;
  internal static readonly NamedIndexList ReferenceAttributeNames;

  internal void ReadReference(ElementNode node)
  {
    node = node.bbg(ReferenceElementName, node.NamespaceURI);

    // The int from bbg is cast to ReferenceKind without a range check. 0 is passed as the last
    // argument here and in the write.
    Kind = (ReferenceKind)node.bbg(ReferenceAttributeNames, AnimationEffectCollection.b("", 752), "", 0);
  }

  internal void WriteReference(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(ReferenceElementName, node.NamespaceURI);

    node.bbg(ReferenceAttributeNames, AnimationEffectCollection.b("", 368), "", (int)Kind, 0);
  }
  static ReferenceElement2()
  {
    ReferenceElementName = AnimationEffectCollection.b("", 1242);
    String[] names;

    names = new String[2];
    names[0] = AnimationEffectCollection.b("", 1246);
    names[1] = AnimationEffectCollection.b("", 1229);
    ReferenceAttributeNames = new NamedIndexList(names);
  }
}
