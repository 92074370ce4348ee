/*
 * Holds eight TextEffectApplier slots, plus extensions, an ElementPresence and a PropertyTracker,
 * all built for one slide and filled from an ElementNode when the constructor gets one. ReadFlags
 * finds the outer element and lets each slot and the extensions read only when a particular child
 * exists. Presence and Tracker read from the outer element either way. WriteFlags mirrors this: it
 * writes nothing unless HasFlags reports a part that is not at its default. It adds the child only
 * when a slot state is non-zero or extensions are present.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class StyleFlags
{
  internal TextEffectApplier FlagOne;
  internal TextEffectApplier FlagTwo;
  internal TextEffectApplier FlagThree;
  internal TextEffectApplier FlagFour;
  internal TextEffectApplier FlagFive;
  internal TextEffectApplier FlagSix;
  internal TextEffectApplier FlagSeven;
  internal TextEffectApplier FlagEight;
  private ExtensionList Extensions;
  internal ElementPresence Presence;
  internal PropertyTracker Tracker;
  internal StyleFlags(IActiveSlide slide, ElementNode node)
  {
    FlagOne = new TextEffectApplier(slide);
    FlagTwo = new TextEffectApplier(slide);
    FlagThree = new TextEffectApplier(slide);
    FlagFour = new TextEffectApplier(slide);
    FlagFive = new TextEffectApplier(slide);
    FlagSix = new TextEffectApplier(slide);
    FlagSeven = new TextEffectApplier(slide);
    FlagEight = new TextEffectApplier(slide);
    Presence = new ElementPresence(slide);
    Tracker = new PropertyTracker();
    Extensions = new ExtensionList();
    // A null node skips reading, so every part keeps its freshly constructed state.
    if (node != null)
    {

      ReadFlags(node);

    }

  }

  internal void ReadFlags(ElementNode node)
  {
    string namespaceUri = AnimationEffectCollection.b(1704, 1899);
    ElementNode element = node.bbg(AnimationEffectCollection.b(1704, 1899), namespaceUri);
    // With no outer element, Presence and Tracker are not read either, unlike the case of a
    // missing child below.
    if (element == null)
    {
      return;
    }

    ElementNode child = element.bbg(AnimationEffectCollection.b(3538, 1663), namespaceUri);
    if (child != null)
    {

      FlagOne.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagTwo.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagThree.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagFour.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagFive.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagSix.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagSeven.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagEight.ApplyAttribute(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      Extensions.abtv(child);

    }

    // These calls run after the child block whether or not the child existed; the tracker is given
    // the same child name and namespace.
    Presence.nll(element);
    Tracker.cqh(element, AnimationEffectCollection.b(3538, 1663), namespaceUri);
  }

  internal void WriteFlags(ElementNode node)
  {
    string namespaceUri = AnimationEffectCollection.b(3538, 1663);

    // HasFlags covers the slot states, extensions, Presence.nlf and Tracker, so when it is false
    // no outer element is added.
    if (!HasFlags())
    {
      return;
    }

    ElementNode element = node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(1704, 1899), namespaceUri);
    // This repeats the slot and extension part of HasFlags. A write caused only by Presence or
    // Tracker gets the outer element without the child.
    if (FlagOne.state != 0 || FlagTwo.state != 0 || FlagThree.state != 0 || FlagFour.state != 0
      || FlagFive.state != 0 || FlagSix.state != 0 || FlagSeven.state != 0 || FlagEight.state != 0
      || !Extensions.IsEmpty)
    {

      ElementNode child = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b(1723, 22337), AnimationEffectCollection.b(1723, 22337));
      FlagOne.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagTwo.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagThree.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagFour.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagFive.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagSix.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagSeven.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      FlagEight.Store(child, AnimationEffectCollection.b(1723, 22337), namespaceUri);
      Extensions.abtu(child);

    }

    // Presence and Tracker write onto the outer element after the child block, whichever branch
    // ran.
    Presence.nlk(element);
    Tracker.cqi(element);
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal bool HasFlags()
  {
    if (FlagOne.state != 0 || FlagTwo.state != 0 || FlagThree.state != 0 || FlagFour.state != 0
      || FlagFive.state != 0 || FlagSix.state != 0 || FlagSeven.state != 0 || FlagEight.state != 0)
    {
      return true;
    }

    if (!Extensions.IsEmpty)
    {
      return true;
    }

    if (Presence.nlf != 0)
    {
      return true;
    }

    // The result is negated, so the tracker counts as an override only when cqi() returns false.
    return !Tracker.cqi();
  }
}
