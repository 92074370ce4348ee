// TileFlipMode: written from its callers (this fragment holds no definition of it). None to HorizontalAndVertical are
// in the order of TileFlipModeConverter's name table; UnDefined is the "not set" value, outside that table.
namespace Spire.Presentation
{
    public enum TileFlipMode
    {
        UnDefined = -1,
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        HorizontalAndVertical = 3
    }
}
