/*
 * IChartFillBorder pairs each part (interior, line, 3D format and shadow) with a Has flag.
 * IChartFrameFormat adds rounded corners, an interface-typed Border beside the concrete
 * LineProperties, and Clear.
 */
namespace MellaRio.Core
{
    public interface IChartFillBorder
    {
        bool HasInterior { get; }

        bool HasLineProperties { get; }

        bool HasFormat3D { get; }

        bool HasShadow { get; }

        MellaRio.Charts.ChartBorder LineProperties { get; }

        IChartInterior Interior { get; }

        Format3D Format3D { get; }

        ChartShadow Shadow { get; }
    }

    public interface IChartFrameFormat : IChartFillBorder
    {
        bool IsBorderCornersRound { get; set; }

        IChartBorder Border { get; }

        void Clear();
    }
}
