/// <summary>
/// Values 1 to 4, where Option3 and Option4 share 4 and 0 is unnamed.
/// </summary>
internal enum StepPhase
{
    Option0 = 1,
    Option1 = 2,
    Option2 = 3,
    Option3 = 4,
    Option4 = 4
}
