internal enum ViewKind
{
    /// <summary>
    /// Eight view kinds, numbered 0 through 7.
    /// </summary>
    View0 = 0,
    View1 = 1,
    View2 = 2,
    View3 = 3,
    View4 = 4,
    View5 = 5,
    View6 = 6,
    View7 = 7,
}
