using System.Collections;

// DrawingShapeList: written from its callers (SmartArt, SmartArtNode.3, NodeStyleEntry): the connections of a
// diagram's data model (its cxnLst element) as NodeStyleEntry, in their order. It finds a connection by its source
// point, its order among that point's connections and its order at its destination (-1: any), and its kind.
// ConnectorCollection is the same list for SmartArtNode2, the other version of the connection.
internal class DrawingShapeList : ElementBase2, IEnumerable
{
    private readonly ArrayList connections = new ArrayList();

    internal DrawingShapeList()
    {
        edc = "cxnLst";
    }

    internal int Add(NodeStyleEntry connection)
    {
        return connections.Add(connection);
    }

    internal int AddConnector(NodeStyleEntry connection)
    {
        return Add(connection);
    }

    internal int Count()
    {
        return connections.Count;
    }

    internal NodeStyleEntry Find(string source, int sourceOrder, int destinationOrder, Grade kind)
    {
        foreach (NodeStyleEntry connection in connections)
        {
            if (connection.Heading != source || connection.Kind != kind)
            {
                continue;
            }
            if (sourceOrder != -1 && sourceOrder != connection.Level)
            {
                continue;
            }
            if (destinationOrder != -1 && destinationOrder != connection.Order)
            {
                continue;
            }
            return connection;
        }
        return null;
    }

    public IEnumerator GetEnumerator()
    {
        return connections.GetEnumerator();
    }
}
