/*
 * Builds a header buffer from NodeSettings: a fixed 16-byte block holding an id and a kind code,
 * followed by the settings name when one is set.
 */
using System;

internal class RequestHeaderWriter : PacketBase
{
    private static readonly int[] KindCodes =
    {
        4117, 1, 4096, 4097, 4098, 4099, 4100, 4101, 4102, 4103, 4104,
        4105, 4106, 4107, 4108, 4109, 4110, 4111, 4112, 4113, 4114, 4115
    };

    internal RequestHeaderWriter(NodeSettings settings)
    {
        fyz((short) 2064);
        fyv(16);
        string name;
        name = settings.ambs;
        if (name != null)
        {
            // The encoded name size from NameValidator.bbkk is added before allocation so the text
            // fits after byte 16.
            fyv((short) (fyu() + (short) NameValidator.bbkk(name)));
        }
        fyr = new byte[fyu()];
        fyr[0] = 16;
        fyr[1] = 8;
        int id;
        id = settings.ambr;
        Array.Copy(BitConverter.GetBytes(id), 0, fyr, 8, 4);
        // Only the first two of the code's four bytes are kept, at offsets 12 and 13.
        Array.Copy(BitConverter.GetBytes(GetKindCode(settings.State)), 0, fyr, 12, 2);
        if (name != null)
        {
            // Bytes 14 and 15 hold the name's character count.
            Array.Copy(BitConverter.GetBytes(name.Length), 0, fyr, 14, 2);
            StringDecoder.algp(fyr, 16, name);
        }
    }

    /// <summary>
    /// An out-of-range enum value falls back to 1; for example, kind 0 gives 4117 and kind 2 gives
    /// 4096.
    /// </summary>
    private static int GetKindCode(BlockKind2 kind)
    {
        int index = (int) kind;
        if (index >= 0 && index < KindCodes.Length)
        {
            return KindCodes[index];
        }

        return 1;
    }
}
