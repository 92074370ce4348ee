using System.Collections.Generic;

// IShapeNode: written from its callers (TreeLayout, LayoutNode.ehc()): the point of a diagram's data model that a
// layout node presents: its kind (efr) and the point it belongs to (egc).
internal interface IShapeNode
{
    NodeKind efr();

    IShapeNode egc();
}

// The kind of a diagram's data point: a node, an assistant, or a group of points.
internal enum NodeKind
{
    Node = 0,
    Assistant = 1,
    Group = 2
}

// The children of a layout node, in their order.
internal class LayoutContext2 : List<LayoutNode>
{
}
