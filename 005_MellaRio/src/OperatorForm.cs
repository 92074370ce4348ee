/// <summary>
/// Four members, Zero through Three, take the default values 0 to 3.
/// </summary>
internal enum OperatorForm
{
    Zero,
    One,
    Two,
    Three
}
