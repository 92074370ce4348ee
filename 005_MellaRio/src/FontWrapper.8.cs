/*
 * Wraps another application object so that it exposes a font built from that object's font,
 * sharing the same application implementation and parent. The constructor computes the font once
 * and stores it, and Font() hands back that stored value on every call.
 */
using System.Runtime;
using System.Drawing;
using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Conds;
using MellaRio.Utilities;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.CompoundDocument;
using MellaRio.Core.Parser;
using MellaRio.Core.IO;
using MellaRio.Core.Base.Shapes;
using MellaRio.Core.Spreadsheet.CF;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Connections;
using MellaRio.Core.Spreadsheet.Consts;
using MellaRio.Core.Spreadsheet.ConvertToSVG;
using MellaRio.Core.Spreadsheet.CustomXML;
using MellaRio.Core.Spreadsheet.DefinedNames;
using MellaRio.Core.Spreadsheet.Drawings;
using MellaRio.Core.Spreadsheet.Enums;
using MellaRio.Core.Spreadsheet.Exceptions;
using MellaRio.Core.Spreadsheet.HTML;
using MellaRio.Core.Spreadsheet.Maths;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Spreadsheet.Pivot;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Theme;
using MellaRio.Core.Spreadsheet.Watermark;
using MellaRio.Core.Spreadsheet.WparUpdate;

internal class FontWrapper : ApplicationObject
{
    /// <summary>
    /// Reuses the source object's implementation and parent, so the wrapper sits beside the object
    /// it wraps.
    /// </summary>
    public FontWrapper(ApplicationObject A_0)
        : base(A_0.AppImplementation, A_0.Parent)
    {
        A_0.h(this);
        // The font is taken from the source once, at construction, and is not refreshed
        // afterwards.
        cka = AppImplementation.a(A_0.Font());
        c(-1);
        @as();
        d(A_0);
    }
    /// <summary>
    /// Returns the stored font, not the source object's current Font() result.
    /// </summary>
    public override IFont Font()
    {
        return cka;
    }
}
