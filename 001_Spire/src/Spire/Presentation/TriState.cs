// TriState: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation
{
    public enum TriState
    {
        Null = -1,
        False = 0,
        True = 1
    }
}
