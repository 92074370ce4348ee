/*
 * Writes the series of an XlsChart into XML through an XmlWriter. Element writers open an element
 * and set a type value chosen by three XlsChart classification predicates. The writers that emit
 * series go through WriteSerieData or WriteStockSeries, which both end in WriteSeriesInGroup. That
 * method picks a series list, finds the starting series and calls a SerieWriteCallback for it and
 * for each later series in the same chart group. WriteChartTypeElement, WriteChartGroupElement,
 * WriteChartPlotElement and WriteChartRootElement leave their element open for the caller to fill
 * and close, while the series writers close theirs after the axis ids.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.IO.Compression;
using MellaRio.Base;
using MellaRio;
using MellaRio.Base.Drawing;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Common;
using MellaRio.Core.MetaData;
using MellaRio.Core.OleFile;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Shape;
using MellaRio.Core.Security;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Drawing.GroupShape;
using MellaRio.Core.Spreadsheet.Drawing.Shapes;
using MellaRio.Core.Spreadsheet.PivotCache;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Comment;
using MellaRio.Core.Spreadsheet.VmlDrawings;
using MellaRio.Core.Spreadsheet.VmlDrawings.VmlShapeTypes;
using MellaRio.Core.Parser.Drawing;
using MellaRio.Core.Parser.LineNumberParser;
using MellaRio;
using MellaRio.Base;

partial class ChartSeriesWriter
{
    /// <summary>
    /// Returns how many series the callback wrote. All four arguments must be non-null, or
    /// ArgumentNullException is thrown before anything is written.
    /// </summary>
    private int WriteSeriesInGroup(XmlWriter A_0, XlsChart A_1, XlsChartSerie A_2, SerieWriteCallback A_3)
    {
        int num = 0;
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u001e%\u0013\u001a 2!-\u0012,3", 6));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u001e%\u0013\u001a 2!-\u0012,3", 6));
        }
        if (A_2 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u001e%\u0013\u001a 2!-\u0012,3", 6));
        }
        if (A_3 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0010\u001e%\u0013\u001a 2!-\u0012,3", 6));
        }
        // The group key is read from the incoming series before A_2 is reassigned below, so the
        // loop filters on the caller's group.
        int chartGroup = A_2.ChartGroup;
        IList<IChartSerie> additionOrder = A_1.Series.AdditionOrder;
        IChartSeries chartSeries = A_1.Series;
        IList<IChartSerie> list;
        // Addition order is used only when it holds as many series as the collection; otherwise
        // the Series collection itself becomes the list, which FindSeriesIndex detects by
        // reference.
        if (additionOrder.Count == A_1.Series.Count)
        {
            list = additionOrder;
        }
        else
        {
            list = A_1.Series;
        }
        // With the collection as list the start is A_2.Index; with addition order it is the first
        // position whose series shares A_2's chart group.
        int num2 = this.FindSeriesIndex(A_2, list, chartSeries);
        // The series actually written first can differ from the one passed in. For example, with
        // addition order [s0 group 1, s1 group 2, s2 group 1] and s2 passed, the index is 0, so s0
        // and then s2 are written and 2 is returned.
        A_2 = (list[num2] as XlsChartSerie);
        A_3(A_0, A_2);
        num = 1;
        // Only positions after the start are scanned, so a same-group series that sits earlier in
        // the list is not written by this call.
        for (int i = num2 + 1; i < list.Count; i++)
        {
            // This is a hard cast, so any list entry that is not an XlsChartSerie throws
            // InvalidCastException.
            XlsChartSerie xlsChartSerie = (XlsChartSerie)list[i];
            if (xlsChartSerie.ChartGroup == chartGroup)
            {
                A_3(A_0, xlsChartSerie);
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Finds the list position from which a group's series are written. It returns -1 when the
    /// addition-order list has no series in A_0's group.
    /// </summary>
    private int FindSeriesIndex(XlsChartSerie A_0, IList<IChartSerie> A_1, IChartSeries A_2)
    {
        int result;
        // This is a reference comparison. It holds only when the caller passed the Series
        // collection itself as the list, in which case the series' own Index is trusted as its
        // position.
        if (A_2 == A_1)
        {
            result = A_0.Index;
        }
        else
        {
            for (int num = 0; num < A_1.Count; num++)
            {
                if ((A_1[num] as XlsChartSerie).ChartGroup == A_0.ChartGroup)
                {
                    int num2 = num;
                    return num2;
                }
            }
            result = -1;
        }
        return result;
    }

    /// <summary>
    /// Chooses one of four values from the series' SerieType and writes it through
    /// ChartXmlHelper.ayfe under a fixed name. Both arguments must be non-null.
    /// </summary>
    private void WriteSerieTypeAttribute(XmlWriter A_0, XlsChartSerie A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("aN~EiL", 16));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("aN~EiL", 16));
        }
        string b;
        ExcelChartType serieType = A_1.SerieType;
        // The predicates are tested in this order and the first match wins, so a type matching
        // more than one predicate gets the earlier value. Types matching none get the last value.
        if (XlsChart.anj(serieType))
        {
            b = RecordTableEnumerator.b("OXxJzNwHt\\o]", 16);
        }
        else if (XlsChart.ank(serieType))
        {
            b = RecordTableEnumerator.b("IXaCyI}Kr\\e]", 16);
        }
        else if (XlsChart.anl(serieType))
        {
            b = RecordTableEnumerator.b("OXxJ~BdJ", 16);
        }
        else
        {
            b = RecordTableEnumerator.b("{oUkjNzUiy", 16);
        }
        ChartXmlHelper.ayfe(A_0, RecordTableEnumerator.b("OXxJ~BdJ", 16), b);
    }

    /// <summary>
    /// Uses the same predicate chain as WriteSerieTypeAttribute, but it is applied to the chart's
    /// PivotChartType and maps to its own set of values.
    /// </summary>
    private void WriteChartTypeAttribute(XmlWriter A_0, XlsChart A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("CSuHtU", 9));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("CSuHtU", 9));
        }
        string b;
        ExcelChartType pivotChartType = A_1.PivotChartType;
        if (XlsChart.anj(pivotChartType))
        {
            b = RecordTableEnumerator.b("qVyThEuN}^j]", 9);
        }
        else if (XlsChart.ank(pivotChartType))
        {
            b = RecordTableEnumerator.b("MMgFtUb^~WfAhTmR}Eg\u007f^s]c^o]", 9);
        }
        else if (XlsChart.anl(pivotChartType))
        {
            b = RecordTableEnumerator.b("", 9);
        }
        else
        {
            b = RecordTableEnumerator.b("\u007f@dEiULwCaC{Pg^z~", 9);
        }
        ChartXmlHelper.ayfe(A_0, RecordTableEnumerator.b("MMgFtUb^~WfAhTmR}Eg\u007f^s]c^o]", 9), b);
    }

    /// <summary>
    /// Opens an element and writes the chart-type value into it without closing it. The caller must
    /// add the content and call WriteEndElement.
    /// </summary>
    private void WriteChartTypeElement(XmlWriter A_0, XlsChart A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u001f6-6*50>9\"\f6;-o90", 17));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u001f6-6*50>9\"\f6;-o90", 17));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("\u001f#)57\"\r+/&\u001f2=)o90", 17), RecordTableEnumerator.b("\u001f#)57\"\r+/&\u001f2=)o90", 17));
        this.WriteChartTypeAttribute(A_0, A_1);
    }

    /// <summary>
    /// A_2 is not checked here. A null series reaches WriteSerieTypeAttribute through
    /// WriteSerieData, which throws ArgumentNullException.
    /// </summary>
    private int WriteSerieElement(XmlWriter A_0, XlsChart A_1, XlsChartSerie A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("B[sIlNaIo@sVd", 1));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("B[sIlNaIo@sVd", 1));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("B[sIlNaIo@sVd", 1), RecordTableEnumerator.b("B[sIlNaIo@sVd", 1));
        int result = this.WriteSerieData(A_0, A_1, A_2);
        // Axis ids are written after all of the group's series and inside the same element, just
        // before it is closed.
        this.WriteAxisIds(A_0, A_1, A_2);
        A_0.WriteEndElement();
        return result;
    }

    private void WriteChartGroupElement(XmlWriter A_0, XlsChart A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("&1+1(6/f99-m'+", 14));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("&1+1(6/f99-m'+", 14));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("&1+1(6/f99-m'+", 14), RecordTableEnumerator.b("&1+1(6/f99-m'+", 14));
        this.WriteChartTypeAttribute(A_0, A_1);
    }

    /// <summary>
    /// Has the same shape as WriteSerieElement, but writes a different element name. It returns the
    /// number of series written.
    /// </summary>
    private int WriteSerieEntry(XmlWriter A_0, XlsChart A_1, XlsChartSerie A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("}jr|aAirloora", 17));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("}jr|aAirloora", 17));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("}jr|aAirloora", 17), RecordTableEnumerator.b("}jr|aAirloora", 17));
        int result = this.WriteSerieData(A_0, A_1, A_2);
        this.WriteAxisIds(A_0, A_1, A_2);
        A_0.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Writes the series type and vary-colors output first, then writes every series of A_2's group
    /// using WriteColumnSeries as the callback. The returned count comes from WriteSeriesInGroup.
    /// </summary>
    private int WriteSerieData(XmlWriter A_0, XlsChart A_1, XlsChartSerie A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("z)#5.,.!", 10));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("z)#5.,.!", 10));
        }
        this.WriteSerieTypeAttribute(A_0, A_2);
        this.WriteVaryColors(A_0, A_2);
        return this.WriteSeriesInGroup(A_0, A_1, A_2, new SerieWriteCallback(this.WriteColumnSeries));
    }

    /// <summary>
    /// For stock charts the series type and vary-colors output are skipped. The series are always
    /// written, with WriteLineSeries as the callback.
    /// </summary>
    private int WriteStockSeries(XmlWriter A_0, XlsChart A_1, XlsChartSerie A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("%GaEvE@bUkx", 6));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("%GaEvE@bUkx", 6));
        }
        if (!A_1.IsChartStock)
        {
            this.WriteSerieTypeAttribute(A_0, A_2);
            this.WriteVaryColors(A_0, A_2);
        }
        return this.WriteSeriesInGroup(A_0, A_1, A_2, new SerieWriteCallback(this.WriteLineSeries));
    }

    /// <summary>
    /// Opens an element, writes the chart-type value and one more fixed value through ayfe, and
    /// leaves the element open.
    /// </summary>
    private void WriteChartPlotElement(XmlWriter A_0, XlsChart A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0016/*--#%%\"-!\"*\b5.1h;", 19));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\u0016/*--#%%\"-!\"*\b5.1h;", 19));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("\u0016/*--#%%\"-!\"*\b5.1h;", 19), RecordTableEnumerator.b("\u0016/*--#%%\"-!\"*\b5.1h;", 19));
        this.WriteChartTypeAttribute(A_0, A_1);
        ChartXmlHelper.ayfe(A_0, RecordTableEnumerator.b("\u0016/*--#%%\"-!\"*\b5.1h;", 19), RecordTableEnumerator.b("\u0016/*--#%%\"-!\"*\b5.1h;", 19));
    }

    /// <summary>
    /// Wraps WriteStockSeries in its own element, adds the axis ids and closes the element. It
    /// returns the number of series written.
    /// </summary>
    private int WriteChartGroupData(XmlWriter A_0, XlsChart A_1, XlsChartSerie A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("(LvReRgg[WoxWs8", 15));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("(LvReRgg[WoxWs8", 15));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("(LvReRgg[WoxWs8", 15), RecordTableEnumerator.b("(LvReRgg[WoxWs8", 15));
        int result = this.WriteStockSeries(A_0, A_1, A_2);
        this.WriteAxisIds(A_0, A_1, A_2);
        A_0.WriteEndElement();
        return result;
    }

    /// <summary>
    /// Follows the same pattern as WriteChartPlotElement under another name. It opens the element,
    /// writes the chart-type value and one fixed value, and leaves the element open for the caller.
    /// </summary>
    private void WriteChartRootElement(XmlWriter A_0, XlsChart A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("FB`E]BVV`A@SbO\"", 11));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("FB`E]BVV`A@SbO\"", 11));
        }
        string localName = RecordTableEnumerator.b("FB`E]BVV`A@SbO\"", 11);
        A_0.WriteStartElement(localName, RecordTableEnumerator.b("FB`E]BVV`A@SbO\"", 11));
        this.WriteChartTypeAttribute(A_0, A_1);
        ChartXmlHelper.ayfe(A_0, RecordTableEnumerator.b("FB`E]BVV`A@SbO\"", 11), RecordTableEnumerator.b("FB`E]BVV`A@SbO\"", 11));
    }
}
