/*
 * Writes a connector's start or end attachment. Each public method rejects a missing owner or
 * connection, writes the connector through ConnectorWriter, then records the connection's site
 * kind and target id on the format.
 */
using System;

internal class ConnectionSiteWriter
{
    public static void WriteStartConnection(BulletFormat2 format, ItemNode node, WriterContext context)
    {
        if (node == null)
            throw new InvalidOperationException();
        if (node.StartConnection == null)
            throw new InvalidOperationException();
        ConnectionData data = node.StartConnection;
        ConnectorWriter.Write(format.Connector, node, data.Shape, context);
        ApplyConnection(format, data);
    }

    public static void WriteEndConnection(BulletFormat2 format, GroupShape3 shape, WriterContext context)
    {
        if (shape == null)
            throw new InvalidOperationException();
        if (shape.EndConnection == null)
            throw new InvalidOperationException();
        ConnectionData data = shape.EndConnection;
        ConnectorWriter.Write(format.Connector, shape, data.Shape, context);
        ApplyConnection(format, data);
    }

    private static void ApplyConnection(BulletFormat2 format, ConnectionData data)
    {
        if (data == null)
            throw new InvalidOperationException();
        format.SetSiteKind(ToSiteKind((uint)data.Site.Index));
        // A connection without a target passes null as the id instead of throwing.
        format.SetTargetId(data.Target == null ? null : data.Target.Id);
    }

    /// <summary>
    /// Only indexes 0, 1 and 2 get a named kind; anything else yields Unknown. If Index is a
    /// negative int, the unchecked cast wraps it first, so -1 becomes 4294967295.
    /// </summary>
    private static ConnectionSiteKind ToSiteKind(uint value)
    {
        switch (value)
        {
            case 0:
                return ConnectionSiteKind.First;
            case 1:
                return ConnectionSiteKind.Second;
            case 2:
                return ConnectionSiteKind.Third;
        }
        return ConnectionSiteKind.Unknown;
    }
}
