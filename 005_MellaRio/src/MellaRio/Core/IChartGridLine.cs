/*
 * A chart grid line's formatting: border and line properties, both typed as ChartBorder, plus
 * interior, fill, 3D format and shadow.
 */
namespace MellaRio.Core
{
    public interface IChartGridLine
    {
        MellaRio.Charts.ChartBorder Border { get; }

        Format3D Format3D { get; }

        ChartShadow Shadow { get; }

        MellaRio.Charts.ChartBorder LineProperties { get; }

        IChartInterior Interior { get; }

        IShapeFill Fill { get; }
    }
}
