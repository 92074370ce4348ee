/*
 * Packs three ushort arguments and a numeric value into a 10-byte array held in fyf. Both encode
 * methods build the same six-byte prefix, and the int overload only widens its value to double.
 * SetBinaryData then fills bytes 6 to 9 in one of four compact forms and reports whether any form
 * fit.
 */
#pragma warning disable
using System;
using System.Text;

internal class ControlFrameEncoder : BaseRecord
{
    internal ControlFrameEncoder()
    {
        // The 10 passed to fyj equals the byte count each encode method stores in fyf.
        this.fyn((short)638);
        this.fyj(10);
    }

    internal bool EncodeFrame(ushort xfIndex, ushort bwCol, ushort bwRow, int anchorRow)
    {
        // BitConverter follows machine byte order; bytes 6 to 9 stay zero whenever SetBinaryData
        // returns false.
        this.fyf = new byte[]
    {
      BitConverter.GetBytes(xfIndex)[0],
      BitConverter.GetBytes(xfIndex)[1],
      BitConverter.GetBytes(bwCol)[0],
      BitConverter.GetBytes(bwCol)[1],
      BitConverter.GetBytes(bwRow)[0],
      BitConverter.GetBytes(bwRow)[1],
      (byte) 0,
      (byte) 0,
      (byte) 0,
      (byte) 0
    };
        return this.SetBinaryData((double)anchorRow);
    }

    internal bool EncodeScaledFrame(ushort xfIndex, ushort bwCol, ushort bwRow, double anchorRow)
    {
        this.fyf = new byte[]
    {
      BitConverter.GetBytes(xfIndex)[0],
      BitConverter.GetBytes(xfIndex)[1],
      BitConverter.GetBytes(bwCol)[0],
      BitConverter.GetBytes(bwCol)[1],
      BitConverter.GetBytes(bwRow)[0],
      BitConverter.GetBytes(bwRow)[1],
      (byte) 0,
      (byte) 0,
      (byte) 0,
      (byte) 0
    };
        return this.SetBinaryData(anchorRow);
    }

    /// <summary>
    /// Forms are tried in order and tagged by the low two bits of byte 6: 0 for the double's upper
    /// half, 2 for the value as an integer, 1 for the upper half of value*100, and 3 for value*100
    /// as an integer.
    /// </summary>
    private bool SetBinaryData(double anchorRow)
    {
        bool flag;
        try
        {
            byte[] bytes = BitConverter.GetBytes(anchorRow);
            if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
            {
                this.fyf[6] = bytes[4];
                this.fyf[7] = bytes[5];
                this.fyf[8] = bytes[6];
                this.fyf[9] = bytes[7];
                return true;
            }

            // The bound is 2^29 - 1, so n*4 fits an int. For 1048577 the tag bits are taken, so
            // the first form fails; 1048577*4 = 0x00400004, stored as 06 00 40 00 with tag 2.
            if (Math.Abs(anchorRow - (int)anchorRow) < double.Epsilon && Math.Abs((int)anchorRow) < 536870911)
            {
                int whole = (int)anchorRow * 4;
                this.fyf[6] = (byte)(BitConverter.GetBytes(whole)[0] + 2);
                this.fyf[7] = BitConverter.GetBytes(whole)[1];
                this.fyf[8] = BitConverter.GetBytes(whole)[2];
                this.fyf[9] = BitConverter.GetBytes(whole)[3];
                return true;
            }

            // This keeps anchorRow * 100 below the double maximum.
            if (anchorRow > 1.7976931348623156e+306 || anchorRow < -1.7976931348623156e+306)
                return false;

            bytes = BitConverter.GetBytes(anchorRow * 100d);
            if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
            {
                this.fyf[6] = (byte)(bytes[4] + 1);
                this.fyf[7] = bytes[5];
                this.fyf[8] = bytes[6];
                this.fyf[9] = bytes[7];
                return true;
            }

            double scaled = anchorRow * 100d;
            if (Math.Abs(scaled - (int)scaled) < double.Epsilon && Math.Abs((int)scaled) < 536870911)
            {
                int scaledWhole = (int)scaled * 4;
                this.fyf[6] = (byte)(BitConverter.GetBytes(scaledWhole)[0] + 3);
                this.fyf[7] = BitConverter.GetBytes(scaledWhole)[1];
                this.fyf[8] = BitConverter.GetBytes(scaledWhole)[2];
                this.fyf[9] = BitConverter.GetBytes(scaledWhole)[3];
                return true;
            }

            flag = false;
        }
        catch (Exception)
        {
            flag = false;
        }
        return flag;
    }
}
