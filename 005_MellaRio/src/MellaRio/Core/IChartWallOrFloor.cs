using MellaRio.Charts;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents 3D chart wall or floor
    /// </summary>
    public interface IChartWallOrFloor : IChartFillBorder
    {
        /// <summary>
        ///  Gets border.
        /// </summary>
        ChartBorder Border { get; }

        /// <summary>
        /// Deletes the wall or floor.
        /// </summary>
        void Delete();
    }

}
