/*
 * Abstract base for header and footer token resolvers; subclasses implement Resolve, which can
 * rewrite the text passed by reference.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Drawing;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Drawings;

internal abstract partial class HeaderFooterTokenParser
{
    public HeaderFooterState Resolver;
    public abstract ParseResult Resolve(ref string text);
}
