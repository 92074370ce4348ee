/*
 * Maps an animation build element to and from XML. One method loads the shared attributes, three
 * child element references and a tri-state mode from a node. The other writes the attributes back,
 * re-appends whichever children are present and stores the mode.
 */
namespace Spire.Presentation
{
    internal class AnimationBuildRecord : EffectBase
    {
        internal AnimationBuildRecord()
        {
        }

        internal override void WriteElement(ElementNode node)
        {
            string name = Spire.Presentation.Collections.AnimationEffectCollection.b("", 0);
            this.LoadFromXml(node, name, node.NamespaceURI);
            this.TargetNode = node.bbg(name, node.NamespaceURI);
            this.ValueNode = node.bbg(name, node.NamespaceURI);
            this.TimingNode = node.bbg(name, node.NamespaceURI);
            this.Mode = node.__n4b227777d4dd1fc61c6f884f(name, "");
        }

        internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
        {
            string name = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
            this.SaveToXml(node, name, node.NamespaceURI);
            // Children are appended in a fixed order, target then value then timing, and a null
            // reference is simply left out.
            if (this.TargetNode != null)
            {
                node.AppendChild(this.TargetNode);
            }
            if (this.ValueNode != null)
            {
                node.AppendChild(this.ValueNode);
            }
            if (this.TimingNode != null)
            {
                node.AppendChild(this.TimingNode);
            }
            node.bbi(name, "", this.Mode);
        }

        internal ElementNode ValueNode;

        internal ElementNode TimingNode;

        internal ElementNode TargetNode;

        /// <summary>
        /// Stays TriState.Null until a node has been loaded.
        /// </summary>
        internal TriState Mode = TriState.Null;
    }
}
