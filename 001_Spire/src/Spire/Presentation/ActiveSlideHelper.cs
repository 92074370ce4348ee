/*
 * Wraps one slide in two collaborators, an ElementPresence tracker and an
 * AnimationEffectSerializer. On reading, a child found under a parent goes first to the tracker
 * and then to the serializer. On writing, a child is created only when either collaborator reports
 * a nonzero state, and it is then filled in the same order.
 */
namespace Spire.Presentation
{
    internal class ActiveSlideHelper
    {
        internal ActiveSlideHelper(Spire.Presentation.IActiveSlide slide)
        {
            this.Tracker = new ElementPresence(slide);

            this.Notifier = new AnimationEffectSerializer(slide);
        }

        internal void RemoveByName(ElementNode parent, string localName, string namespaceUri)
        {
            ElementNode node = parent.bbg(localName, namespaceUri);
            if (node != null)
            {
                this.ReadNode(node);
            }
        }

        private void ReadNode(ElementNode node)
        {
            this.Tracker.nll(node);
            this.Notifier.LoadEffect(node);
        }

        internal void AddByName(ElementNode parent, string localName, string namespaceUri)
        {
            // When both the tracker's nlf and the serializer's state are zero, no child is created
            // at all, so the parent gains no empty element.
            if ((sbyte)this.Tracker.nlf != 0 || (sbyte)this.Notifier.state != 0)
            {
                ElementNode node = parent.__n7902699be42c8a8e46fbbb45(localName, namespaceUri);
                this.WriteNode(node);
            }
        }

        private void WriteNode(ElementNode node)
        {
            this.Tracker.nlk(node);
            this.Notifier.SaveEffect(node);
        }

        internal ElementPresence Tracker;

        internal AnimationEffectSerializer Notifier;
    }
}
