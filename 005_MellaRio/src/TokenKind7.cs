internal enum TokenKind7
{
    /// <summary>
    /// Ten token kinds, numbered 0 through 9 with no gaps.
    /// </summary>
    Token0 = 0,
    Token1 = 1,
    Token2 = 2,
    Token3 = 3,
    Token4 = 4,
    Token5 = 5,
    Token6 = 6,
    Token7 = 7,
    Token8 = 8,
    Token9 = 9
}
