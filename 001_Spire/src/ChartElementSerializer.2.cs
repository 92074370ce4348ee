/*
 * Carries two child lists, a tri-state value and two enum values for a chart element. It moves
 * them between its fields and an ElementNode, and compares the child lists against a Hashtable.
 * WriteElement fills the fields from the node. The ElementNode overload of
 * __n5feceb66ffc86f38d952786c writes the fields back in the same order and uses the two static
 * NamedIndexList tables to translate the enum values.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ChartElementSerializer : AnimationTimingNode
{
    /// <summary>
    /// ElementNames translates MarkerKindValue and AttributeNames translates LabelPositionValue,
    /// both through bbg with -1 as the extra argument.
    /// </summary>
    internal static readonly NamedIndexList ElementNames;
    internal static readonly NamedIndexList AttributeNames;

    internal ChildElementList LeadingChildren = new ChildElementList();
    internal ChildElementList TrailingChildren = new ChildElementList();
    /// <summary>
    /// These defaults (Null, None, None) remain until WriteElement assigns the fields.
    /// </summary>
    internal TriState TriStateValue = TriState.Null;
    internal SignedDirection MarkerKindValue = SignedDirection.None;
    internal LabelPosition2 LabelPositionValue = LabelPosition2.None;

    static ChartElementSerializer()
    {
        ElementNames = new NamedIndexList(new string[]
        {
            AnimationEffectCollection.b("", 4),
            AnimationEffectCollection.b("", 4)
        });
        AttributeNames = new NamedIndexList(new string[]
        {
            AnimationEffectCollection.b("", 4),
            AnimationEffectCollection.b("", 4)
        });
    }

    internal ChartElementSerializer()
    {
    }

    internal override void WriteElement(ElementNode node)
    {
        bik(node, AnimationEffectCollection.b("", 13), node.NamespaceURI);
        LeadingChildren.CollectChildren(node, AnimationEffectCollection.b("", 13), node.NamespaceURI);
        TrailingChildren.CollectChildren(node, AnimationEffectCollection.b("", 13), node.NamespaceURI);
        TriStateValue = node.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", 13), "");
        // The int returned by bbg is cast directly to the enum, so any number it yields becomes a
        // SignedDirection even if no named member has that value.
        MarkerKindValue = (SignedDirection)node.bbg(ElementNames, AnimationEffectCollection.b("", 13), "", -1);
        LabelPositionValue = (LabelPosition2)node.bbg(AttributeNames, AnimationEffectCollection.b("", 13), "", -1);
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
    {
        bil(node, AnimationEffectCollection.b("", 12), node.NamespaceURI);
        LeadingChildren.ApplyToItems(node, AnimationEffectCollection.b("", 12), node.NamespaceURI);
        TrailingChildren.ApplyToItems(node, AnimationEffectCollection.b("", 12), node.NamespaceURI);
        node.bbi(AnimationEffectCollection.b("", 12), "", TriStateValue);
        node.bbg(ElementNames, AnimationEffectCollection.b("", 12), "", (int)MarkerKindValue, -1);
        node.bbg(AttributeNames, AnimationEffectCollection.b("", 12), "", (int)LabelPositionValue, -1);
    }

    internal override bool __n5feceb66ffc86f38d952786c(Hashtable table)
    {
        // TrailingChildren is checked only after LeadingChildren matches, and the base comparison
        // runs only when both lists match.
        if (!LeadingChildren.MatchesAll(table))
        {
            return false;
        }
        if (!TrailingChildren.MatchesAll(table))
        {
            return false;
        }
        return base.__n5feceb66ffc86f38d952786c(table);
    }
}
