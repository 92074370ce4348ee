/*
 * Converts a ChartDisplayUnitType to and from its name in a fixed list of ten names.
 * ReadDisplayUnit and WriteDisplayUnit first switch to the node found through ElementName in the
 * given node's namespace, then use the list to map the stored name to an integer, or the integer
 * back to a name.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class DisplayUnitSerializer
{
    internal ChartDisplayUnitType DisplayUnitType;
    internal static string ElementName;
    private static readonly NamedIndexList DisplayUnitNames;

    static DisplayUnitSerializer()
    {
        ElementName = AnimationEffectCollection.b("", 17);
        // The array order ties each name's index to the enum's integer value, so reordering
        // entries changes which unit is read or written.
        string[] names = new string[10];
        names[0] = "";
        names[1] = AnimationEffectCollection.b("", 17);
        names[2] = AnimationEffectCollection.b("", 17);
        names[3] = AnimationEffectCollection.b("", 17);
        names[4] = AnimationEffectCollection.b("", 17);
        names[5] = AnimationEffectCollection.b("", 17);
        names[6] = AnimationEffectCollection.b("", 17);
        names[7] = AnimationEffectCollection.b("", 17);
        names[8] = AnimationEffectCollection.b("", 17);
        names[9] = AnimationEffectCollection.b("", 17);
        DisplayUnitNames = new NamedIndexList(names);
    }

    internal void ReadDisplayUnit(ElementNode node)
    {
        node = node.bbg(ElementName, node.NamespaceURI);
        DisplayUnitType = (ChartDisplayUnitType)node.bbg(DisplayUnitNames, AnimationEffectCollection.b("", 8), "", 0);
    }

    internal void WriteDisplayUnit(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(ElementName, node.NamespaceURI);
        // Writing the integer value lets ReadDisplayUnit recover the same enum value by casting
        // the matching index.
        node.bbi(DisplayUnitNames, AnimationEffectCollection.b("", 13), "", (int)DisplayUnitType);
    }
}
