/*
 * Reads and writes up to five optional chart parts nested inside one container element.
 * ReadChildren steps into the container and creates a part only when bbg finds that part's own
 * child element. It passes the container node to the part so the part can locate its element
 * itself. WriteChildren creates the container and emits each non-null part. Parts that are absent
 * on read stay null and are skipped on write, so their absence survives a round trip.
 */
using Spire.Presentation.Collections;

internal class ChartPartContainer
{
    internal BoolAttributeHandler Text;

    internal EnabledFlagSerializer Data;

    internal VisibilityElement Format;

    internal VisibleXmlSerializer Style;

    internal LayoutElement Layout;

    internal static string ContainerName;

    internal void ReadChildren(ElementNode node)
    {
        node = node.bbg(ChartPartContainer.ContainerName, node.NamespaceURI);

        // A null result from bbg means the element is absent, so the field stays null.
        if (node.bbg(BoolAttributeHandler.attributeName, node.NamespaceURI) != null)
        {
            this.Text = new BoolAttributeHandler();
            this.Text.ReadFlag(node);
        }

        if (node.bbg(EnabledFlagSerializer.EnabledFlagName, node.NamespaceURI) != null)
        {
            this.Data = new EnabledFlagSerializer();
            this.Data.ReadEnabledFlag(node);
        }

        if (node.bbg(VisibilityElement.ElementName, node.NamespaceURI) != null)
        {
            this.Format = new VisibilityElement();
            this.Format.ReadVisible(node);
        }

        if (node.bbg(VisibleXmlSerializer.ElementKey, node.NamespaceURI) != null)
        {
            this.Style = new VisibleXmlSerializer();
            this.Style.ReadXml(node);
        }

        if (node.bbg(LayoutElement.zqi, node.NamespaceURI) != null)
        {
            this.Layout = new LayoutElement();
            this.Layout.zqj(node);
        }
    }

    internal void WriteChildren(ElementNode node)
    {
        // The order Text, Data, Format, Style, Layout sets the order of the children in the
        // output, so moving these blocks changes the XML that is written.
        node = node.__n7902699be42c8a8e46fbbb45(ChartPartContainer.ContainerName, node.NamespaceURI);

        if (this.Text != null)
        {
            this.Text.WriteFlag(node);
        }

        if (this.Data != null)
        {
            this.Data.WriteEnabledFlag(node);
        }

        if (this.Format != null)
        {
            this.Format.WriteVisible(node);
        }

        if (this.Style != null)
        {
            this.Style.WriteXml(node);
        }

        if (this.Layout != null)
        {
            this.Layout.zqk(node);
        }
    }

    static ChartPartContainer()
    {
        ChartPartContainer.ContainerName = AnimationEffectCollection.b("", 12);
    }
}
