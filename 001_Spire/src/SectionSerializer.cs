/*
 * Reads and writes one section element made of up to four optional parts: two typed settings
 * objects and two raw nodes. ReadSection steps into the section child and fills each part it
 * finds. WriteSection creates the section child and emits only the parts that are non-null. A
 * serializer that was read and then written therefore round-trips only the parts that were
 * present.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.Effects;

internal partial class SectionSerializer
{
    internal static string SectionName = TextLineFormatCollection.b("A\uc3789*?abcUHIdSATRMQcORLKefURpRbghijklmnopqrmmucvrmorikwhutKsdKRxepdltbISpMJsoshLz{fl|&y9:nQKomtkhLRxTckmpkrc" +
        "q}q~q&ttq~urq&ttq~ucnÁM:6q uvq:£;1q¦¢¢%vr:·r¼×:q£;1·5q£;1§ËÖÊËÊ£ÖÎ§ͦÒËÉ;r·Ó3£×Í:;q¿5q·Ó" +
        "·½5q£å £á¦µ%vr:®&£¦ãÐĿú)Ô·Úü<,´F;Fû*õñ-ê->à/î(=1¥±wwNy", 15);
    internal ElementNode SectionNode;
    internal ChartMarkerSettings ListSection;
    internal ColorModeSettings ExtensionList;
    internal ChartMarkerFormat TableSection;

    internal void ReadSection(ElementNode A_0)
    {
        A_0 = A_0.dcg(SectionName, A_0.NamespaceURI);
        // SectionNode and ExtensionList are taken from the same lookup here, so after a read they
        // hold the same node object.
        this.SectionNode = A_0.dcg(TextLineFormatCollection.b("#'#$%+*+.!asbfuvtwx", 18), A_0.NamespaceURI);
        // The typed parts are built only when their child element exists; otherwise they stay null
        // and WriteSection skips them.
        if (A_0.dcg(ChartMarkerSettings.rri, A_0.NamespaceURI) != null)
        {
            this.ListSection = new ChartMarkerSettings();
            // The section node, not the original parent, is passed down, so the part reads its own
            // child from inside the section.
            this.ListSection.rrj(A_0);
        }
        if (A_0.dcg(ChartMarkerFormat.aiit, A_0.NamespaceURI) != null)
        {
            this.TableSection = new ChartMarkerFormat();
            this.TableSection.aiiv(A_0);
        }
        this.ExtensionList = (ColorModeSettings)A_0.dcg(TextLineFormatCollection.b("#'#$%+*+.!asbfuvtwx", 18), A_0.NamespaceURI);
    }

    internal void WriteSection(ElementNode A_0)
    {
        // Parts are emitted in a fixed order: table, list, extension, then node. This differs from
        // the read order, and reordering these calls changes the element order in the output.
        A_0 = A_0.dch(SectionName, A_0.NamespaceURI);
        if (this.TableSection != null)
        {
            this.TableSection.aiiw(A_0);
        }
        if (this.ListSection != null)
        {
            this.ListSection.rrk(A_0);
        }
        if (this.ExtensionList != null)
        {
            A_0.AppendChild(this.ExtensionList);
        }
        if (this.SectionNode != null)
        {
            A_0.AppendChild(this.SectionNode);
        }
    }
}
