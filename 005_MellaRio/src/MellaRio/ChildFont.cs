/*
 * Builds a cell style from an existing style, holding a font obtained from that style's font and
 * returning it from GetFont instead of the inherited one.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.HtmlExport;

namespace MellaRio
{
    internal class ChildFont : CellStyle
    {
        public ChildFont(CellStyle A_0) : base(A_0.AppImplementation, A_0.Parent)
        {
            A_0.ᜇ(this);
            this.dib = this.AppImplementation.ᜀ(A_0.GetFont());
            this.ᜂ(-1);
            this.ᜬ();
            this.ᜃ(A_0);
        }
        public override IFont GetFont()
        {
            return this.dib;
        }
    }
}
