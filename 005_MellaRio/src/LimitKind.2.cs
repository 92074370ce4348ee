internal enum LimitKind
{
    /// <summary>
    /// Limit kinds 0 to 3, plus Maximum set to int.MaxValue.
    /// </summary>
    Limit0 = 0,
    Limit1 = 1,
    Limit2 = 2,
    Limit3 = 3,
    Maximum = int.MaxValue
}
