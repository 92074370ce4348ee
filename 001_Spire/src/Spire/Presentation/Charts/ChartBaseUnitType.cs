// ChartBaseUnitType: written from its callers (this fragment holds no definition of it): the members the code names,
// in the order of the three-name tables that read and write it by index.
namespace Spire.Presentation.Charts
{
    public enum ChartBaseUnitType
    {
        Days = 0,
        Months = 1,
        Years = 2
    }
}
