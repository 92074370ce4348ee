// TimeNodePresetClassType: written from its callers (this fragment holds no definition of it): the members the code names.
namespace Spire.Presentation.Drawing.Animation
{
    public enum TimeNodePresetClassType
    {
        None = 0,
        Emphasis = 1,
        Entrance = 2,
        Exit = 3,
        MediaCall = 4,
        Path = 5,
        Verb = 6
    }
}
