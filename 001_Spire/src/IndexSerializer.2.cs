/*
 * Holds one integer and carries it through a named child node. ReadIndex steps into the node dck
 * returns for IndexAttributeName and reads Index from it, passing 0 as the last argument.
 * WriteIndex passes Index and 0 to the node dcl returns for the same name.
 */
using System;

internal partial class IndexSerializer
{
    #region constants
    // internal constants
    internal static string IndexAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 15);
    #endregion

    #region fields
    // internal fields

    internal int Index;
    #endregion

    #region methods
    // internal methods
    internal void ReadIndex(XmlElementNode A_0)
    {
        A_0 = A_0.dck(IndexAttributeName, A_0.NamespaceURI);
        Index = A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", 0);
    }

    internal void WriteIndex(XmlElementNode A_0)
    {
        A_0 = A_0.dcl(IndexAttributeName, A_0.NamespaceURI);
        A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), "", Index, 0);
    }
    #endregion
}
