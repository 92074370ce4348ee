/*
 * Reads and writes one boolean, IsEnabled, held on a named child element. ReadFlag and WriteFlag
 * each first step from the given node to that child, using the parent's namespace, and then get or
 * set the value under a second name.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.PropertyList;

internal class FlagSerializer4
{
    internal static string FlagElementName = TextLineFormatCollection.b("xÙ{à−|}`ã~xz}\u008bxã}ä~ßàë0`;ßax|ܸÄxa}b~v|à2Ù;ux)*ݸxܸ<xܸy=É{ø}~BÂØ¬²Í", 14);
    /// <summary>
    /// Holds true only until ReadFlag assigns it from the element.
    /// </summary>
    internal bool IsEnabled = true;

    internal void ReadFlag(ElementNode element)
    {
        element = element.dcg(FlagElementName, element.NamespaceURI);
        this.IsEnabled = element.dcg(TextLineFormatCollection.b("$,,/5678:9<8<gfhc^kqvyr|twvaw}~ungiEDrGCIDKIJMGNQOM", 15), "", true);
    }

    internal void WriteFlag(ElementNode element)
    {
        element = element.dch(FlagElementName, element.NamespaceURI);
        element.dch(TextLineFormatCollection.b("$,,/5678:9<8<gfhc^kqvyr|twvaw}~ungiEDrGCIDKIJMGNQOM", 1), "", this.IsEnabled, true);
    }
}
