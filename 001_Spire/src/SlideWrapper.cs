/*
 * Wraps a slide-level XML element and splits it into thirteen named slots, each held as a
 * FontSettings and StyleFlags pair, plus a node tracker and an extension list. LoadSlideContent
 * parses the element into these fields. AppendSlideChildren attaches the element to a parent and
 * writes the fields back into it, so any edits made to the objects between the two calls are what
 * get serialized. A copy can be made through Create, which builds a fresh element from a supplied
 * style collection, copies the source markup into it and parses it again.
 */
using Spire.Presentation;
/// <summary>
/// Implements IActiveSlide only in part: both explicit interface properties throw, so callers must
/// not reach the wrapper through those members.
/// </summary>
internal class SlideWrapper : Spire.Presentation.IActiveSlide
{
    /// <summary>
    /// Set only by the public constructor; the copy constructor leaves it unassigned.
    /// </summary>
    private Spire.Presentation.IActiveSlide ownerSlide;
    internal ActiveSlideHelper NodeTracker;
    /// <summary>
    /// SlotValueN and SlotFlagN with the same N always come from the same child element in ReadSlot
    /// and are written back together in WriteSlot.
    /// </summary>
    internal StyleFlags SlotValue1;
    internal StyleFlags SlotValue2;
    internal StyleFlags SlotValue3;
    internal StyleFlags SlotValue4;
    internal StyleFlags SlotValue5;
    internal StyleFlags SlotValue6;
    internal StyleFlags SlotValue7;
    internal StyleFlags SlotValue8;
    internal StyleFlags SlotValue9;
    internal StyleFlags SlotValue10;
    internal StyleFlags SlotValue11;
    internal StyleFlags SlotValue12;
    internal StyleFlags SlotValue13;
    internal FontSettings SlotFlag1;
    internal FontSettings SlotFlag2;
    internal FontSettings SlotFlag3;
    internal FontSettings SlotFlag4;
    internal FontSettings SlotFlag5;
    internal FontSettings SlotFlag6;
    internal FontSettings SlotFlag7;
    internal FontSettings SlotFlag8;
    internal FontSettings SlotFlag9;
    internal FontSettings SlotFlag10;
    internal FontSettings SlotFlag11;
    internal FontSettings SlotFlag12;
    internal FontSettings SlotFlag13;
    internal Spire.Presentation.Drawing.ExtensionList Extensions;
    internal System.Guid SlideId;
    internal ElementNode SlideElement;

    internal SlideWrapper(Spire.Presentation.IActiveSlide owner, ElementNode element)
    {
        ownerSlide = owner;
        SlideElement = element;
        LoadSlideContent(element);
    }

    internal static SlideWrapper Create(SlideWrapper source, TableStyleCollection styles)
    {
        // A null source yields null instead of throwing, so callers can pass an absent slide
        // straight through.
        if (source == null)
        {
            return null;
        }
        return new SlideWrapper(source, styles);
    }

    private SlideWrapper(SlideWrapper source, TableStyleCollection styles)
    {
        int key = 4;
        SlideId = source.SlideId;
        // The new element keeps the source's local name, but it is created through the style
        // collection's part rather than cloned from the source node.
        SlideElement = styles.StylesPart.hs().__n7902699be42c8a8e46fbbb45(source.SlideElement.LocalName, Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
        // The identifier is set before the reload below, because LoadSlideContent resets SlideId
        // from an attribute of the element with Guid.Empty as the fallback, so the value survives
        // only if it is present on the element.
        SlideElement.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", SlideId);
        SlideElement.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", source.SlideElement.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), ""));
        // Copying InnerXml replaces all children with the source's markup but leaves attributes
        // alone, which is why the attributes are set one by one above.
        SlideElement.InnerXml = source.SlideElement.InnerXml;
        LoadSlideContent(SlideElement);
    }

    internal void LoadSlideContent(ElementNode node)
    {
        string namespaceUri;
        int key = 19;
        namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
        // An element that lacks the identifier attribute yields Guid.Empty rather than an error.
        SlideId = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", System.Guid.Empty);
        SlideElement = node;
        // A new tracker is created on every load, so any state from a previous load is dropped.
        NodeTracker = new ActiveSlideHelper(this);
        NodeTracker.RemoveByName(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri);
        // Each slot reads a child with its own name; a missing child still produces both objects,
        // built from whatever the lookup returned.
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag1, out SlotValue1);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag2, out SlotValue2);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag3, out SlotValue3);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag4, out SlotValue4);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag5, out SlotValue5);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag6, out SlotValue6);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag7, out SlotValue7);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag8, out SlotValue8);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag9, out SlotValue9);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag10, out SlotValue10);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag11, out SlotValue11);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag12, out SlotValue12);
        this.ReadSlot(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, out SlotFlag13, out SlotValue13);
        Extensions = new Spire.Presentation.Drawing.ExtensionList(node);
    }

    internal void AppendSlideChildren(ElementNode parent)
    {
        string namespaceUri;
        int key = 7;
        // The element is attached to the parent before anything is written into it, so the parent
        // receives the same node instance that is then filled.
        parent.AppendChild((System.Xml.XmlNode)SlideElement);
        SlideElement.bbh();
        namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
        // The write order mirrors the read order in LoadSlideContent: the tracker first, then the
        // thirteen slots, then the extension list.
        NodeTracker.AddByName(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag1, SlotValue1);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag2, SlotValue2);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag3, SlotValue3);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag4, SlotValue4);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag5, SlotValue5);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag6, SlotValue6);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag7, SlotValue7);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag8, SlotValue8);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag9, SlotValue9);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag10, SlotValue10);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag11, SlotValue11);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag12, SlotValue12);
        this.WriteSlot(SlideElement, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri, SlotFlag13, SlotValue13);
        Extensions.abtu(SlideElement);
    }

    private void ReadSlot(ElementNode parent, string name, string namespaceUri, out FontSettings fontSettings, out StyleFlags styleFlags)
    {
        // Both objects share the same lookup result, so they describe one child element.
        ElementNode element = parent.bbg(name, namespaceUri);
        fontSettings = new FontSettings(this, element);
        styleFlags = new StyleFlags(this, element);
    }

    private void WriteSlot(ElementNode parent, string name, string namespaceUri, FontSettings fontSettings, StyleFlags styleFlags)
    {
        ElementNode element;

        // A slot with neither font overrides nor flags writes no child at all, so empty slots
        // disappear on save instead of leaving empty elements.
        if (fontSettings.HasFontOverrides() || styleFlags.HasFlags())
        {
            element = parent.__n7902699be42c8a8e46fbbb45(name, namespaceUri);
            fontSettings.WriteFontProperties(element);
            styleFlags.WriteFlags(element);
        }
    }

    /// <summary>
    /// Always throws when read through the interface.
    /// </summary>
    Spire.Presentation.ActiveSlide Spire.Presentation.IActiveSlide.Slide
    {
        get
        {
            int key = 12;
            throw new System.Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
        }
    }

    /// <summary>
    /// Likewise throws on any read through the interface.
    /// </summary>
    Spire.Presentation.Presentation Spire.Presentation.IActivePresentation.Presentation
    {
        get
        {
            int key = 15;
            throw new System.Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
        }
    }
}
