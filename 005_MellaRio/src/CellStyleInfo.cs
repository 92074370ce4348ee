/*
 * Holds fifteen string fields and one Color field, Tint, as a plain data record with no methods,
 * constructor logic or checks. Every field is internal and starts as null, or as the default Color
 * for Tint, until code in the same assembly assigns it.
 */
using Spire.License;
using LanvoDex;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HeaderFooter;
using MellaRio.Core.Spreadsheet.Page;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.WriteExcel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web.Configuration;

internal class CellStyleInfo
{
    internal string Value01;

    internal string Value02;

    internal string Value03;

    internal string Value04;

    internal string Value05;

    internal string Value06;

    internal string Value07;

    internal string Value08;

    internal string Value09;

    internal string Value10;

    internal string Value11;

    internal string Value12;

    internal Color Tint;

    internal string Value13;

    internal string Value14;

    internal string Value15;
}
