/*
 * Writes a 4-byte header and then the UTF-16LE text. Null or empty input gives a zeroed 4-byte
 * buffer.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class StringRecord3 : PacketBase
{
  internal StringRecord3(Connection A_0, string A_1)
  {
    byte[] a;

    this.fye((short) 4109);

    this.fxv = A_0;

    if (A_1 == null || A_1 == "")
    {
      this.fya(4);
      this.fxw = new byte[4];
      return;
    }

    if (A_1.Length > (int) byte.MaxValue)
      throw new RecordException(ErrorCode.StringTooLong, RecordTableEnumerator.b("", 8));

    a = Encoding.Unicode.GetBytes(A_1);
    this.fya((short) (4 + a.Length));
    this.fxw = new byte[(int) this.fxz()];
    // Counts UTF-16 code units; for example, "AB" gives 2 here and 8 bytes in all.
    this.fxw[2] = (byte) A_1.Length;
    this.fxw[3] = (byte) 1;
    Array.Copy((Array) a, 0, (Array) this.fxw, 4, a.Length);
  }
}
