/// <summary>
/// Option1 takes the implicit value 1, the number after Option0's 0.
/// </summary>
internal enum VisibilityMode
{
    Option0 = 0,

    Option1
}
