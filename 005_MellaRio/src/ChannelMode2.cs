/// <summary>
/// Two values starting at 1, so a zero default matches neither name.
/// </summary>
internal enum ChannelMode2
{
    Value0 = 1,
    Value1
}
