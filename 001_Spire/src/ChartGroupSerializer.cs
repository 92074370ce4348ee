/*
 * Reads one chart-related XML element into per-child fields and writes it back out from those
 * fields. ReadXml finds the element under the given parent. For each optional child it finds
 * there, it creates the matching object and lets that object parse itself. WriteXml gets the
 * element under a new parent with dcl and asks each non-null object to write itself, then appends
 * the raw node kept in SeriesElement. A child that was absent on read stays null and is skipped on
 * write.
 */
using Spire.OpenXml.Csharp;
using Spire.OpenXml.Schema;
using Spire.Drawing;
using Spire.Presentation.Charts;
using Spire.Presentation.Fonts;
using Spire.OpenXml.REL;
using Spire.Presentation.Collections;
using Spire.OpenXml.Collections;
using Spire.Presentation;

internal class ChartGroupSerializer
{
    internal MarginSettings Title;
    /// <summary>
    /// Kept as an unparsed node; WriteXml appends this node object itself rather than rebuilding
    /// it.
    /// </summary>
    internal XmlElementNode SeriesElement;
    internal ScaleSettings Layout;
    internal FormatSerializer Format;
    internal BoolAttribute Extension;
    internal FlagSerializer FlagOn;
    internal FlagSerializer FlagOff;

    #region namespace
    /// <summary>
    /// The element name that ReadXml looks for under the passed node and that WriteXml passes to
    /// dcl; it is computed once, when the type is first used.
    /// </summary>
    internal static string RootElementName = TextLineFormatCollection.b(string.Empty, 0);
    #endregion


    #region tag
    internal void ReadXml(XmlElementNode node)
    {
        // From here on node is the group element itself, so the parent must contain it: every
        // later step dereferences node.
        node = node.dck(RootElementName, node.NamespaceURI);
        // Each optional child follows one pattern. dck probes for it, and only on a hit is the
        // object created, which then reads from the group node rather than from the child found
        // here.
        if (node.dck(MarginSettings.MarginElementName, node.NamespaceURI) != null)
        {
            Title = new MarginSettings();
            Title.ReadMargin(node);
        }
        SeriesElement = node.dck(TextLineFormatCollection.b(string.Empty, 17), node.NamespaceURI);
        if (node.dck(ScaleSettings.ScaleElementName, node.NamespaceURI) != null)
        {
            Layout = new ScaleSettings();
            Layout.ReadScale(node);
        }
        if (node.dck(FormatSerializer.dpr, node.NamespaceURI) != null)
        {
            Format = new FormatSerializer();
            Format.dps(node);
        }
        if (node.dck(BoolAttribute.AttributeName, node.NamespaceURI) != null)
        {
            Extension = new BoolAttribute();
            Extension.ReadFlag(node);
        }
        if (node.dck(TextLineFormatCollection.b(string.Empty, 17), node.NamespaceURI) != null)
        {
            FlagOff = new FlagSerializer(false);
            FlagOff.aqby(node);
        }
        if (node.dck(TextLineFormatCollection.b(string.Empty, 17), node.NamespaceURI) != null)
        {
            FlagOn = new FlagSerializer(true);
            FlagOn.aqby(node);
        }
    }

    internal void WriteXml(XmlElementNode node)
    {
        // Written children appear in the order of these blocks, which differs from the read order,
        // so reordering them changes the XML produced.
        node = node.dcl(RootElementName, node.NamespaceURI);
        if (FlagOn != null)
        {
            FlagOn.aqbz(node);
        }
        if (Layout != null)
        {
            Layout.WriteScale(node);
        }
        if (FlagOff != null)
        {
            FlagOff.aqbz(node);
        }
        if (Title != null)
        {
            Title.WriteMargin(node);
        }
        if (Extension != null)
        {
            Extension.WriteFlag(node);
        }
        if (Format != null)
        {
            Format.dpt(node);
        }
        if (SeriesElement != null)
        {
            // Appended after every child that a serializer writes.
            node.AppendChild(SeriesElement);
        }
    }
    #endregion
}
