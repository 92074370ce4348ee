using Spire.Presentation.Collections;
using Spire.Presentation.PropertyList;

internal class FlagSerializer4
{
    internal static string FlagElementName = TextLineFormatCollection.b("xÙ{à−|}`ã~xz}\u008bxã}ä~ßàë0`;ßax|ܸÄxa}b~v|à2Ù;ux)*ݸxܸ<xܸy=É{ø}~BÂØ¬²Í", 14);
    internal bool IsEnabled = true;

    internal void ReadFlag(ElementNode A_0)
    {
        A_0 = A_0.dcg(FlagElementName, A_0.NamespaceURI);
        this.IsEnabled = A_0.dcg(TextLineFormatCollection.b("$,,/5678:9<8<gfhc^kqvyr|twvaw}~ungiEDrGCIDKIJMGNQOM", 15), "", true);
    }

    internal void WriteFlag(ElementNode A_0)
    {
        A_0 = A_0.dch(FlagElementName, A_0.NamespaceURI);
        A_0.dch(TextLineFormatCollection.b("$,,/5678:9<8<gfhc^kqvyr|twvaw}~ungiEDrGCIDKIJMGNQOM", 1), "", this.IsEnabled, true);
    }
}
