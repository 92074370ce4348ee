// NodeData: written from its callers (SmartArt, SmartArtNode.3, NodeStyleEntry, and under the name ChildElement, now
// NodeData there, SmartArtNode2, ConnectorCollection and the SmartArt layout files): a point of a SmartArt diagram's data
// model (a dgm:pt): its model id, its type (node, assistant, document, presentation, parent or sibling transition),
// the id of the connection a transition point stands for, and its shape properties. Read from its element when one is
// given. A connection takes its ends' model ids from it (GetText, GetId). It is the point the layout code names ITextSource.
internal class NodeData : ITextSource
{
    internal string ModelId = "";

    internal NodeDirection PointType = NodeDirection.Node;

    internal string ConnectionId = "";

    internal BlipFillData ShapeProperties;

    private ITextSource parent;

    private ShapeSettings settings;

    internal NodeData(System.Xml.XmlElement element)
    {
        if (element == null)
        {
            return;
        }
        ModelId = element.GetAttribute("modelId");
        ConnectionId = element.GetAttribute("cxnId");
        PointType = ParseType(element.GetAttribute("type"));
    }

    // The point type by its name in the data model; a point without one is a node.
    internal static NodeDirection ParseType(string name)
    {
        switch (name)
        {
            case "asst":
                return NodeDirection.Assistant;
            case "doc":
                return NodeDirection.Document;
            case "pres":
                return NodeDirection.Presentation;
            case "parTrans":
                return NodeDirection.ParentTransition;
            case "sibTrans":
                return NodeDirection.SiblingTransition;
            default:
                return NodeDirection.Node;
        }
    }

    internal string GetText()
    {
        return ModelId;
    }

    internal string GetId()
    {
        return ModelId;
    }

    string ITextSource.ModelId
    {
        get { return ModelId; }
    }

    string ITextSource.agyu
    {
        get { return ModelId; }
    }

    string ITextSource.agzg()
    {
        return ModelId;
    }

    NodeDirection ITextSource.Kind
    {
        get { return PointType; }
    }

    ITextSource ITextSource.Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    ShapeSettings ITextSource.Settings
    {
        get { return settings; }
        set { settings = value; }
    }
}
