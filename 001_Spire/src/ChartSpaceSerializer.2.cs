/*
 * Reads and writes up to three AnimationStepReader parts, a TypeElement and an
 * ItemCollectionSerializer under one named child element. ReadParts creates each member only when
 * its child lookup returns non-null, so a member left null marks an absent part. WriteParts writes
 * only the non-null members into a child it creates.
 */
using Spire.Presentation.Collections;

internal partial class ChartSpaceSerializer
{
    internal static string RootElementName = AnimationEffectCollection.b("", 0);

    internal AnimationStepReader PrimaryPart;
    internal AnimationStepReader SecondaryPart;
    internal AnimationStepReader TertiaryPart;
    internal TypeElement ExtensionList;
    internal ItemCollectionSerializer ItemSet;

    public ChartSpaceSerializer()
    {
    }

    internal void ReadParts(ElementNode node)
    {
        node = node.bbg(RootElementName, node.NamespaceURI);

        if (node.bbg(AnimationEffectCollection.b("", 6), node.NamespaceURI) != null)
        {
            // Each reader gets its ChartPartKind in the constructor, then reads from the container
            // node rather than from the child that was found.
            PrimaryPart = new AnimationStepReader(ChartPartKind.Floor);
            PrimaryPart.ReadFlag(node);
        }

        if (node.bbg(AnimationEffectCollection.b("", 6), node.NamespaceURI) != null)
        {
            SecondaryPart = new AnimationStepReader(ChartPartKind.SideWall);
            SecondaryPart.ReadFlag(node);
        }

        if (node.bbg(AnimationEffectCollection.b("", 6), node.NamespaceURI) != null)
        {
            TertiaryPart = new AnimationStepReader(ChartPartKind.BackWall);
            TertiaryPart.ReadFlag(node);
        }

        if (node.bbg(TypeElement.TypeElementName, node.NamespaceURI) != null)
        {
            ExtensionList = new TypeElement();
            ExtensionList.ReadKind(node);
        }

        if (node.bbg(ItemCollectionSerializer.hav, node.NamespaceURI) != null)
        {
            ItemSet = new ItemCollectionSerializer();
            ItemSet.haw(node);
        }
    }

    internal void WriteParts(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(RootElementName, node.NamespaceURI);

        // The write order is SecondaryPart, PrimaryPart, TertiaryPart, then the extension list and
        // the item set, which differs from the order ReadParts uses for the three parts.
        if (SecondaryPart != null)
        {
            SecondaryPart.WriteFlag(node);
        }

        if (PrimaryPart != null)
        {
            PrimaryPart.WriteFlag(node);
        }

        if (TertiaryPart != null)
        {
            TertiaryPart.WriteFlag(node);
        }

        if (ExtensionList != null)
        {
            ExtensionList.WriteKind(node);
        }

        if (ItemSet != null)
        {
            ItemSet.hax(node);
        }
    }
}
