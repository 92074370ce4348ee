/*
 * An auto-filter set over a settable range, with a count and FilterColumn lookup by column index.
 */
using System;
using MellaRio.Core.Spreadsheet.AutoFilter;

namespace MellaRio.Core
{
    public interface IAutoFilters : IExcelApplication
    {
        IXLSRange Range { get; set; }

        int Count { get; }

        FilterColumn this[int columnIndex] { get; }
    }
}
