using System.Collections;
using System.Xml;

// PointList: written from its caller (SmartArt): the points of a diagram's data model (its ptLst element), each read
// into a NodeData, in their order. ConnectorCollection is the list of their connections beside it.
internal class PointList : ElementBase2, IEnumerable
{
    private readonly ArrayList points = new ArrayList();

    internal PointList()
    {
        edc = "ptLst";
    }

    internal override void ReadXml(ElementNode node)
    {
        points.Clear();
        foreach (XmlNode child in node.ChildNodes)
        {
            XmlElement element = child as XmlElement;
            if (element != null && element.LocalName == "pt")
            {
                points.Add(new NodeData(element));
            }
        }
    }

    internal int Count()
    {
        return points.Count;
    }

    internal NodeData GetAt(int index)
    {
        return (NodeData)points[index];
    }

    internal int Add(NodeData point)
    {
        return points.Add(point);
    }

    public IEnumerator GetEnumerator()
    {
        return points.GetEnumerator();
    }
}
