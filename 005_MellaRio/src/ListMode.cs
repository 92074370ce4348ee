/// <summary>
/// Powers of two without [Flags], so ToString of 3 prints "3".
/// </summary>
internal enum ListMode
{
    Option0 = 1,
    Option1 = 2,
    Option2 = 4
}
