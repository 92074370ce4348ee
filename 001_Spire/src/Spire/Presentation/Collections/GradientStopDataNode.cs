/*
 * Create returns a new, empty GradientStopDataNode, so each call yields a distinct instance.
 */
using System.Xml.Serialization;

namespace Spire.Presentation.Collections
{
    internal sealed class GradientStopDataNode : NodeBase
    {
        public override NodeBase Create()
        {
            return new GradientStopDataNode();
        }
    }
}
