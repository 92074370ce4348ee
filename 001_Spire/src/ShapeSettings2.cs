/*
 * Keeps a shape's adjust values and text shape type between reading and writing element nodes:
 * LoadShape fills both from a child found through bbg, ApplyShape writes them under a child got
 * through bbg, and CopyFrom duplicates another instance. The attribute name list built once in the
 * static constructor goes to every attribute read and write. ApplyShape writes nothing while the
 * type is UnDefined, which is also the state after LoadShape finds no child.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ShapeSettings2
{
    private ShapeAdjust[] adjusts;

    private TextShapeType textShapeType = TextShapeType.UnDefined;

    private IDictionary adjustRefs;

    private static readonly NamedIndexList attributeNames;

    internal ShapeSettings2()
    {
    }

    internal void LoadShape(ElementNode parent, string name, string ns)
    {
        ElementNode node = parent.bbg(name, ns);
        if (node == null)
        {
            adjusts = null;
            textShapeType = TextShapeType.UnDefined;
        }
        else
        {
            adjusts = AnimationEffectTables.ReadAdjusts(node, null, out adjustRefs);
            // The value is narrowed to sbyte before the enum cast, so only its low byte decides
            // the type.
            textShapeType = (TextShapeType)(sbyte)node.bbg(attributeNames, AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 9), "", 0);
        }
    }

    internal void ApplyShape(ElementNode parent, string name, string ns)
    {
        if (textShapeType == TextShapeType.UnDefined)
        {
            return;
        }
        ElementNode node = parent.bbg(name, name, ns);
        if (adjusts != null && adjusts.Length > 0)
        {
            AnimationEffectTables.WriteAdjusts(node, adjusts);
        }
        // Custom cannot be written and throws, after any adjust values have already gone into the
        // node.
        if (textShapeType == TextShapeType.Custom)
        {
            throw new AppException(AnimationEffectCollection.b("", 0));
        }
        node.bbg(attributeNames, AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 0), "", (int)(sbyte)textShapeType, -1);
    }

    internal void CopyFrom(ShapeSettings2 source)
    {
        // A null source array gives null here too, not an empty array.
        if (source.adjusts == null)
        {
            adjusts = null;
            textShapeType = source.textShapeType;
            return;
        }
        adjusts = new ShapeAdjust[source.adjusts.Length];
        for (int num = 0; num < adjusts.Length; num++)
        {
            adjusts[num] = new ShapeAdjust(source.adjusts[num]);
        }
        textShapeType = source.textShapeType;
    }

    static ShapeSettings2()
    {
        // All 41 entries come from the same call with the same arguments.
        string[] array = new string[41];
        for (int num = 0; num < array.Length; num++)
        {
            array[num] = AnimationEffectCollection.b("9063350F-A9BD-41CA-950F-27E63B237595", 11);
        }
        attributeNames = new NamedIndexList(array);
    }
}
