using System.Collections;

// DiagramContext: written from its callers (ShapeLayoutPrinter, SmartArtNode, ParagraphProperties2,
// ListAttributeSerializer, ShapeGroupBuilder in ShapeGroupBuilder.cs, and ShapeTreeLayout in
// ShapeTreeLayout.cs, GroupedShapeBuilder and ShapeLayoutElement, which named it LayoutContext): a SmartArt
// diagram as its layout code sees it: the slide it stands on, its frame (Left/Top/Width/Height, X/Y), the points of its
// data model (glz, also Points and gmc: NodeData) and their connections (gly, also Connections: SmartArtNode2). It
// finds a point by its model id among the points of a kind (gmn, also FindPoint and gmq) and says whether a point's
// type is of a kind (MatchesKind, also gmq). SmartArt (SmartArt.cs, out of the build) is the same diagram under
// readable names (nodeGroups, FindNodeByName, IsNodeTypeMatch) with its parts and its shape base.
internal class DiagramContext
{
    internal Spire.Presentation.ActiveSlide Slide;

    internal float Left;

    internal float Top;

    internal float Width;

    internal float Height;

    internal ArrayList glz = new ArrayList();

    internal ArrayList gly = new ArrayList();

    internal DiagramContext(Spire.Presentation.ActiveSlide slide)
    {
        Slide = slide;
    }

    internal float X
    {
        get { return Left; }
    }

    internal float Y
    {
        get { return Top; }
    }

    internal ArrayList Points
    {
        get { return glz; }
    }

    internal ArrayList gmc
    {
        get { return glz; }
    }

    internal ArrayList Connections
    {
        get { return gly; }
    }

    // The first point of the list with this model id whose type is of the kind.
    internal NodeData gmn(string modelId, PointFilter kind, ArrayList points)
    {
        foreach (NodeData point in points)
        {
            if (MatchesKind(point.PointType, kind) && point.ModelId == modelId)
            {
                return point;
            }
        }
        return null;
    }

    internal NodeData FindPoint(string modelId, PointFilter kind, ArrayList points)
    {
        return gmn(modelId, kind, points);
    }

    internal NodeData gmq(string modelId, PointFilter kind, ArrayList points)
    {
        return gmn(modelId, kind, points);
    }

    internal bool MatchesKind(NodeDirection type, PointFilter kind)
    {
        switch (kind)
        {
            case PointFilter.All:
                return true;
            case PointFilter.Node:
            case PointFilter.Normal:
                return type == NodeDirection.Node;
            case PointFilter.NonNormal:
                return type != NodeDirection.Node;
            case PointFilter.NonAssistant:
                return type != NodeDirection.Assistant;
            case PointFilter.Document:
                return type == NodeDirection.Document;
            case PointFilter.Assistant:
                return type == NodeDirection.Assistant;
            case PointFilter.ParentTransition:
                return type == NodeDirection.ParentTransition;
            case PointFilter.Presentation:
                return type == NodeDirection.Presentation;
            case PointFilter.SiblingTransition:
                return type == NodeDirection.SiblingTransition;
            default:
                return false;
        }
    }

    internal bool gmq(NodeDirection type, PointFilter kind)
    {
        return MatchesKind(type, kind);
    }
}

// The kinds of points a diagram's layout asks for (SmartArt's FindNodeByName; the layout definition's element types,
// which ShapeTreeLayout and ShapeLayoutElement name NodeKind3 and read by their index in the names all, doc, node, norm,
// nonNorm, asst, nonAsst, parTrans, pres, sibTrans): all points, or the points of one type or not of it. Normal is the
// plain node. None asks for no kind.
internal enum PointFilter
{
    None = -1,
    All = 0,
    Document = 1,
    Node = 2,
    Normal = 3,
    NonNormal = 4,
    Assistant = 5,
    NonAssistant = 6,
    ParentTransition = 7,
    Presentation = 8,
    SiblingTransition = 9
}
