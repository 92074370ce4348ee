// The directions of the slide transitions, in the order of the DrawingML types they are read from
// (ST_TransitionSideDirectionType l, u, r, d; ST_TransitionCornerDirectionType lu, ru, ld, rd).
namespace Spire.Presentation.Drawing.Transition
{
    public enum TransitionSideDirectionType
    {
        Left = 0,
        Up = 1,
        Right = 2,
        Down = 3,
    }

    public enum TransitionCornerDirection
    {
        LeftUp = 0,
        RightUp = 1,
        LeftDown = 2,
        RightDown = 3,
    }
}
