/*
 * Keeps one float in Value, read from and written to a child named FloatElementName in the
 * parent's namespace.
 */
using System;
using Spire.Presentation.Collections;

internal class FloatElement
{
  /// <summary>
  /// Stays 0 until ReadValue runs; the write call passes 0f alongside Value.
  /// </summary>
  internal float Value;
  internal static String FloatElementName;

  internal void ReadValue(ElementNode node)
  {
    node = node.bbg(FloatElementName, node.NamespaceURI);

    Value = node.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", 704), "", 0f);
  }

  internal void WriteValue(ElementNode node)
  {
    node = node.__n7902699be42c8a8e46fbbb45(FloatElementName, node.NamespaceURI);

    node.bbi(AnimationEffectCollection.b("", 29), "", Value, 0f);
  }
  static FloatElement()
  {
    FloatElementName = AnimationEffectCollection.b("", 1017);
  }
}
