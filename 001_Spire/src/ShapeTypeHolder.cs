/*
 * Stores a chart shape type and moves it to and from a named attribute on a child element. It
 * translates between the enum's integer value and its text through a six-entry name table built
 * once in the static constructor.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class ShapeTypeHolder
{
    internal Spire.Presentation.Charts.ChartShapeType ShapeType;

    internal static string ElementName;

    internal static readonly NamedIndexList ShapeTypeNames;

    /// <summary>
    /// ShapeType stays at 0 until ReadShapeType fills it in. The other constructor sets it directly
    /// for writing.
    /// </summary>
    internal ShapeTypeHolder()
    {
    }

    internal ShapeTypeHolder(Spire.Presentation.Charts.ChartShapeType shapeType)
    {
        this.ShapeType = shapeType;
    }

    internal void ReadShapeType(ElementNode node)
    {
        node = node.bbg(ShapeTypeHolder.ElementName, node.NamespaceURI);
        // The looked-up index, with 0 as the default, is cast to ChartShapeType, so the enum
        // values must stay aligned with table positions 0 to 5.
        this.ShapeType = (Spire.Presentation.Charts.ChartShapeType)node.bbg(ShapeTypeHolder.ShapeTypeNames, AnimationEffectCollection.b("", 19), "", 0);
    }

    internal void WriteShapeType(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ShapeTypeHolder.ElementName, node.NamespaceURI);
        node.bbi(ShapeTypeHolder.ShapeTypeNames, AnimationEffectCollection.b("", 7), "", (int)this.ShapeType);
    }

    static ShapeTypeHolder()
    {
        string[] names = new string[6];
        int key = 11;
        names[0] = AnimationEffectCollection.b("", key);
        names[1] = AnimationEffectCollection.b("", key);
        names[2] = AnimationEffectCollection.b("", key);
        names[3] = AnimationEffectCollection.b("", key);
        names[4] = AnimationEffectCollection.b("", key);
        names[5] = AnimationEffectCollection.b("", key);
        ShapeTypeHolder.ShapeTypeNames = new NamedIndexList(names);
        ShapeTypeHolder.ElementName = AnimationEffectCollection.b("", key);
    }
}
