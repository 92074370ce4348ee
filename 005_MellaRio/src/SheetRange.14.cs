/*
 * Search entry points over the multi-sheet range: single-match lookups for text, numbers,
 * booleans, date-times and time spans, plus find-all variants that return arrays. The number,
 * boolean and date-time single lookups are private while the rest are public. Each body throws
 * NotImplementedException, so no search reaches the per-sheet ranges.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods

    public IXLSRange FindText(string sValue, FindType type)
    {
        throw new NotImplementedException();
    }

    private IXLSRange FindNumber(double dValue, FindType type)
    {
        throw new NotImplementedException();
    }

    private IXLSRange FindBool(bool value)
    {
        throw new NotImplementedException();
    }

    private IXLSRange FindDateTime(System.DateTime value)
    {
        throw new NotImplementedException();
    }

    public IXLSRange FindTimeSpan(TimeSpan value)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Array-returning counterpart of FindText; it throws rather than returning an empty array when
    /// nothing could be searched.
    /// </summary>
    public IXLSRange[] FindAllText(string sValue, FindType type)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindNumberAll(double dValue, FindType type)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindAll(bool value)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindDateTimeAll(System.DateTime value)
    {
        throw new NotImplementedException();
    }

    public IXLSRange[] FindTimeSpanAll(TimeSpan value)
    {
        throw new NotImplementedException();
    }
    #endregion
}
