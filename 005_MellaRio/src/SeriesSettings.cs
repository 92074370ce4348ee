/*
 * Bundles optional data and text for one chart series and copies it onto a ChartSeries4 in a
 * single ApplyTo call.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal class SeriesSettings
{
    internal string SeriesName
    {
        get;
        set;
    }

    internal string CategoryFormula
    {
        get;
        set;
    }

    internal object[] ValueData
    {
        get;
        set;
    }

    internal object[] CategoryData
    {
        get;
        set;
    }

    internal bool IsInverted
    {
        get;
        set;
    }

    internal bool HasLabels
    {
        get;
        set;
    }

    internal string DataLabelText
    {
        get;
        set;
    }

    internal string TitleText
    {
        get;
        set;
    }

    /// <summary>
    /// Each reference-typed setting is passed on only when it is not null, so unset ones leave the
    /// series as it was. The two flags are always passed, so an untouched instance writes false for
    /// both. Category data goes in before value data.
    /// </summary>
    internal void ApplyTo(ChartSeries4 series, ChartModel2 chart)
    {
        if (this.TitleText != null)
        {
            series.method_166(this.TitleText);
        }
        if (this.DataLabelText != null)
        {
            series.method_164(this.DataLabelText);
        }
        if (this.CategoryData != null)
        {
            XlsChartSerie.smethod_1(series, this.CategoryData);
        }
        if (this.ValueData != null)
        {
            XlsChartSerie.smethod_0(series, this.ValueData);
        }
        if (this.SeriesName != null)
        {
            series.method_34(this.SeriesName);
        }
        if (this.CategoryFormula != null)
        {
            series.method_29(this.CategoryFormula);
        }
        series.method_160(this.IsInverted);
        series.method_162(this.HasLabels);
    }
}
