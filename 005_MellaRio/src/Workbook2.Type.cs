/// <summary>
/// The workbook. Its body stands in Workbook2.cs, which is out of the build while the ~50 types it names
/// are absent; this declaration lets the classes that only hold or pass a workbook (RecordNode,
/// PacketBuffer, the reference checks) build meanwhile.
/// </summary>
internal partial class Workbook2
{
}
