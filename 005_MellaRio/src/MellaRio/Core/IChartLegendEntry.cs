/*
 * A counted, indexed collection of legend entries, each with deleted and formatted flags, a text
 * area, a background mode and a Delete call.
 */
namespace MellaRio.Core
{
    public interface IChartLegendEntries
    {
        int Count { get; }

        IChartLegendEntry this[int iIndex] { get; }
    }

    public interface IChartLegendEntry
    {
        bool IsDeleted { get; set; }

        bool IsFormatted { get; set; }

        IChartTextArea TextArea { get; }

        ChartBackgroundMode BackgroundMode { get; set; }

        void Delete();
    }
}
