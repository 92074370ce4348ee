/*
 * Gives fixed values 0 to 4 to the node kinds EncodeTokens branches on. Three kinds get their own
 * branch there; the other two continue to the function-name table and, if unmatched, to EncodeCell
 * or ParseTokens.
 */
using MellaRio.Core.Spreadsheet.Autofilter;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Events;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.HTMLExport;
using MellaRio.Core.Spreadsheet.PDFExport;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Specialized;
using MellaRio.Core.Spreadsheet.MeasureEngine;
using System;
using MellaRio.Core.OpenXml;
using MellaRio.Core.Spreadsheet.Collections.DataStorage;
using MellaRio.Core.Spreadsheet.Fonts;
using MellaRio.Core.Spreadsheet.Charts.Serializing;
using MellaRio.Core.Spreadsheet.Charts.TableParser;

namespace MellaRio.Core.Spreadsheet
{
    enum FormulaNodeType
    {
        Array = 0,
        Literal = 1,
        Identifier = 2,
        Expression = 3,
        CustomFunction = 4,
    }
}
