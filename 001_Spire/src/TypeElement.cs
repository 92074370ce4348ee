/*
 * Reads and writes a TypeValue Kind through a child named TypeElementName, converting through
 * TypeValues, whose three names each begin with that element name.
 */
using System;
using Spire.Presentation.Collections;

internal class TypeElement
{
  internal TypeValue Kind;
  internal static String TypeElementName;
  internal static readonly NamedIndexList TypeValues;

  internal void ReadKind(ElementNode node)
  {
    node = node.bbg(TypeElementName, node.NamespaceURI);

    // The read passes 0 as its last argument and casts the int result directly to TypeValue, so
    // the order of TypeValues must match that enum.
    Kind = (TypeValue)node.bbg(TypeValues, AnimationEffectCollection.b("", 503), "", 0);
  }

  internal void WriteKind(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(TypeElementName, node.NamespaceURI);

    node.bbi(TypeValues, AnimationEffectCollection.b("", 300), "", (int)Kind);
  }

  static TypeElement()
  {
    TypeElementName = AnimationEffectCollection.b("", 223);

    TypeValues = new NamedIndexList(AnimationEffectCollection.b("", 223) + AnimationEffectCollection.b("", 811), AnimationEffectCollection.b("", 223) + AnimationEffectCollection.b("", 815), AnimationEffectCollection.b("", 223) + AnimationEffectCollection.b("", 473));
  }
}
