/*
 * Sizes the code-552 payload as four bytes plus two per name character, then writes the name from
 * offset 0.
 */
#region


#endregion

internal class Theme2 : PacketBase
{
    internal Theme2(string name)
    {
        hqq = 552;
        hqp = new byte[4 + name.Length * 2];
        int num = 0;
        ByteWriter.atyn(hqp, ref num, name);
    }
}
