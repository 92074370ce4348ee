/// <summary>
/// Passes context, owner, header and offset unchanged to the base record.
/// </summary>
internal class BorderRecordPart : ParsedRecordBase
{
    internal BorderRecordPart(ParseContext context, object owner, RecordHeader header, int offset)
        : base(context, owner, header, offset)
    {
    }
}
