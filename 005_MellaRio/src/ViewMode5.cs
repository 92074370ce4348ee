/// <summary>
/// Implicit numbering gives 0, 1 and 2, and Option3 explicitly aliases 0.
/// </summary>
internal enum ViewMode5
{
    Option0,
    Option1,
    Option2,
    Option3 = 0
}
