/*
 * Parses and rewrites a chart element, keeping its optional children in its own fields and in the
 * base fields dpb, dpc, doz and dpf. The reader accepts either the parent or the element itself,
 * and descends only when the named child exists. Each child that is present gets a fresh
 * serializer that reads from the current node. WriteXml then emits the non-null children in a
 * fixed order and appends ElementNode last. The remaining overrides expose Axis and TextBody to
 * the base type's get and set calls.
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

internal partial class ChartSpaceSerializer : ChartElementSerializerBase
{
    internal AxisSerializer Axis;
    internal XmlElementNode ElementNode;
    internal ErrorBarAmountFormat TextBody;

    #region namespace
    internal static string ChartNamespaceName = TextLineFormatCollection.b(string.Empty, 10);
    #endregion

    #region tag
    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode node)
    {
        // If the named child is absent, node stays as passed, so callers may hand in either the
        // enclosing element or the chart element already.
        XmlElementNode chartNode = node.dck(ChartNamespaceName, node.NamespaceURI);
        if (chartNode != null)
        {
            node = chartNode;
        }
        if (node.dck(AxisSerializer.dqm, node.NamespaceURI) != null)
        {
            Axis = new AxisSerializer();
            Axis.dqn(node);
        }
        // Stored unparsed and appended unchanged at the end of WriteXml.
        ElementNode = node.dck(TextLineFormatCollection.b(string.Empty, 2), node.NamespaceURI);
        if (node.dck(AlignmentSerializer.AlignmentTagName, node.NamespaceURI) != null)
        {
            dpb = new AlignmentSerializer();
            dpb.ReadAlignment(node);
        }
        if (node.dck(SpacingSerializer.bbet, node.NamespaceURI) != null)
        {
            dpc = new SpacingSerializer();
            dpc.ReadSpacing(node);
        }
        if (node.dck(ShapeSerializer.ContainerName, node.NamespaceURI) != null)
        {
            doz = new ShapeSerializer();
            doz.ReadContent(node);
        }
        if (node.dck(ErrorBarAmountFormat.adjf, node.NamespaceURI) != null)
        {
            TextBody = new ErrorBarAmountFormat();
            // The element name goes to both the reader and, in WriteXml, the writer, so both sides
            // address the same element.
            TextBody.adjj(node, ErrorBarAmountFormat.adjf);
        }
        // The looked-up node is cast to the base field's type; WriteXml appends dpf directly as a
        // child.
        dpf = (BlackWhiteModeAttribute)node.dck(TextLineFormatCollection.b(string.Empty, 2), node.NamespaceURI);
    }

    internal override void WriteXml(XmlElementNode node)
    {
        // Unlike the reader there is no fallback: output always goes into the element that dcl
        // returns.
        node = node.dcl(ChartNamespaceName, node.NamespaceURI);
        if (dpb != null)
        {
            dpb.WriteAlignment(node);
        }
        if (dpc != null)
        {
            dpc.WriteSpacing(node);
        }
        if (doz != null)
        {
            doz.WriteContent(node);
        }
        if (dpf != null)
        {
            node.AppendChild(dpf);
        }
        if (Axis != null)
        {
            Axis.dqo(node);
        }
        if (TextBody != null)
        {
            TextBody.adjk(node, ErrorBarAmountFormat.adjf);
        }
        if (ElementNode != null)
        {
            node.AppendChild(ElementNode);
        }
    }

    /// <summary>
    /// These accessors let base-class code reach Axis and TextBody without knowing this subclass;
    /// setting either to null drops it from the next WriteXml.
    /// </summary>
    internal override AxisSerializer __n5feceb66ffc86f38d952786c()
    {
        return Axis;
    }

    internal override void __n5feceb66ffc86f38d952786c(AxisSerializer value)
    {
        Axis = value;
    }

    internal override ErrorBarAmountFormat TextBodyPart()
    {
        return TextBody;
    }

    internal override void __n5feceb66ffc86f38d952786c(ErrorBarAmountFormat value)
    {
        TextBody = value;
    }
    #endregion
}
