/// <summary>
/// Values skip 5, jumping from 4 to 6.
/// </summary>
internal enum FillStyle3
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 6,

    Option6 = 7,

    // The directions of a shape's text, as the text painters name them.
    Rotated90 = 8,
    Rotated270 = 9,
    RotateClockwise = 10,
    RotateCounterClockwise = 11,
    Stacked = 12
}
