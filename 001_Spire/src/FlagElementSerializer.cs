/*
 * Reads and writes a single boolean attribute of one element, held in ShowFlag; both calls pass
 * true alongside the name and value.
 */
using System;
using Spire.OpenXml.Csharp;
using Spire.OpenXml.Schema;
using Spire.Drawing;
using Spire.Presentation.Charts;
using Spire.Presentation.Fonts;
using Spire.OpenXml.REL;
using Spire.Presentation.Collections;
using Spire.OpenXml.Collections;
using Spire.Presentation;

internal partial class FlagElementSerializer
{

        /// <summary>
        /// Defaults to true, so a serializer that never reads still writes true.
        /// </summary>
        internal Boolean ShowFlag = true;


    #region namespace
    internal static string ElementName = TextLineFormatCollection.b(string.Empty, 8);
    #endregion

    #region tag
    internal void ReadShowFlag(XmlElementNode node)
    {
        node = node.dck(ElementName, node.NamespaceURI);
        // ShowFlag takes whatever boolean dck returns, replacing the default.
        ShowFlag = node.dck(TextLineFormatCollection.b(string.Empty, 2), string.Empty, true);
    }

    internal void WriteShowFlag(XmlElementNode node)
    {
        node = node.dcl(ElementName, node.NamespaceURI);
        node.dcl(TextLineFormatCollection.b(string.Empty, 14), string.Empty, ShowFlag, true);
    }
    #endregion
}
