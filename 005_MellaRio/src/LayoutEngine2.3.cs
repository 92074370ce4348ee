/*
 * Normalises the chart-type codes of a chart's data series and adjusts its primary and secondary
 * axes to match. ExportTableRecords splits the series by axis group, stops early when the primary
 * group is empty, rewrites every series' kind through WriteRecordTypes, and then hides or
 * reindexes the secondary axes. UpdateSheetRanges walks the series again by their current kind to
 * set value formats and to hide axes, titles, tick labels and tick lines, then calls
 * SetRecordFlags per axis group. SetRecordFlags marks a value axis from the mix of Kind60 and
 * other series it serves. The chart model, its axes and its series are shared mutable state that
 * every method writes to directly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LanvoDex;

internal partial class LayoutEngine2
{
    internal static string ExportTableRecords(ChartModel chart)
    {
        DataSeries series;
        SeriesCollection allSeries;
        SeriesCollection primarySeries;
        SeriesCollection secondarySeries;

        // Any axis kind other than Primary counts as secondary, so the two collections together
        // hold every series exactly once.
        allSeries = chart.GetSeries();
        primarySeries = new SeriesCollection(chart);
        secondarySeries = new SeriesCollection(chart);
        foreach (DataSeries series2 in allSeries)
        {
            series = series2;
            if (series.GetAxisKind() == AxisKind.Primary)
            {
                primarySeries.Add(series);
            }
            else
            {
                secondarySeries.Add(series);
            }
        }
        // When no series sits on the primary axis, the method returns a fixed non-empty code
        // before touching any series kind or axis, so the chart stays exactly as it was.
        if (primarySeries.Count == 0)
        {
            return "50414E45445F4A6F696E4B61746168616E4E616D652E6E6F";
        }
        // Kinds are rewritten for all series, primary and secondary alike, before the secondary
        // axes are adjusted.
        WriteRecordTypes(allSeries);
        new DataSeries(chart, null, ElementKind2.Kind14);
        // With no secondary series the secondary value and category axes are hidden and their
        // titles blanked; otherwise the secondary collection gets first index 0.
        if (secondarySeries.Count <= 0)
        {
            chart.GetSecondaryValueAxis().SetVisible(false);
            chart.GetSecondaryValueAxis().GetTitle().SetText("");
            chart.GetSecondaryCategoryAxis().SetVisible(false);
            chart.GetSecondaryCategoryAxis().GetTitle().SetText("");
        }
        else
        {
            secondarySeries.SetFirstIndex(0);
        }
        // An empty string is returned only on this path, after the kinds and axes have been
        // updated.
        return "";
    }

    /// <summary>
    /// Maps each series' original kind onto one representative kind per group, for example Kind38
    /// becomes Kind15 and Kind13 becomes Kind12.
    /// </summary>
    private static void WriteRecordTypes(SeriesCollection seriesList)
    {
        DataSeries series;
        ElementKind2 kind;

        foreach (DataSeries series2 in seriesList)
        {
            series = series2;
            // The kind is first reset to the original kind, so any kind not named in the switch
            // keeps its original value, and running the method twice gives the same result.
            series.SetKind(series.GetOriginalKind());
            kind = series.GetOriginalKind();
            switch (kind)
            {
            case ElementKind2.Kind0:
            case ElementKind2.Kind14:
            case ElementKind2.Kind37:
            case ElementKind2.Kind40:
                series.SetKind(ElementKind2.Kind14);
                break;
            case ElementKind2.Kind1:
            case ElementKind2.Kind15:
            case ElementKind2.Kind38:
            case ElementKind2.Kind41:
                series.SetKind(ElementKind2.Kind15);
                break;
            case ElementKind2.Kind2:
            case ElementKind2.Kind16:
            case ElementKind2.Kind39:
            case ElementKind2.Kind42:
                series.SetKind(ElementKind2.Kind16);
                break;
            // These cases map a kind to itself; after the reset above they have the same effect as
            // having no case at all.
            case ElementKind2.Kind6:
                series.SetKind(ElementKind2.Kind6);
                break;
            case ElementKind2.Kind7:
                series.SetKind(ElementKind2.Kind7);
                break;
            case ElementKind2.Kind8:
                series.SetKind(ElementKind2.Kind8);
                break;
            case ElementKind2.Kind10:
                series.SetKind(ElementKind2.Kind10);
                break;
            case ElementKind2.Kind11:
                series.SetKind(ElementKind2.Kind11);
                break;
            case ElementKind2.Kind12:
            case ElementKind2.Kind13:
                series.SetKind(ElementKind2.Kind12);
                break;
            case ElementKind2.Kind19:
                series.SetKind(ElementKind2.Kind19);
                break;
            case ElementKind2.Kind20:
                series.SetKind(ElementKind2.Kind20);
                break;
            case ElementKind2.Kind35:
            case ElementKind2.Kind36:
            case ElementKind2.Kind48:
                series.SetKind(ElementKind2.Kind35);
                break;
            case ElementKind2.Kind44:
            case ElementKind2.Kind45:
            case ElementKind2.Kind46:
            case ElementKind2.Kind47:
            case ElementKind2.Kind49:
                series.SetKind(ElementKind2.Kind44);
                break;
            case ElementKind2.Kind57:
            case ElementKind2.Kind58:
                series.SetKind(ElementKind2.Kind57);
                break;
            case ElementKind2.Kind59:
                series.SetKind(ElementKind2.Kind59);
                break;
            case ElementKind2.Kind60:
            case ElementKind2.Kind61:
            case ElementKind2.Kind62:
            case ElementKind2.Kind63:
            case ElementKind2.Kind64:
                series.SetKind(ElementKind2.Kind60);
                break;
            }
        }
    }

    /// <summary>
    /// Walks every series of the chart by its current kind, so it expects the kinds already
    /// normalised by WriteRecordTypes; a series with any other kind changes only its value format.
    /// </summary>
    private static void UpdateSheetRanges(ChartModel chart, SeriesCollection primarySeries, SeriesCollection secondarySeries)
    {
        DataSeries series;
        ElementKind2 kind;
        SeriesCollection allSeries;

        allSeries = chart.GetSeries();
        foreach (DataSeries series2 in allSeries)
        {
            series = series2;
            // Kind60 and Kind12 series keep their own value kind; every other series is set to
            // Automatic.
            if (series.GetKind() != ElementKind2.Kind60 && series.GetKind() != ElementKind2.Kind12)
            {
                series.GetFormat().SetValueKind(ValueKind4.Automatic);
            }
            kind = series.GetKind();
            // A Kind12 series turns off between-categories on the value axis of its own group.
            if (kind == ElementKind2.Kind12)
            {
                if (series.GetAxisKind() != AxisKind.Primary)
                {
                    chart.GetSecondaryValueAxis().SetBetweenCategories(false);
                }
                else
                {
                    chart.GetPrimaryValueAxis().SetBetweenCategories(false);
                }
            }
            else if (kind == ElementKind2.Kind35 || kind == ElementKind2.Kind44)
            {
                // The series flag is set to true only when the series already has one, while the
                // chart-wide flag is always cleared.
                if (series.HasVaryColors())
                {
                    series.SetVaryColors(true);
                }
                chart.SetVaryColors(false);
                // Kind35 and Kind44 series hide both axes of their group completely: visibility,
                // titles and all four tick lines.
                if (series.GetAxisKind() != AxisKind.Primary)
                {
                    chart.GetSecondaryValueAxis().SetVisible(false);
                    chart.GetSecondaryValueAxis().GetTitle().SetText("");
                    chart.GetSecondaryCategoryAxis().SetVisible(false);
                    chart.GetSecondaryCategoryAxis().GetTitle().SetText("");
                    chart.GetSecondaryValueAxis().GetMajorTickLine().SetFill(FillMode.None);
                    chart.GetSecondaryValueAxis().GetMinorTickLine().SetFill(FillMode.None);
                    chart.GetSecondaryCategoryAxis().GetMajorTickLine().SetFill(FillMode.None);
                    chart.GetSecondaryCategoryAxis().GetMinorTickLine().SetFill(FillMode.None);
                }
                else
                {
                    chart.GetPrimaryValueAxis().SetVisible(false);
                    chart.GetPrimaryValueAxis().GetTitle().SetText("");
                    chart.GetPrimaryCategoryAxis().SetVisible(false);
                    chart.GetPrimaryCategoryAxis().GetTitle().SetText("");
                    chart.GetPrimaryValueAxis().GetMajorTickLine().SetFill(FillMode.None);
                    chart.GetPrimaryValueAxis().GetMinorTickLine().SetFill(FillMode.None);
                    chart.GetPrimaryCategoryAxis().GetMajorTickLine().SetFill(FillMode.None);
                    chart.GetPrimaryCategoryAxis().GetMinorTickLine().SetFill(FillMode.None);
                }
            }
            else if (kind == ElementKind2.Kind57 || kind == ElementKind2.Kind59)
            {
                // Kind57 and Kind59 series keep their axes visible but drop the value-axis tick
                // labels, both titles and the value-axis tick lines.
                chart.SetVaryColors(false);
                if (series.GetAxisKind() != AxisKind.Primary)
                {
                    chart.GetSecondaryValueAxis().SetTickLabelPosition(Orientation3.None);
                    chart.GetSecondaryValueAxis().GetTitle().SetText("");
                    chart.GetSecondaryCategoryAxis().GetTitle().SetText("");
                    chart.GetSecondaryValueAxis().GetMajorTickLine().SetFill(FillMode.None);
                    chart.GetSecondaryValueAxis().GetMinorTickLine().SetFill(FillMode.None);
                }
                else
                {
                    chart.GetPrimaryValueAxis().SetTickLabelPosition(Orientation3.None);
                    chart.GetPrimaryValueAxis().GetTitle().SetText("");
                    chart.GetPrimaryCategoryAxis().GetTitle().SetText("");
                    chart.GetPrimaryValueAxis().GetMajorTickLine().SetFill(FillMode.None);
                    chart.GetPrimaryValueAxis().GetMinorTickLine().SetFill(FillMode.None);
                }
            }
        }
        // With separate value axes each group is judged on its own series; with a shared axis all
        // series are judged together and the secondary axis copies the primary axis's mixed flag
        // and between-categories setting.
        if (!chart.GetPrimaryValueAxis().IsShared)
        {
            SetRecordFlags(primarySeries, chart.GetPrimaryValueAxis());
            SetRecordFlags(secondarySeries, chart.GetSecondaryValueAxis());
        }
        else
        {
            SetRecordFlags(allSeries, chart.GetPrimaryValueAxis());
            chart.GetSecondaryValueAxis().HasMixedKinds = chart.GetPrimaryValueAxis().HasMixedKinds;
            chart.GetSecondaryValueAxis().SetBetweenCategories(chart.GetPrimaryValueAxis().GetBetweenCategories());
        }
    }

    /// <summary>
    /// A list made only of Kind60 series turns off between-categories; a mix of Kind60 and other
    /// kinds sets HasMixedKinds. An empty list, or one with no Kind60 series, leaves the axis
    /// unchanged, and HasMixedKinds is never reset to false here.
    /// </summary>
    private static void SetRecordFlags(SeriesCollection seriesList, ValueAxis axis)
    {
        DataSeries series;
        bool hasKind;
        bool hasOtherKind;

        hasKind = false;
        hasOtherKind = false;
        foreach (DataSeries series2 in seriesList)
        {
            series = series2;
            if (series.GetKind() != ElementKind2.Kind60)
            {
                hasOtherKind = true;
            }
            else
            {
                hasKind = true;
            }
        }
        if (hasKind && !hasOtherKind)
        {
            axis.SetBetweenCategories(false);
        }
        if (hasKind && hasOtherKind)
        {
            axis.HasMixedKinds = true;
        }
    }
}
