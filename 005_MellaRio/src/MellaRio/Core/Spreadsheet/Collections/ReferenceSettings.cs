/*
 * A plain data holder for two CellFormatSource references with their names, plus Prefix, Suffix,
 * Alias and IsHidden. IsEnabled starts true, every other field starts null or false, and nothing
 * here validates them.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace MellaRio.Core.Spreadsheet.Collections
{
    class ReferenceSettings
    {
        internal bool IsEnabled = true;
        internal CellFormatSource PrimarySource;
        internal CellFormatSource SecondarySource;
        internal string PrimaryName;
        internal string SecondaryName;
        internal string Prefix;
        internal string Suffix;
        internal string Alias;
        internal bool IsHidden;
    }
}
