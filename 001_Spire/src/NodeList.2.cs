/*
 * Typed view over NodeListBase for children of the owner node: each member forwards to the
 * matching base add, insert, get or remove call and casts the result to Node.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class NodeList:NodeListBase
{
    internal NodeList(Node owner)
        : base(owner)
    {
    }

    public Node this[int index]
    {
        get { return (Node)InnerList[index]; }
    }

    public Node Add()
    {
        return (Node)this.AddNode();
    }

    public Node AddAt(int index)
    {
        return (Node)this.AddNodeByPosition(index);
    }

    public Node GetAt(int index)
    {
        return (Node)this.GetNodeByPosition(index);
    }

    public bool RemoveAt(int index)
    {
        return this.RemoveNodeByPosition(index);
    }
}
