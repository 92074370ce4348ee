/*
 * Partial session state holding a source, a log sink, and locked and dirty flags that start false.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Windows.Forms;


internal partial class SessionContext
{
    internal CellKind5 Source;
    internal LogSink Sink;

    internal ColorSpec IsLocked = new ColorSpec(false);
    internal ColorSpec IsDirty = new ColorSpec(false);
}
