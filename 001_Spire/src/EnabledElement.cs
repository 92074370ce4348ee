/*
 * Holds one boolean flag and moves it between an ElementNode tree and the Enabled field. Reading
 * descends into a child named EnabledElementName in the parent's namespace; writing passes that
 * same name to __n7902699be42c8a8e46fbbb45.
 */
using System;
using Spire.Presentation.Collections;

internal class EnabledElement
{
  /// <summary>
  /// Starts true, so an instance that is never read still writes true.
  /// </summary>
  internal Boolean Enabled = true;
  internal static String EnabledElementName;

  internal void ReadEnabled(ElementNode node)
  {
    node = node.bbg(EnabledElementName, node.NamespaceURI);
    Enabled = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 664), "", true);
  }

  internal void WriteEnabled(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(EnabledElementName, node.NamespaceURI);

    node.bbg(AnimationEffectCollection.b("", 368), "", Enabled);
  }
  static EnabledElement()
  {
    EnabledElementName = AnimationEffectCollection.b("", 47);
  }
}
