/*
 * A plain holder for four internal string fields, TextOne to TextFour, with no constructor or
 * logic; each starts as null until assigned, and nothing here checks their values.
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
    internal class ExternalReferenceInfo
    {
        internal string TextOne;
        internal string TextTwo;
        internal string TextThree;
        internal string TextFour;
    }
}
