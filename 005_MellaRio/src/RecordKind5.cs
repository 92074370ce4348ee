/// <summary>
/// Low, Medium and High rise from 0 to 2, so numeric comparison follows that order.
/// </summary>
internal enum RecordKind5
{
    Low = 0,
    Medium = 1,
    High = 2,
}
