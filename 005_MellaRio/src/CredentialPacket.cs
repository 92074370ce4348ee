/*
 * Builds payloads under type code 47 in one of three layouts, chosen by which setter runs: a
 * 54-byte block with three 16-byte fields, a 6-byte block with two 16-bit name hashes, or a
 * variable-length block from a record encryptor. Each setter calls fya and replaces the buffer, so
 * only the last call's layout survives.
 */
using System;
using System.Text;

class CredentialPacket : PacketBase
{
    public CredentialPacket()
    {
        fye((short)47);
    }
    internal void SetCredentials(CredentialInfo A_0)
    {
        fya(54);
        fxw = new byte[54];
        fxw[0] = 1;
        fxw[2] = 1;
        fxw[4] = 1;
        // The three fields sit back to back at offsets 6, 22 and 38 and end exactly at 54; each
        // source must hold at least 16 bytes.
        Array.Copy(A_0.hay(), 0, fxw, 6, 16);
        Array.Copy(A_0.hav, 0, fxw, 22, 16);
        Array.Copy(A_0.haw, 0, fxw, 38, 16);
    }

    internal void SetName(string A_0)
    {
        fya(6);
        // The buffer is sized from fxz() read right after fya(6); bytes 0–1 stay zero.
        fxw = new byte[(int)fxz()];
        Array.Copy(BitConverter.GetBytes(NameHash.bbbq(A_0)), 0, fxw, 2, 2);
        Array.Copy(BitConverter.GetBytes(NameHash.bbbr(A_0)), 0, fxw, 4, 2);
    }

    internal void SetPayload(RecordEncryptor A_0)
    {
        // The length is built in two steps: first 18 + 2×adux + aduz for the trailing arrays, then
        // num for the header and UTF-16 string. Example: a 2-character adut, 16-byte adux and
        // 8-byte aduz give num = 42 and a length of 100.
        fya((short)(18 + A_0.adux.Length * 2 + A_0.aduz.Length));
        int num = 36 + A_0.adut.Length * 2 + 2;
        fya((short)(fxz() + num));
        fxw = new byte[(int)fxz()];
        fxw[0] = 1;
        fxw[2] = 2;
        fxw[4] = 2;
        fxw[6] = 4;
        int num2 = 10;
        // num - 4 counts the bytes from offset 14 through the string's two-byte gap; in the
        // example, 38 bytes from 14 to 52.
        Array.Copy(BitConverter.GetBytes(num - 4), 0, fxw, num2, 4);
        num2 += 4;
        fxw[num2] = 4;
        num2 += 8;
        Array.Copy(BitConverter.GetBytes(26625), 0, fxw, num2, 4);
        num2 += 4;
        Array.Copy(BitConverter.GetBytes(32772), 0, fxw, num2, 4);
        num2 += 4;
        Array.Copy(BitConverter.GetBytes(A_0.adus), 0, fxw, num2, 4);
        num2 += 4;
        Array.Copy(BitConverter.GetBytes(A_0.Version), 0, fxw, num2, 4);
        // Skips 8 bytes, left zero, so the string starts at offset 46.
        num2 += 12;
        byte[] bytes = Encoding.Unicode.GetBytes(A_0.adut);
        Array.Copy(bytes, 0, fxw, num2, bytes.Length);
        num2 += bytes.Length + 2;
        Array.Copy(BitConverter.GetBytes(A_0.adux.Length), 0, fxw, num2, 4);
        num2 += 4;
        Array.Copy(A_0.adux, 0, fxw, num2, A_0.adux.Length);
        num2 += A_0.adux.Length;
        // aduy is copied using adux's length, so it must hold at least that many bytes.
        Array.Copy(A_0.aduy, 0, fxw, num2, A_0.adux.Length);
        num2 += A_0.adux.Length;
        Array.Copy(BitConverter.GetBytes(A_0.aduz.Length), 0, fxw, num2, 4);
        num2 += 4;
        Array.Copy(A_0.aduz, 0, fxw, num2, A_0.aduz.Length);
    }
}
