/*
 * Declares read-write chart formatting settings: a numeric right-axis maximum, primary color,
 * border, font, legend, axis, title and data label, plus separate secondary axis, title and data
 * label objects.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MellaRio
{
    internal interface IChartFormat
    {
        double RightAxisMaxValue { get; set; }
        ChartColor Color { get; set; }
        ChartBorder Border { get; set; }
        ChartFont Font { get; set; }
        ChartLegend Legend { get; set; }
        ChartAxis Axis { get; set; }
        ChartTitle Title { get; set; }
        ChartDataLabel DataLabel { get; set; }
        ChartAxis SecondaryAxis { get; set; }
        ChartTitle SecondaryTitle { get; set; }
        ChartDataLabel SecondaryDataLabel { get; set; }
    }
}
