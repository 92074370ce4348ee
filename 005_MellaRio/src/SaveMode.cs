/// <summary>
/// Two values, 0 and 1, and an unset field reads as Option0.
/// </summary>
internal enum SaveMode
{
    Option0 = 0,

    Option1 = 1
}
