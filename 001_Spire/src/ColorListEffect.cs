/*
 * Keeps a fill flag, an optional three-way state and a list of ColorFormat objects, and moves them
 * between an ElementNode and these fields. WriteTo fills the fields from a node and its child
 * nodes, and __n5feceb66ffc86f38d952786c puts them back onto a node in the order mode, state, then
 * colours. FillColorListEffect, LineColorListEffect, TextFillColorListEffect and
 * TextLineColorListEffect derive from it, and each sets a different Kind.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class ColorListEffect : EffectSerializerBase
{
    /// <summary>
    /// WriteTo always assigns this, unlike ColorState.
    /// </summary>
    internal FillFlag FillMode;

    /// <summary>
    /// Holds one ColorFormat per child node loaded by WriteTo, and they are written back in list
    /// order.
    /// </summary>
    internal ArrayList ColorFormats = new ArrayList();

    /// <summary>
    /// Keeps its previous value when WriteTo gets null or a string that matches no case; the writer
    /// emits nothing for it unless it is First, Second or Third.
    /// </summary>
    internal ColorListState ColorState;

    /// <summary>
    /// Set only by the derived classes' constructors; neither method here reads it.
    /// </summary>
    internal ColorListKind Kind;

    /// <summary>
    /// Loads the fields from node rather than writing to it, taking strings from
    /// __nd4735e3a265e16eee03f5971 and one ColorFormat per child node.
    /// </summary>
    internal override void WriteTo(ElementNode node)
    {
        string value = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 3), "", AnimationEffectCollection.b("", 3));
        // FillMode becomes First only on an exact match; any other string, null included, gives
        // Second.
        if (value == AnimationEffectCollection.b("(:*$20)$.&", 3))
        {
            FillMode = FillFlag.First;
        }
        else
        {
            FillMode = FillFlag.Second;
        }

        value = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 3), "", AnimationEffectCollection.b("", 3));
        // A null result leaves ColorState as it was, so a node without this value keeps any state
        // set earlier.
        if (value != null)
        {
            if (value == AnimationEffectCollection.b("", 3))
            {
                ColorState = ColorListState.First;
            }
            else if (value == AnimationEffectCollection.b("", 3))
            {
                ColorState = ColorListState.Second;
            }
            else if (value == AnimationEffectCollection.b("", 3))
            {
                ColorState = ColorListState.Third;
            }
        }

        // Clearing first makes a repeated load replace the list instead of appending to it; each
        // child gets its own ColorFormat, built with a null slide and filled by aboi.
        ColorFormats.Clear();
        foreach (ElementNode child in node.ChildNodes)
        {
            ColorFormat colorFormat = new ColorFormat((IActiveSlide)null);
            colorFormat.aboi(child);
            ColorFormats.Add(colorFormat);
        }
    }

    /// <summary>
    /// Writes the fields back onto node: first the mode value, then the state value when ColorState
    /// is one of the three cases, then each ColorFormat through abog.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
    {
        string modeValue;
        if (FillMode == FillFlag.First)
        {
            modeValue = AnimationEffectCollection.b("", 8);
        }
        else
        {
            modeValue = AnimationEffectCollection.b("", 8);
        }
        node.bbg(AnimationEffectCollection.b("", 8), "", modeValue, AnimationEffectCollection.b("", 8));

        switch (ColorState)
        {
            case ColorListState.First:
                node.bbg(AnimationEffectCollection.b("", 8), "", AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8));
                break;
            case ColorListState.Second:
                node.bbg(AnimationEffectCollection.b("", 8), "", AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8));
                break;
            case ColorListState.Third:
                node.bbg(AnimationEffectCollection.b("", 8), "", AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8));
                break;
        }

        // Each element is cast to ColorFormat, so any other object placed in ColorFormats throws
        // InvalidCastException here.
        foreach (ColorFormat colorFormat in ColorFormats)
        {
            colorFormat.abog(node, (string)null, AnimationEffectCollection.b("", 8), false);
        }
    }

    public ColorListEffect() { }
}
