// ChartShapeType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Charts
{
    public enum ChartShapeType
    {
        None = 0,
        Box = 1,
        Cone = 2,
        ConeToMax = 3,
        Cylinder = 4,
        Pyramid = 5,
        PyramidToMaximum = 6
    }
}
