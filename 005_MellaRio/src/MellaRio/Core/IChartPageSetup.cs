/*
 * Chart page setup: the shared page setup base plus two fit-to-pages flags.
 */
using MellaRio.Core.Interfaces;

namespace MellaRio.Core
{
    public interface IChartPageSetup : IExcelApplication, IPageSetupBase
    {
        bool FitToPagesTall { get; set; }

        bool FitToPagesWide { get; set; }
    }
}
