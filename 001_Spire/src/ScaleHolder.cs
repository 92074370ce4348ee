/*
 * Holds a float whose child element is chosen by one of four Quadrant kinds. The constructor picks
 * ValueName from the kind, and reads and writes go through an attribute of that element.
 */
using Spire.Presentation.Collections;

internal class ScaleHolder
{
    internal readonly Quadrant Kind;

    internal string ValueName;

    /// <summary>
    /// NaN marks an unset scale: it is the initial value, the default on read and the extra
    /// argument on write. Test for it with float.IsNaN, because NaN never equals itself.
    /// </summary>
    internal float Scale = float.NaN;

    /// <summary>
    /// A Quadrant outside the four cases leaves ValueName null.
    /// </summary>
    internal ScaleHolder(Quadrant kind)
    {
        int key = 1;
        this.Kind = kind;
        switch (this.Kind)
        {
            case Quadrant.TopRight:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case Quadrant.TopLeft:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case Quadrant.BottomLeft:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
            case Quadrant.BottomRight:
                this.ValueName = AnimationEffectCollection.b("", key);
                break;
        }
    }

    internal void ReadScale(ElementNode node)
    {
        node = node.bbg(this.ValueName, node.NamespaceURI);
        this.Scale = node.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", 17), "", float.NaN);
    }

    internal void WriteScale(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(this.ValueName, node.NamespaceURI);
        node.bbi(AnimationEffectCollection.b("", 2), "", this.Scale, float.NaN);
    }
}
