/// <summary>
/// Encodes a CellFormat11 into a 24-byte type-652 payload. When wgw() holds, whn, wgl, why and wia
/// fill bytes 0-15, and flag 1 is set if whq() is zero. When whw() is false, whh() goes to bytes
/// 16-17 with flag 16. Flags 4 and 32 follow wgm() and wgt(), the flag word sits at bytes 18-19,
/// and bytes 20-23 are all 0xFF.
/// </summary>
class StatusPacket2 : TaggedPayload
{
    internal StatusPacket2(CellFormat11 _hmo)
    {
        this.typeCode = 652;
        this.payload = new byte[24];
        ushort num = 0;
        if (_hmo.wgw())
        {
            if ((int)_hmo.whq() == 0)
            {
                num |= 1;
            }

            System.Array.Copy(System.BitConverter.GetBytes(_hmo.whn()), 0, this.payload, 0, 4);
            System.Array.Copy(System.BitConverter.GetBytes(_hmo.wgl()), 0, this.payload, 4, 4);
            System.Array.Copy(System.BitConverter.GetBytes(_hmo.why()), 0, this.payload, 8, 4);
            System.Array.Copy(System.BitConverter.GetBytes(_hmo.wia()), 0, this.payload, 12, 4);
        }

        if (!_hmo.whw())
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)_hmo.whh()), 0, this.payload, 16, 2);
            num |= 16;
        }

        if (_hmo.wgm())
        {
            num |= 4;
        }

        if (_hmo.wgt())
        {
            num |= 32;
        }

        System.Array.Copy(System.BitConverter.GetBytes(num), 0, this.payload, 18, 2);
        payload[20] = 255;
        payload[21] = 255;
        payload[22] = 255;
        payload[23] = 255;
    }
}
