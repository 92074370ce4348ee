/*
 * Builds a three-byte payload under code 0x1D3: two node values cut to one byte each, then 1 or 0
 * from qwa().
 */
#region


#endregion

internal class ConnectionStatePacket : PacketBase
{
    internal ConnectionStatePacket(BlockNode node)
    {
        hqq = 0x1D3;
        hqp = new byte[3];
        hqp[0] = (byte) node.qvy();
        hqp[1] = (byte) node.qvz();
        if (node.qwa())
        {
            hqp[2] = 1;
        }
    }
}
