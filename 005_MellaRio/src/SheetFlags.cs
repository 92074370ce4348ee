/*
 * Holds eight independent boolean flags, all starting false, that callers set and read directly as
 * fields.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.CodeDom.Compiler;
using Spire.License;
using LanvoDex;
using System.Windows.Forms;
using MellaRio;
internal class SheetFlags
{
    internal bool IsLocked = false;
    internal bool IsVisible = false;
    internal bool IsReadOnly = false;
    internal bool IsHidden = false;
    internal bool IsSelected = false;
    internal bool IsDirty = false;
    internal bool IsEnabled = false;
    internal bool IsDefault = false;
}
