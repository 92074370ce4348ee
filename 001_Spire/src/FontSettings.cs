/*
 * Keeps a font override that is read from and written to an ElementNode subtree. It covers the
 * font choice (none, a LocaleFonts set, or a color with a font-collection index), the fill color,
 * extensions and the bold and italic tri-states. The constructor sets defaults and, when given a
 * node, fills them through ReadFontProperties. WriteFontProperties first asks HasFontOverrides and
 * writes nothing while every part is at its default; FontState picks which font branch is written.
 * The three static name tables are built once in the static constructor and shared by every
 * instance.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class FontSettings
{
  private static readonly String[] ColorChoiceNames;
  private static readonly NamedIndexList FontIndexNames;
  private static readonly NamedIndexList TriStateNames;
  internal ColorSchemeMode FontState;
  internal TriState Bold;
  internal TriState Italic;
  internal LocaleFonts LocaleFonts;
  internal ColorFormat TextColor;
  internal FontCollectionIndex FontIndex;
  internal ColorFormat FillColor;
  internal ExtensionList Extensions;
  internal FontSettings(IActiveSlide slide, ElementNode node)
  {
    // Null means no bold or italic value, and HasFontOverrides treats Null on both as nothing to
    // write.
    Bold = TriState.Null;
    Italic = TriState.Null;
    LocaleFonts = new LocaleFonts();
    TextColor = new ColorFormat(slide);
    FillColor = new ColorFormat(slide);
    Extensions = new ExtensionList();
    // A null node skips reading, so an empty instance can be built and filled or written later.
    if (node != null)
    {

      ReadFontProperties(node);

    }
  }

  internal void ReadFontProperties(ElementNode node)
  {
    string namespaceUri = AnimationEffectCollection.b(3929, 2348);
    ElementNode element = node.bbg(AnimationEffectCollection.b(1011, 2153), namespaceUri);
    // A missing element returns before any field changes, so the constructor defaults remain.
    if (element == null)
    {
      return;
    }

    // The lookup takes both entries of ColorChoiceNames; the LocalName tests below then choose the
    // branch for whichever child was found.
    ElementNode child = element.__nd4735e3a265e16eee03f5971(ColorChoiceNames, namespaceUri);
    if (child != null)
    {

      // A child that matches neither name leaves FontState as it was.
      if (child.LocalName == AnimationEffectCollection.b(3929, 2148))
      {

        FontState = ColorSchemeMode.Font;
        LocaleFonts.achz(child);

      }
      else if (child.LocalName == AnimationEffectCollection.b(3929, 2167))
      {

        FontState = ColorSchemeMode.FontReference;
        ReadColorWithIndex(child, TextColor, out FontIndex);

      }

    }
    else
    {

      // With FontState None, HasFontOverrides depends only on the fill, bold and italic values.
      FontState = ColorSchemeMode.None;

    }

    FillColor.abog(element, false);
    Extensions.abtv(element);
    // The int result is cast directly to TriState, so the values from TriStateNames must line up
    // with the TriState members.
    Bold = (TriState)element.bbg(TriStateNames, AnimationEffectCollection.b(3978, 1738), "", -1);
    Italic = (TriState)element.bbg(TriStateNames, AnimationEffectCollection.b(3978, 1738), "", -1);
  }

  internal void WriteFontProperties(ElementNode node)
  {
    string namespaceUri = AnimationEffectCollection.b(363, 2330);

    // Returning here means no element is added at all when nothing differs from the defaults.
    if (!HasFontOverrides())
    {
      return;
    }

    ElementNode element = node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(3929, 2122), namespaceUri);
    // FontState None matches no case, so only the fill, extensions and tri-states are written.
    switch (FontState)
    {

    case ColorSchemeMode.Font:
      LocaleFonts.acia(element, AnimationEffectCollection.b(2245, 2187), namespaceUri);
      break;
    case ColorSchemeMode.FontReference:
      WriteColorWithIndex(element, AnimationEffectCollection.b(2245, 2187), namespaceUri, TextColor, FontIndex);
      break;

    }

    FillColor.abog(element, (string)null, false);
    Extensions.abtu(element);
    element.bbg(TriStateNames, AnimationEffectCollection.b(3978, 1733), "", (int)Bold, -1);
    element.bbg(TriStateNames, AnimationEffectCollection.b(3978, 1733), "", (int)Italic, -1);
  }

  private void ReadColorWithIndex(ElementNode node, ColorFormat color, out FontCollectionIndex index)
  {
    color.abog(node, false);
    // The result is narrowed to byte before the enum cast, so only its low eight bits reach
    // FontIndex.
    index = (FontCollectionIndex)(byte)node.bbg(FontIndexNames, AnimationEffectCollection.b(3456, 1582), "", 0);
  }

  private void WriteColorWithIndex(ElementNode node, String name, String namespaceUri, ColorFormat color, FontCollectionIndex index)
  {
    ElementNode element;
    element = node.__n7902699be42c8a8e46fbbb45(name, namespaceUri);
    color.abog(element, (string)null, false);
    element.bbi(FontIndexNames, AnimationEffectCollection.b(3456, 1578), "", (int)(byte)index);
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal bool HasFontOverrides()
  {
    // The checks stop at the first override found; TextColor, LocaleFonts, FontIndex and
    // Extensions count only through FontState.
    if (FontState != ColorSchemeMode.None)
    {
      return true;
    }

    if (FillColor.ColorTypePptx != ColorType.NotDefined)
    {
      return true;
    }

    if (Bold != TriState.Null)
    {
      return true;
    }

    return Italic != TriState.Null;
  }
  static FontSettings()
  {
    ColorChoiceNames = new String[2];
    ColorChoiceNames[0] = AnimationEffectCollection.b(3929, 2041);
    ColorChoiceNames[1] = AnimationEffectCollection.b(3929, 2026);
    FontIndexNames = new NamedIndexList(AnimationEffectCollection.b(2051, 1588), AnimationEffectCollection.b(3456, 2025) + AnimationEffectCollection.b(3456, 2004), AnimationEffectCollection.b(3456, 1991));
    TriStateNames = new NamedIndexList(-1, AnimationEffectCollection.b(3978, 1910) + AnimationEffectCollection.b(3978, 1886), AnimationEffectCollection.b(3978, 1874));
  }

}
