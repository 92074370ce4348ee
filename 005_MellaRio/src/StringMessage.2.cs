/// <summary>
/// Builds message code 661 with a buffer of two bytes per character plus four, written from offset
/// zero.
/// </summary>
internal class StringMessage : MessageBase
{
    internal StringMessage(string text)
    {
        this.Code = 661;
        int length = text.Length;
        this.Data = new byte[4 + length * 2];
        int offset = 0;
        BinaryHelper.WriteUnicodeString(this.Data, ref offset, text);
    }
}
