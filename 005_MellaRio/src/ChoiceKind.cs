/// <summary>
/// Int values 0 through 9 in order, plus Choice100 standing apart at 100.
/// </summary>
internal enum ChoiceKind : int
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2,
    Choice3 = 3,
    Choice4 = 4,
    Choice5 = 5,
    Choice6 = 6,
    Choice7 = 7,
    Choice8 = 8,
    Choice9 = 9,
    Choice100 = 100,
}
