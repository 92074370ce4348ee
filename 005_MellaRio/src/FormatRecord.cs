internal partial class FormatRecord : PacketBase
{

    #region 构造

    /// <summary>
    /// 初始化实例
    /// </summary>
    internal FormatRecord()
    {
        // Buffer size matches the layout EncodeFrame writes: operator bytes 0–1, a double at 2–9,
        // flags at 10 and 11, and doubles at 12–19 and 20–27.
        fyz((short)0x104B);
        fyv(28);
        fyr = new byte[28];
    }

    #endregion


    internal void EncodeFrame(Cell2 cell)
    {
        // Byte 1 defaults to 1, and only GreaterOrEqual and Less replace it with a value cast to a
        // byte; Less leaves byte 0 as it was, which is 0 on a new buffer.
        fyr[1] = 0x01;
        CellInfo2 oper = cell.auhe();
        switch (oper)
        {
            case CellInfo2.Equal: fyr[0] = 0x01; break;
            case CellInfo2.Greater: fyr[0] = 0x02; break;
            case CellInfo2.GreaterOrEqual: fyr[0] = 0x04; fyr[1] = (byte)cell.auhh(); break;
            case CellInfo2.Less: fyr[1] = (byte)cell.auhg(); break;
            case CellInfo2.LessOrEqual: fyr[0] = 0x03; break;
        }
        double value = cell.auho();
        var data = System.BitConverter.GetBytes(value);
        System.Array.Copy(data, 0, this.fyr, 2, 8);
        // Bytes 2–5, 8 and 9 become 0xFF and byte 7 becomes 1, overwriting most of the double just
        // copied; byte 6 keeps its copied value.
        if (!cell.auhp())
        {
            for (int i = 2; i < 6; i++)
            {
                fyr[i] = 0xff;
            }
            fyr[7] = 0x01;
            fyr[8] = 0xff;
            fyr[9] = 0xff;
        }
        if (cell.auhb())
        {
            this.fyr[10] = 1;
        }
        if (cell.auhl())
        {
            this.fyr[11] = 1;
        }
        value = cell.auhc();
        data = System.BitConverter.GetBytes(value);
        System.Array.Copy(data, 0, this.fyr, 12, 8);
        value = cell.auhk();
        data = System.BitConverter.GetBytes(value);
        System.Array.Copy(data, 0, this.fyr, 20, 8);
    }
}
